using System.Collections.Generic;
using System.Linq;
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;
using System.Diagnostics;
using System.Windows;
using System.Deployment.Application;
using System.Xml;
using Sofa.Commons;


namespace Sofa.Component
{
    /// <summary>
    /// Hold all the MenuItem that need to be displayed in the menu.
    /// Read the Sofa.xml to get all the MenuItem.
    /// </summary>
    internal class MenuItemManager
    {
        /// <summary>
        /// BackingField to the Logger object.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// BackingField to the MenuItem list.
        /// </summary>
        private List<MenuItem> m_MenuItemList;
        /// <summary>
        /// BackingField to the single instance of the manager.
        /// </summary>
        static MenuItemManager m_Instance = null;
        /// <summary>
        /// BackingField to create a lock over the singleton call.
        /// </summary>
        static readonly object s_InstanceLocker = new object();
        /// <summary>
        /// Constructor is made private to prevent creation of several instance.
        /// </summary>
        private MenuItemManager() { }
        /// <summary>
        /// BackingField to write in the Sofa.xml file.
        /// </summary>
        XDocument m_File = null;
        /// <summary>
        /// String to represent the path to the user Profile
        /// </summary>
        private static string s_AppPath
        {
            get
            {
                // ClickOnce installs keep the file under the user's roaming application data.
                // Other runs use the debug folder, so the two never share the same file.
                if (ApplicationDeployment.IsNetworkDeployed)
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sofa");
                else
                    return Path.Combine(ContainerParameter.DebugDirectoryLocation, "Sofa");
            }
        }
        /// <summary>
        /// String to represent the location of the Sofa.xml file.
        /// </summary>
        private static string s_File = Path.Combine(s_AppPath, "Sofa.xml");
        /// <summary>
        /// Used to create an unique instance of the Manager.
        /// </summary>
        /// <value>
        /// The Instance of the MenuItemManager.
        /// </value>
        internal static MenuItemManager Instance
        {
            get
            {
                // The lock makes two threads that ask at the same time get the same instance. Only
                // creation is guarded; the lists and the document are not.
                lock (s_InstanceLocker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new MenuItemManager();
                    }
                    return m_Instance;
                }
            }
        }

        /// <summary>
        /// Return the item list of the Menu.
        /// </summary>
        internal List<MenuItem> MenuItemList
        {
            get { return m_MenuItemList; }
            set { m_MenuItemList = value; }
        }


