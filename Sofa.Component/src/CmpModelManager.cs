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
  /// Hold all the CmpModel that need to be displayed in the tool.
  /// Reads the Sofa.xml to get all the information.
  /// </summary>
  internal class CmpModelManager
  {
    /// <summary>
    /// BackingField to the Logger object.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    /// <summary>
    /// BackingField to the CmpModel list.
    /// </summary>
    private List<CmpModelBase> m_tmpCmpList;
    /// <summary>
    /// BackingField to the single instance of the manager.
    /// </summary>
    static CmpModelManager m_Instance = null;
    /// <summary>
    /// BackingField to invoke a lock when a call is made to a singleton.
    /// </summary>
    static readonly object s_InstanceLocker = new object();
    /// <summary>
    /// Constructor is made private to prevent multiple object creation.
    /// </summary>
    private CmpModelManager() { }
    /// <summary>
    /// BackingField to write on the Sofa.xml file.
    /// </summary>
    XDocument m_CmpFile = null;
    /// <summary>
    /// String that represent the location of the Application folder.
    /// </summary>
    internal static string s_AppPath
    {
      get
      {
        if (ApplicationDeployment.IsNetworkDeployed)
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sofa");
        else
          return Path.Combine(ContainerParameter.DebugDirectoryLocation, "Sofa");
      }
    }
    /// <summary>
    /// String that represent the location of the Sofa.xml file.
    /// </summary>
    private static string s_CmpFile = Path.Combine(s_AppPath, "Sofa.xml");
    /// <summary>
    /// Used to create an unique instance of the Manager.
    /// </summary>
    /// <value>
    /// The Instance of the CmpModelManager.
    /// </value>
    internal static CmpModelManager Instance
    {
      get
      {
        lock (s_InstanceLocker)
        {
          if (m_Instance == null)
          {
            m_Instance = new CmpModelManager();
            // Folders are created only when the singleton is first built, before any load. The
            // file itself cannot be created until the folder exists.
            checkDirectory();
          }
          return m_Instance;
        }
      }
    }

    /// <summary>
    /// Used to store the CmpList temporally.
    /// </summary>
    internal List<CmpModelBase> tmpCmpList
    {
      get { return m_tmpCmpList; }
      set { m_tmpCmpList = value; }
    }

    /// <summary>
    /// Check if the directory exist.
    /// </summary>
    internal static void checkDirectory()
    {
      //create app directory if not existing
      if (!Directory.Exists(s_AppPath))
      {
        Directory.CreateDirectory(s_AppPath);
        Log.Info(string.Format("Sofa directory '{0}' has been created. ", s_AppPath));
      }

      //create Perspectives directory if not existing
      if (!Directory.Exists(s_AppPath + "\\Perspectives"))
      {
        // The Perspectives folder is made alongside the file, joined with a literal backslash, so
        // the path assumes Windows separators.
        Directory.CreateDirectory(s_AppPath + "\\Perspectives");
        Log.Info(string.Format("Sofa directory '{0}' has been created. ", s_AppPath +  "\\Perspectives"));
      }
    }



    /// <summary>
    /// Read the Sofa file, Create the Sofa file if not existing.
    /// Deserialize the XML file for the component information.
    /// </summary>
    /// <returns>List Of all CmpModel.</returns>
    internal List<CmpModelBase> LoadData()
    {
      Log.Debug(String.Format("BEGIN: Loading data from Sofa config file {0}.", s_CmpFile));
      StreamReader streamReader = null;
      //if sofa file does not exist, then it is created with defaut configuration.
      try
      {
        // Only FileNotFoundException triggers creation. A missing folder raises
        // DirectoryNotFoundException, which falls to the IOException branch and is rethrown.
        streamReader = new StreamReader(s_CmpFile);
        Log.Debug(String.Format("Found Sofa config file at location '{0}'.", s_CmpFile));
      }
      catch (FileNotFoundException)
      {
        // Writes the empty skeleton that both managers expect: a Container root with
        // ContainerValues, ComponentList and MenuItemList. AddComponent and AddMenuItem rely on
        // these exact names.
        StreamWriter CmpFile = new StreamWriter(s_CmpFile);
        CmpFile.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        CmpFile.WriteLine("<Container>");
        CmpFile.WriteLine("\t<ContainerValues>");
        CmpFile.WriteLine("\t</ContainerValues>");
        CmpFile.WriteLine("\t<ComponentList>");
        CmpFile.WriteLine("\t</ComponentList>");
        CmpFile.WriteLine("\t<MenuItemList>");
        CmpFile.WriteLine("  </MenuItemList>");
        CmpFile.WriteLine("</Container>");
        CmpFile.Close();
        Log.Info(String.Format("Sofa config file has been created at location '{0}'.", s_CmpFile));
        // Reopened after the writer is closed, so the new file is read as just written.
        streamReader = new StreamReader(s_CmpFile);
      }
      catch (IOException e)
      {
        Log.Error(e.Message);
        throw e;
      }
      //deserialize the component Sofa file.
      using (streamReader)
      {
        try
        {
          m_CmpFile = XDocument.Load(XmlReader.Create(streamReader));
          Log.Debug(string.Format("Loaded Sofa config file at location '{0}'.", s_CmpFile));
        }
        catch (Exception e)
        {
          Log.Error(string.Format("Found Sofa.xml file at location '{0}' but error while creating an XmlReader.", s_CmpFile));
          throw e;
        }

        try
        {
          //Query the file.
          tmpCmpList = (from cmp in m_CmpFile.Descendants("Component")
                        select new CmpModelBase()
                        {
                          // Every Component element needs the ProductName attribute and all twelve
                          // child elements. Any missing one makes Value fail on null, and the
                          // whole load is rethrown.
                          ProductName = cmp.Attribute("ProductName").Value,
                          TargetContainerName = cmp.Element("TargetContainerName").Value,
                          Version = cmp.Element("Version").Value,
                          ControlDllName = cmp.Element("ControlDllName").Value,
                          ControlFullName = cmp.Element("ControlFullName").Value,
                          Label = cmp.Element("Label").Value,
                          UpdateIntervalType = FromStringToUpdateIntervalType(cmp.Element("UpdateIntervalType").Value),
                          UpdateIntervalValue = Convert.ToDouble(cmp.Element("UpdateIntervalValue").Value, System.Globalization.CultureInfo.InvariantCulture),
                          UpdateLastTime = Convert.ToDateTime(cmp.Element("UpdateLastTime").Value),
                          ImageURI = cmp.Element("ImageURI").Value,
                          AvalonContentType = cmp.Element("AvalonContentType").Value,
                          AvalonPaneGroup = cmp.Element("AvalonPaneGroup").Value,
                          IfExists_DefaultValue = FromStringToIfExists(cmp.Element("IfExists_DefaultValue").Value),
                        }
                        ).ToList();
        }
        catch (Exception e)
        {
          Log.Error(string.Format("Error while loading applications from XML from file '{0}'. Error is {1}", s_CmpFile, e.Message));
          throw e;
        }
      }
      Log.Debug(String.Format("END: Loading data from Sofa config file '{0}'. {1} applications have been loaded.", s_CmpFile, tmpCmpList.Count));
      return tmpCmpList;
    }

    /// <summary>
    /// Get the right type from the string.
    /// </summary>
    /// <param name="updateIntervalType">UpdateType.</param>
    /// <returns>The right Update Interval Type Object.</returns>
    public UpdateIntervalType FromStringToUpdateIntervalType(string updateIntervalType)
  {
    // Matching ignores case. Anything other than month or week, including an empty string, becomes
    // Day.
    string s_updateIntervalType = updateIntervalType.ToUpper();
    if (s_updateIntervalType == "MONTH") return UpdateIntervalType.Month;
    else if (s_updateIntervalType == "WEEK") return UpdateIntervalType.Week;
    else return UpdateIntervalType.Day;
  }

    /// <summary>
    /// Get the IfExists type from the string.
    /// </summary>
    /// <param name="ifExistsStr">The IfExists value as text.</param>
    /// <returns>The matching IfExists value.</returns>
    public IfExists FromStringToIfExists(string ifExistsStr)
    {
      // Case-insensitive match; unknown text falls back to Default, so "useit" maps to UseIt and
      // "maybe" maps to Default.
      string s_IfExistsStr = ifExistsStr.ToUpper();
      if (s_IfExistsStr == "ASK") return IfExists.Ask;
      else if (s_IfExistsStr == "DEFAULT") return IfExists.Default;
      else if (s_IfExistsStr == "DONOTUSEIT") return IfExists.DoNotUseIt;
      else if (s_IfExistsStr == "USEIT") return IfExists.UseIt;
      else return IfExists.Default;
    }

    /// <summary>
    /// Add a CmpModel to the list.
    /// </summary>
    /// <param name="cmp">The CmpModel to add.</param>
    public void AddComponent(CmpModelBase cmp)
    {
      // Unlike the menu manager, this method saves to disk at once. The list and the document must
      // be loaded first, or this fails on null.
      tmpCmpList.Add(cmp);

    

      XElement newCmp = new XElement("Component",
        new XAttribute("ProductName", cmp.ProductName),
                new XElement("TargetContainerName", cmp.TargetContainerName),
                 new XElement("Version", cmp.Version),
                    new XElement("ControlDllName", cmp.ControlDllName),
                        new XElement("ControlFullName", cmp.ControlFullName),
                            new XElement("Label", cmp.Label),
                                new XElement("UpdateIntervalType", FromUpdateIntervalTypeToString(cmp.UpdateIntervalType)),
                                    new XElement("UpdateIntervalValue", cmp.UpdateIntervalValue),
                                      new XElement("UpdateLastTime", cmp.UpdateLastTime),
                                        new XElement("ImageURI", cmp.ImageURI),
                                          new XElement("AvalonContentType", cmp.AvalonContentType),
                                            new XElement("AvalonPaneGroup", cmp.AvalonPaneGroup),
                                              new XElement("IfExists_DefaultValue", FromIfExistsToString(cmp.IfExists_DefaultValue))
                                               );

      m_CmpFile.Element("Container").Element("ComponentList").Add(newCmp);
      //Save the update to the file.
      m_CmpFile.Save(s_CmpFile);
    }

    /// <summary>
    /// Get the String from the updateType object.
    /// </summary>
    /// <param name="updateIntervalType">The update interval type.</param>
    /// <returns>The update interval type as text.</returns>
    public string FromUpdateIntervalTypeToString(UpdateIntervalType updateIntervalType)
    {
      // The names mirror the parser above, so a written value reads back as the same enum. For
      // example, Week is written as "Week" and read back as Week.
      if (updateIntervalType == UpdateIntervalType.Month) return "Month";
      else if (updateIntervalType == UpdateIntervalType.Week) return "Week";
      else return "Day";
    }

    /// <summary>
    /// Get the string from the IfExists Type.
    /// </summary>
    /// <param name="ifExists">The IfExists value.</param>
    /// <returns>The IfExists value as text.</returns>
    public string FromIfExistsToString(IfExists ifExists)
    {
      if (ifExists == IfExists.Ask) return "Ask";
      else if (ifExists == IfExists.Default) return "Default";
      else if (ifExists == IfExists.DoNotUseIt) return "DoNotUseIt";
      else if (ifExists == IfExists.UseIt) return "UseIt";
      else return "Default";
    }

        

    /// <summary>
    /// Delete the Sofa Entry from the file.
    /// </summary>
    /// <param name="productName">Application Product Name to remove.</param>
    internal void DeleteApp(string productName)
    {
      // Single throws when no component or more than one has this name. In that case neither the
      // list nor the file is changed.
      tmpCmpList.Remove(tmpCmpList.Single(c => c.ProductName == productName));

      // Removes every element with the name, evaluated when Remove runs. Menu items for the
      // product are not touched here.
      var cmpRemove = from cmp in m_CmpFile.Descendants("Component")
                      where (cmp.Attribute("ProductName").Value == productName)
                      select cmp;
      cmpRemove.Remove();
      m_CmpFile.Save(s_CmpFile);
    }


    /// <summary>
    /// Update the Cmp value and rewrite the entry on te file.
    /// </summary>
    /// <param name="cmp">object Cmp</param>
    internal void UpdateApp(CmpModelBase cmp)
    {
      // Throws unless exactly one element has the product name. ProductName itself is never
      // changed, because it is the key.
      XElement cmpNode = (from c in m_CmpFile.Descendants("Component")
                          where (c.Attribute("ProductName").Value == cmp.ProductName)
                          select (c)).Single();
      cmpNode.SetElementValue("TargetContainerName", cmp.TargetContainerName);
      cmpNode.SetElementValue("Version", cmp.Version);
      cmpNode.SetElementValue("ControlDllName", cmp.ControlDllName);
      cmpNode.SetElementValue("ControlFullName", cmp.ControlFullName);
      cmpNode.SetElementValue("Label", cmp.Label);
      // Written with the enum's own name rather than through FromUpdateIntervalTypeToString. The
      // parser reads any casing of the name.
      cmpNode.SetElementValue("UpdateIntervalType", cmp.UpdateIntervalType);
      cmpNode.SetElementValue("UpdateIntervalValue", cmp.UpdateIntervalValue);
      cmpNode.SetElementValue("UpdateLastTime", cmp.UpdateLastTime);
      cmpNode.SetElementValue("ImageURI", cmp.ImageURI);
      cmpNode.SetElementValue("AvalonContentType", cmp.AvalonContentType);
      cmpNode.SetElementValue("AvalonPaneGroup", cmp.AvalonPaneGroup);
      cmpNode.SetElementValue("IfExists_DefaultValue",FromIfExistsToString(cmp.IfExists_DefaultValue));
      // Each field is set in place, and a child element that is missing is created. Then the whole
      // document is saved.
      m_CmpFile.Save(s_CmpFile);


    }

  }
}