        /// <summary>
        /// Load the Menu Item from the Sofa Xml file.
        /// </summary>
        /// <returns>The List of MenuItem</returns>
        internal List<MenuItem> LoadData()
        {
            Log.Debug(String.Format("BEGIN: Loading data from Sofa config file {0}.", s_File));
            StreamReader streamReader = null;
            try
            {
                // The file must already exist. Unlike the component loader, this method does not
                // create it and rethrows the failure.
                streamReader = new StreamReader(s_File);
                Log.Debug(String.Format("Found Sofa config file at location '{0}'.", s_File));
            }
            catch (Exception e)
            {
                Log.Error(String.Format("Sofa config file was not found at location '{0}'.", s_File));
                throw e;
            }


            using (streamReader)
            {
                try
                {
                    m_File = XDocument.Load(XmlReader.Create(streamReader));
                    Log.Debug(string.Format("Loaded Sofa config file at location '{0}'.", s_File));
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("Found Sofa.xml file at location '{0}' but error while creating an XmlReader.", s_File));
                    throw e;
                }

                try
                {

                    // Each MenuItem element must carry the Id attribute and all five child
                    // elements. Any missing one makes Value fail on null, and the whole load is
                    // rethrown. The list is replaced, not merged.
                    MenuItemList = (from menuItem in m_File.Descendants("MenuItem")
                                    select new MenuItem()
                                    {
                                        Id = menuItem.Attribute("Id").Value,
                                        ParentId = menuItem.Element("ParentId").Value,
                                        SortOrder = menuItem.Element("SortOrder").Value,
                                        Label = menuItem.Element("Label").Value,
                                        CommandParameter = menuItem.Element("CommandParameter").Value,
                                        ApplicationName = menuItem.Element("ApplicationName").Value



                                    }).ToList();
                }
                catch (Exception e)
                {
                    Log.Error(string.Format("Error while creating menus items from from XML file '{0}'.", s_File));
                    throw e;
                }
            }
            Log.Debug(String.Format("END: Loading data from Sofa config file {0}. {1} menu items have been loaded.", s_File, MenuItemList.Count));
            return MenuItemList;
        }



        /// <summary>
        /// Load the Menu Item from the data base.
        /// </summary>
        /// <param name="ContainerName">Take the Container Name value to filter the data.</param>
        /// <returns>The List of MenuItem</returns>
        internal List<MenuItem> LoadData(string ContainerName)
        {
            // Reloads from disk first, so any entry added but not yet saved is discarded.
            LoadData();
            List<MenuItem> _MenuItemFilteredList = new List<MenuItem>();
            // A null or empty name returns every item unfiltered. For any other name, each item is
            // looked up against the loaded components.
            if (!Object.Equals(ContainerName, null) && ContainerName != "")
            {
                Log.Debug(string.Format("BEGIN: Filtering menu items on value '{0}'.", ContainerName));
            }

            foreach (MenuItem menu in MenuItemList)
            {
                if (string.IsNullOrEmpty(ContainerName)) _MenuItemFilteredList.Add(menu);
                else
                {
                    // Single throws unless exactly one loaded component has the ProductName that
                    // CreateMenuItem stored as the item's ApplicationName. The component list must
                    // therefore be loaded before filtering.
                    CmpModelBase CmpModelBaseMenu = CmpModelManager.Instance.tmpCmpList.Single(c => c.ProductName == menu.ApplicationName);
                    // This is a substring test. A container name of "Main" also matches a target
                    // of "MainWindow".
                    if (CmpModelBaseMenu.TargetContainerName.IndexOf(ContainerName) != -1)
                    {
                        _MenuItemFilteredList.Add(menu);
                    }
                }
            }

            if (!Object.Equals(ContainerName, null) && ContainerName != "")
            {
                Log.Debug(string.Format("END: Filtering menu items on value '{0}'. {1} menu items have been validated.", ContainerName, _MenuItemFilteredList.Count));
            }
            return _MenuItemFilteredList;
        }

        /// <summary>
        /// Add a MenuItem
        /// </summary>
        /// <param name="menuItem">The object MenuItem.</param>
        internal void AddMenuItem(MenuItem menuItem)
        {
            // Adds to memory and to the document, but does not write to disk; SaveFile must
            // follow. The list and the document must already be loaded, or this fails on null.
            MenuItemList.Add(menuItem);
            XElement newMenu = new XElement("MenuItem",
                new XAttribute("Id", menuItem.Id),
                                new XElement("ParentId", menuItem.ParentId),
                                 new XElement("SortOrder", menuItem.SortOrder),
                                    new XElement("Label", menuItem.Label),
                                        new XElement("CommandParameter", menuItem.CommandParameter),
                                            new XElement("ApplicationName", menuItem.ApplicationName)

                                                );

            // The root must be Container with a MenuItemList child, which is the layout the
            // component loader writes when it creates the file.
            m_File.Element("Container").Element("MenuItemList").Add(newMenu);

        }

        /// <summary>
        /// Write the Update in the Sofa file.
        /// </summary>
        internal void SaveFile()
        {
            m_File.Save(s_File);
        }



        /// <summary>
        /// Delete the Sofa Entry from the file.
        /// </summary>
        /// <param name="productName">Application Product Name whose menu items are removed.</param>
        internal void DeleteMenuItems(string productName)
        {
            //We load the file.
            LoadData();
            //Foreach Menu Item we try to find the correct information and delete it but catch the exception if not.
            foreach (MenuItem menu in MenuItemList)
            {
                if (menu.ApplicationName == productName)
                {
                    // This query runs on Remove, so it finds every element with that Id that this
                    // product owns; another product's item with the same Id stays.
                    IEnumerable<XElement> menuItemToRemove = from XmlMenuItem in m_File.Descendants("MenuItem")
                                                             where (XmlMenuItem.Attribute("Id").Value == menu.Id && XmlMenuItem.Element("ApplicationName").Value == productName)
                                                             select XmlMenuItem;
                    try
                    { menuItemToRemove.Remove(); }
                    catch (Exception)
                    {
                    }
                }
            }

            // The list is pruned after the loop, because removing inside the foreach would break
            // the enumeration.
            MenuItemList.RemoveAll(c => c.ApplicationName == productName);
            m_File.Save(s_File);
        }

        /// <summary>
        /// Create and add menu to the default container.
        /// </summary>
        /// <param name="menuItemData">Hold the MenuItem Data.</param>
        internal void CreateMenuItem(string[] menuItemData, CmpModelBase cmp)
        {
            // Loads only when the document is still null, so earlier unsaved additions are kept.
            if (Object.Equals(m_File, null))
                LoadData();

            MenuItem menuItemObject = new MenuItem();
            // The array must hold at least five entries, in the order Id, ParentId, SortOrder,
            // Label, CommandParameter; a shorter one throws.
            menuItemObject.Id = menuItemData[0];
            menuItemObject.ParentId = menuItemData[1];
            menuItemObject.SortOrder = menuItemData[2];
            menuItemObject.Label = menuItemData[3];
            menuItemObject.CommandParameter = menuItemData[4];
            menuItemObject.ApplicationName = cmp.ProductName;

            AddMenuItem(menuItemObject);
        }
    }
}
