/*
 * Hosts application components inside an AvalonDock DockingManager and keeps a list of the
 * components it has opened, each tied to a perspective by name. OpenComponent finds or creates a
 * component, picks a pane for it through AddChild, and names its content "group___product___GUID"
 * so that LoadPerspective can rebuild a saved layout later, resolving each named content through
 * FindOrLoadComponent. While the DockingManager is not yet loaded, a perspective restore, the
 * rename asked for by NewPerspective and a nested host's post-open notice are parked in fields and
 * replayed by the Loaded handler. Handshakes pair components by product name, and requests that
 * cannot be met yet are queued as pipe-separated strings until a matching component opens.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using System.Text;
using Sofa.Component;

namespace Sofa.Commons
{
    /// <summary>
    /// Owns one DockingManager per instance. The constructor is internal, and each new instance
    /// replaces the manager stored in PerspectiveManager.DockingManagerInstance.
    /// </summary>
    public class DockingManagerWrapper
    {

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private DockingManager dockingManager;
        public DockingManager DockingManager
        {
            get { return dockingManager; }
            set { dockingManager = value; }
        }

        /// <summary>
        /// Its Name is what each component's PerspectiveName is compared with to decide whether
        /// that component is docked in the layout now shown.
        /// </summary>
        public Perspective CurrentPerspective
        {
            get { return currentPerspective; }
        }

        /// <summary>
        /// Each entry reads "originProduct|originGuid|targetProduct|exclusive". GetHandShake and
        /// RemoveHandShakeForClosedApp add entries, and CheckHandShakeforNewlyOpenedApp consumes
        /// the ones it can satisfy.
        /// </summary>
        internal List<string> pendingHandShakeRequests = new List<string>();

        /// <summary>
        /// Starts with an empty name and no presenter; LoadPerspective and NewPerspective replace
        /// it with a new Perspective object rather than editing this one.
        /// </summary>
        internal Perspective currentPerspective = new Perspective("", null);
        /// <summary>
        /// Pending restore, set only while the DockingManager is not loaded; null means nothing is
        /// pending.
        /// </summary>
        private string restorePerspectiveName = null;
        private bool restoreCreateNewItems = false;
        /// <summary>
        /// An empty string means no rename is pending; NewPerspective fills it in and
        /// RenameRestoredPerspective clears it.
        /// </summary>
        private string restoreFinalPerspectiveName = "";

        /// <summary>
        /// Set on a nested container's wrapper by OpenComponent, so that the PostOpen event and the
        /// handshake check for that component run in this wrapper's Loaded handler.
        /// </summary>
        private SofaComponent restoreComponent = null;

        public ContainerPresenter containerPresenter;
        /// <summary>
        /// Every component opened through OpenComponent, across all perspectives. GUID lookups use
        /// Single, so a duplicate GUID behaves as if the component were missing.
        /// </summary>
        internal SofaComponentList<SofaComponent> sofaComponentList = new SofaComponentList<SofaComponent>();

        internal DockingManagerWrapper(ContainerPresenter containerPresenter)
        {
            this.containerPresenter = containerPresenter;

            this.DockingManager = new DockingManager();

            // The Loaded handler is what replays deferred work, so it must be attached before the
            // manager can load.
            DockingManager.Loaded += new RoutedEventHandler(this.DockingManagerLoaded);
            DockingManager.HorizontalAlignment = HorizontalAlignment.Stretch;
            DockingManager.VerticalAlignment = VerticalAlignment.Stretch;
            PerspectiveManager.DockingManagerInstance = DockingManager;

        }

        /// <summary>
        /// Chooses a pane for the new content in three passes and returns the group name that
        /// OpenComponent puts in front of the content's name. Example: AvalonPaneGroup "SALES" and
        /// a pane holding "Sales___Orders___g1" match through the upper-cased prefix, so the
        /// content joins that pane and "SALES" is returned.
        /// </summary>
        public string AddChild(ManagedContent visualControl, CmpModel cmpModel)
        {

            bool docAdded = false;
            string productGroup = "";

            // Collected again on each call, so panes the user has closed or moved since the last
            // call are not reused.
            List<Pane> listOfPanes = FindPanesForHost<Pane>();
            ManagedContent contentOfPane;


            // trataremos primero de buscar un pane que contenga algún documento que pertenezca al mismo grupo
            if (cmpModel.AvalonPaneGroup != "")
            {
                foreach (Pane pane in listOfPanes)
                {
                    foreach (object pnItem in pane.Items)
                    {
                        contentOfPane = pnItem as ManagedContent;

                        // The prefix test ignores case; contents with no name are skipped.
                        if (!string.IsNullOrEmpty(contentOfPane.Name) && contentOfPane.Name.ToUpper().StartsWith(cmpModel.AvalonPaneGroup.ToUpper()))
                        {
                            pane.Items.Add(visualControl);
                            docAdded = true;
                            productGroup = cmpModel.AvalonPaneGroup;
                            break;
                        }
                    }
                    // Stops the outer loop once the inner loop has placed the content.
                    if (docAdded) break;
                }
            }

            // si no hemos añadido el nuevo docuemnto a un pane por pertenencia al grupo de aplicaciones
            // trataremos de buscar un pane que contengan un tipo de documento similar
            // el tipo del documento ya no puede cambiar, lo que este abierto un documento dockabledocument
            // solo podra alojarse en un pane de tipo dockable
            if (!docAdded)
            {
                foreach (Pane pane in listOfPanes)
                {
                    if (!docAdded)
                    {
                        foreach (object pnItem in pane.Items)
                        {
                            contentOfPane = pnItem as ManagedContent;

                            // This test sits inside the item loop, so a pane that has no items is
                            // never picked in this pass. The first item's name prefix becomes the
                            // group: "Sales___Orders___g1" gives "Sales", and a name without "___"
                            // gives the whole name.
                            if ((cmpModel.AvalonContentType == "DocumentContent" & pane is DocumentPane) ||
                                (cmpModel.AvalonContentType == "DockableContent" & pane is DockablePane))
                            {
                                pane.Items.Add(visualControl);
                                docAdded = true;

                                string[] args = contentOfPane.Name.Split(new[] { "___" }, StringSplitOptions.None);

                                if (args.Length > 0) productGroup = args[0];

                                break;
                            }
                        }
                    }
                }
            }

            // Last resort: the first pane found in depth-first order, whatever its type and even
            // if it is empty.
            if (!docAdded)
            {
                // no hemos encontrado un pane adecuado al docuemnto,
                // simplemente añadiremos en primer lugar el documento a un pane compartido existente
                if (listOfPanes.Count > 0)
                {
                    listOfPanes[0].Items.Add(visualControl);
                    docAdded = true;
                    productGroup = "NoPaneGroup";
                }
                else
                {
                    // si el pane usado anteriormente ya no existe, crear todos los elmentos necesarios
                    ResizingPanel resizingPanel = new ResizingPanel();
                    resizingPanel.Orientation = Orientation.Vertical;
                    resizingPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
                    resizingPanel.VerticalAlignment = VerticalAlignment.Stretch;
                    // No pane exists at all, so the manager's whole content is replaced by a new
                    // vertical ResizingPanel.
                    DockingManager.Content = resizingPanel;


                    Pane pane = null;
                    // Only "DockableContent" gets a DockablePane; any other content type gets a
                    // DocumentPane.
                    if (cmpModel.AvalonContentType == "DockableContent")
                    {
                        pane = addDockablePaneToResizingPanel(resizingPanel);

                    }
                    else 
                        pane = addDocumentPaneToResizingPanel(resizingPanel);
                    
                    pane.Items.Add(visualControl);
                    productGroup = "NoPaneGroup";

                }

            }

            return productGroup;
        }


        


        /// <summary>
        /// Adds a stretching pane as the last child of the panel and returns it.
        /// </summary>
        private Pane addDocumentPaneToResizingPanel(ResizingPanel resizingPanel)
        {
            DocumentPane pane = new DocumentPane();
            pane.HorizontalAlignment = HorizontalAlignment.Stretch;
            pane.VerticalAlignment = VerticalAlignment.Stretch;

            resizingPanel.Children.Add(pane);
            return pane;
        }

        private Pane addDockablePaneToResizingPanel(ResizingPanel resizingPanel)
        {
            DockablePane pane = new DockablePane();
            pane.HorizontalAlignment = HorizontalAlignment.Stretch;
            pane.VerticalAlignment = VerticalAlignment.Stretch;
            resizingPanel.Children.Add(pane);
            return pane;
        }

        /// <summary>
        /// Looks only at the manager's Content: a single Pane gives a one-item list, a
        /// ResizingPanel is searched recursively, and anything else gives an empty list. It is
        /// called here only with T = Pane, and the casts assume that every pane found is a T.
        /// </summary>
        private List<T> FindPanesForHost<T>() where T : Pane
        {
            List<T> list = new List<T>();

            if (DockingManager.Content is Pane)
            {
                list.Add((T)DockingManager.Content);
            }
            else if (DockingManager.Content is ResizingPanel)
            {
                this.FindPanes<T>(list, DockingManager.Content as ResizingPanel);
            }
            return list;
        }

        /// <summary>
        /// Searches depth-first in child order, which makes listOfPanes[0] the first pane in that
        /// order.
        /// </summary>
        private void FindPanes<T>(List<T> listOfFoundPanes, ResizingPanel parentPanel) where T : Pane
        {
            foreach (UIElement child in parentPanel.Children)
            {
                if (child is Pane)
                {
                    listOfFoundPanes.Add((T)child);
                }
                else if (child is ResizingPanel)
                {
                    this.FindPanes(listOfFoundPanes, child as ResizingPanel);
                }
            }
        }



        /// <summary>
        /// Resolves the request in order: by preDefGUID, then by product name according to
        /// ifExists, then by creating a new instance. It then makes sure a perspective exists,
        /// docks the control when it is not already shown here, and removes empty contents. It
        /// returns null when the user cancels the question.
        /// </summary>
        internal SofaComponent OpenComponent(CmpModel cmpModel, bool addToHost, IfExists ifExists, string preDefGUID)
        {


            SofaComponent sofaComponent = null;
            UserControl cmpUserControl = null;
            bool alreadyOpened = false;

            string productName = cmpModel.ProductName;

            // IF A PRELOADED APPLICATION APPLICATION by GUID is REQUESTED:
            // LOOKING FOR IT
            if (preDefGUID != null)
            {
                // Single throws both when nothing matches and when several components match, and
                // the empty catch turns either case into null.
                try
                {
                    sofaComponent = sofaComponentList.Single(c => c.GUID == preDefGUID);
                }
                catch
                {
                }
                if (sofaComponent != null)
                {
                    cmpUserControl = sofaComponent.UserControl;
                    // A component found in another perspective is not marked as opened, so its
                    // control is docked again in the current layout below.
                    if (CurrentPerspective != null && CurrentPerspective.Name == sofaComponent.PerspectiveName)
                    {
                        alreadyOpened = true;
                    }
                }
            }

            // IF AN APPLICATION by SAME PRODUCT COMPONENT is REQUESTED AND ALREADY EXISTS
            // WHAT TO DO --> IfExists.UseIt, IfExists.CreateAnother, IfExists.Ask
            if (cmpUserControl == null && ifExists != IfExists.DoNotUseIt)
            {
                // Skipped for IfExists.DoNotUseIt, the mode FindOrLoadComponent uses while a
                // layout is being restored.
                try
                {
                    // When two instances of the product exist, Single throws and the result is
                    // null, so a new instance is created.
                    sofaComponent = sofaComponentList.Single(c => c.ProductName == productName);
                }
                catch
                {
                }
                if (sofaComponent != null)
                {
                    bool sameDockingManager = false;
                    string whichDockingPanel = "another";
                    if (CurrentPerspective != null && CurrentPerspective.Name == sofaComponent.PerspectiveName)
                    {
                        sameDockingManager = true;
                        whichDockingPanel = "this";
                    }

                    // The existing instance is taken over and moved to the current perspective.
                    if (ifExists == IfExists.UseIt)
                    {
                        cmpUserControl = sofaComponent.UserControl;
                        sofaComponent.PerspectiveName = CurrentPerspective.Name;
                        if (sameDockingManager) alreadyOpened = true;
                        sofaComponent.Focus();
                    }
                    else
                    {
                        string msg = string.Format("An instance of {0} application was already opened in {1} currentPerspective.\nDo you want to use this instance?", productName, whichDockingPanel);
                        bool useIt = true;
                        // Values other than UseIt and Ask reach this point with useIt still true,
                        // so those instances are reused without asking.
                        if (ifExists == IfExists.Ask)
                        {
                            MessageBoxResult result = MessageBox.Show(msg, "Confirmation", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                            // Cancel stops everything, before any docking or cleanup takes place.
                            if (result == MessageBoxResult.Cancel) return null;
                            if (result == MessageBoxResult.No) useIt = false;
                        }
                        if (useIt)
                        {
                            cmpUserControl = sofaComponent.UserControl;
                            sofaComponent.PerspectiveName = CurrentPerspective.Name;
                            if (sameDockingManager) alreadyOpened = true;
                            sofaComponent.Focus();
                        }
                    }
                }
            }


            // IF THE CmpModel WAS FOUNDED AND IS NOT ALREADY OPENED, THEN WE MUST INSTANCIATE THE APPLICATION
            bool openedNewCmp = false;
            if (cmpUserControl == null)
            {
                Log.Info(String.Format("BEGIN: Open application '{0}'.", productName));
                Log.Debug(String.Format("Found application '{0}' in list.", productName));

                bool success = true;
                // After an update check the model list is reloaded and the model is looked up
                // again by its cleaned name. If it has disappeared, productName is set to "", and
                // that stops the load below.
                if (Helpers.ApplicationMustBeChecked(cmpModel))
                {
                    Log.Info(String.Format("BEGIN: Check for updates for application '{0}'.", productName));
                    success = containerPresenter.sofaContainer.CheckUpdateForApplication(cmpModel);
                    Log.Info(String.Format("END: Check for updates for application '{0}'.", productName));
                    Sofa.Component.CmpModelManager.Instance.LoadData();
                    CmpModelBase reloadedProduct = Sofa.Component.CmpModelManager.Instance.tmpCmpList.Find(c => c.ProductName == Helpers.cleanUpString(productName));
                    if (reloadedProduct != null)
                    {
                        cmpModel.LoadDataFromCmpModel(reloadedProduct);
                        Log.Debug(String.Format("Reloaded application '{0}' after update.", productName));
                    }
                    else
                    {
                        Log.Error(String.Format("Reloading application '{0}' after update: The application is no longer in the list (Update is a deletion of SofaContainer filtering modified).", productName));
                        productName = "";
                    }
                    // Runs whether or not the update check succeeded.
                    containerPresenter.sofaContainer.CloseCheckApplication();
                }
                if (success && productName != "")
                {
                    Log.Info(String.Format("BEGIN: Loading application '{0}'.", productName));
                    // preDefGUID is null for an ordinary open and holds the stored GUID during a
                    // layout restore.
                    sofaComponent = new SofaComponent(this, cmpModel, preDefGUID);
                    sofaComponent.PerspectiveName = (CurrentPerspective != null) ? CurrentPerspective.Name : null;
                    cmpUserControl = Helpers.InstanciateUserControl(cmpModel, sofaComponent, containerPresenter.sofaContainer);
                    // The component joins sofaComponentList only when its control could be
                    // instantiated.
                    if (cmpUserControl != null)
                    {
                        openedNewCmp = true;
                        sofaComponent.UserControl = cmpUserControl;
                        sofaComponentList.Add(sofaComponent);
                        Log.Debug(String.Format("Application '{0}' loaded.", productName));
                    }
                }
                Log.Info(String.Format("END: Open application '{0}'.", productName));
            }

            // Makes sure a perspective exists before its Name is read below.
            if (CurrentPerspective == null)
                currentPerspective = LoadPerspective(null);
                

            // IF THE CMP IS INSTANCED HERE:  ADD CMP TO DOCKING MANAGER
            if (cmpUserControl != null && !alreadyOpened)
            {
                string productGroupToAdd = "";
                // With addToHost false, which is the restore path, the group stays "" and the
                // content gets a name such as "___Orders___g1". The deserialization callback then
                // places it and rewrites the name with the stored group, while addToHost true
                // gives names such as "Sales___Orders___g1".
                if (addToHost)
                {
                    productGroupToAdd = AddChild(sofaComponent.DockableContent, cmpModel);
                }

                // Name of the DockingParents is used to serialize and restore Perspective 
                sofaComponent.DockableContent.Name = productGroupToAdd + "___" + productName + "___" + sofaComponent.GUID;

                // Property 'PerspectiveName' is used to inform in which DockingManager is allocated the SofaApplicationComponent
                sofaComponent.PerspectiveName = (CurrentPerspective == null) ? "" : CurrentPerspective.Name;

                if (addToHost)
                {
                    sofaComponent.UserControl = cmpUserControl;
                }

                if (openedNewCmp)
                {
                    // Searches the new control's tree for a nested container by its type name.
                    // That container's own DockingManager may not be loaded yet, so PostOpen and
                    // the handshake check are handed to that wrapper's Loaded handler through
                    // restoreComponent.
                    UserControl hostComponent = Helpers.FindChildByTypeToString<UserControl>(sofaComponent.UserControl, "Sofa.Container.SofaContainer");
                    bool isSofaHosted = (hostComponent != null) ? true : false;
                    if (isSofaHosted)
                    {
                        ((ISofaContainer)hostComponent).ContainerPresenter.DockingManagerWrapper.restoreComponent = sofaComponent;
                    }
                    else
                    {
                        containerPresenter.RaiseSofaCommonEvent(sofaComponent.GUID, "PostOpen", null);
                        CheckHandShakeforNewlyOpenedApp(sofaComponent.ProductName);
                    }

                }
                // Only reached when the control was placed in this layout.
                sofaComponent.ActivateDockableContentWrapper();
            }



            // Runs on every path except cancel, so placeholder contents left by earlier layouts
            // are removed.
            cleanUpNonUsedDockableContents();

            // Set even when the result is null.
            containerPresenter.CurrentSofaComponent = sofaComponent;
            Log.Info(String.Format("END: Loading application '{0}'.", productName));
            return sofaComponent;
        }


        /// <summary>
        /// ActivateComponent()
        /// 
        /// Devuelve el SofaApplicationComponet identificado por su guid y lo focaliza.
        /// 
        /// Si el parámetro ShowPerspectiveMode es GoToExisting, se activa la Perspectiva  en la que se encuentra el componente.
        /// Si el parámetro ShowPerspectiveMode es ShowInCurrent y el componente no está en la perspctiva actual, realiza una 
        /// nueva instancia del componente en la perspectiva actual. Esta nueva instancia se instancia sin argumentos.
        /// 
        /// </summary>
        /// <param name="guid">El GUID del SofaComponent</param>
        /// <param name="showPerspectiveMode">El modo como se bebe mostar la perspectiva</param>
        /// <returns>El SofaComponent</returns>
        public SofaComponent ActivateComponent(string guid, ShowPerspectiveMode showPerspectiveMode)
        {
            SofaComponent sofaComponent = null;
            try
            {
                // An unknown GUID leaves sofaComponent null, and the method returns null without
                // doing anything.
                sofaComponent = sofaComponentList.Single(c => c.GUID == guid);
            }
            catch
            {
            }
            if (sofaComponent != null)
            {
                if (CurrentPerspective != null && CurrentPerspective.Name == sofaComponent.PerspectiveName)
                {
                    // its in the current docking manager.. no further action needed
                }
                else
                {
                    // With any mode other than GoToExisting, the request goes to the presenter
                    // with the component's own GUID and UseIt, and its result is returned without
                    // the focus call below.
                    if (showPerspectiveMode == ShowPerspectiveMode.GoToExisting)
                    {
                        // load the perspective in wich is located de sofaComponent to be activated.
                        LoadPerspective(sofaComponent.PerspectiveName);
                    }
                    else
                    {
                        // open a new component in the currents perspective.
                        return containerPresenter.OpenComponent(sofaComponent.ProductName, true, IfExists.UseIt, sofaComponent.GUID);
                    }
                }
                sofaComponent.Focus();
            }
            return sofaComponent;
        }





        /// <summary>
        /// Returns whatever closing the content reports. A failure is logged and rethrown, and
        /// sofaComponentList is left unchanged here.
        /// </summary>
        public bool CloseApplication(SofaComponent sofaComponent)
        {
            try
            {
                return sofaComponent.DockableContent.Close();
            }
            catch (Exception e)
            {
                Log.Error(String.Format("Error while closing the application '{0}'", sofaComponent.ProductName));
                throw e;
            }
        }


        /// <summary>
        /// Replays deferred work in a fixed order: the nested component's PostOpen, then the parked
        /// perspective restore, then the presenter's queued opens. The queued opens must come after
        /// the restore, because a restore removes every existing content and would remove theirs as
        /// well.
        /// </summary>
        private void DockingManagerLoaded(object sender, RoutedEventArgs e)
        {
            if (restoreComponent != null)
            {
                containerPresenter.RaiseSofaCommonEvent(restoreComponent.GUID, "PostOpen", null);
                CheckHandShakeforNewlyOpenedApp(restoreComponent.ProductName);
                restoreComponent = null;
            }

            if (restorePerspectiveName != null)
            {
                // The control is loaded now, so this call runs the restore at once instead of
                // parking it again.
                LoadPerspective(restorePerspectiveName, restoreCreateNewItems);

                // A rename is pending only when NewPerspective was called before the manager
                // loaded.
                if (restoreFinalPerspectiveName != "") RenameRestoredPerspective();

                restorePerspectiveName = null;
                restoreFinalPerspectiveName = "";
            }


            if (containerPresenter.existComponentsToLoad)
            {
                for (int i = 0; i < containerPresenter.existComponentsToLoadNames.Count; i++)
                {
                    Tuple<string, IfExists> tup = containerPresenter.existComponentsToLoadNames[i];
                    containerPresenter.OpenComponent(tup.Item1, tup.Item2);
                }
                // The queue is replaced only after the loop, so every queued entry is opened once.
                containerPresenter.existComponentsToLoadNames = new List<Tuple<string, IfExists>>();
            }

        }





        /// <summary>
        /// Tries the path given by PerspectiveManager first, then "./name.xml". When neither file
        /// exists, the layout is left as it is and only an empty perspective with that name is
        /// created. Otherwise the layout is restored, reusing components by GUID.
        /// </summary>
        public Perspective LoadPerspective(string perspectiveName)
        {
            string perspectiveFileName = PerspectiveManager.Instance.GetFullPathAndFileName(perspectiveName);

            if (!File.Exists(perspectiveFileName))
                perspectiveFileName = Path.Combine(".", perspectiveName + ".xml");

            if (!File.Exists(perspectiveFileName))
            {
                currentPerspective = new Perspective(perspectiveName, containerPresenter);
                return currentPerspective;
            }
            else
                return LoadPerspective(perspectiveName, false);
        }

        /// <summary>
        /// When the manager is not loaded, it records the request and returns a placeholder
        /// perspective. Otherwise it installs the deserialization callback, removes all contents,
        /// closes floating windows, restores the layout from the file or from a default layout, and
        /// then removes empty contents.
        /// </summary>
        public Perspective LoadPerspective(string perspectiveName, bool createNewItems)
        {
            if (!this.DockingManager.IsControlLoaded)
            {
                restorePerspectiveName = perspectiveName;
                restoreCreateNewItems = createNewItems;
                currentPerspective = new Perspective(perspectiveName, containerPresenter);
                return currentPerspective;
            }


            // Called once for each saved content name. A saved name with a component behind it
            // gets that component's content and control. A name with nothing behind it gets a
            // placeholder with no Content, which cleanUpNonUsedDockableContents later hides or
            // removes.
            DockingManager.DeserializationCallback = (s, e_args) =>
            {
                if (e_args.Name != "")
                {
                    SofaComponent existing = FindOrLoadComponent(e_args, createNewItems);

                    if (existing != null)
                    {
                        try
                        {
                            e_args.Content = existing.DockableContent;
                            if (existing.UserControl != null)
                            {
                                // A WPF element can have only one logical parent, so the control
                                // is detached from its previous DockableContent before it is
                                // assigned again. The cast assumes that this parent is a
                                // DockableContent.
                                DependencyObject dependencyObject = LogicalTreeHelper.GetParent(existing.UserControl);
                                if (dependencyObject != null)
                                {
                                    ((DockableContent)dependencyObject).Content = null;
                                }
                            }
                            e_args.Content.Content = existing.UserControl;

                            string[] args = e_args.Name.Split(new[] { "___" }, StringSplitOptions.None);
                            // Keeps the group stored in the file and refreshes the product and
                            // GUID from the component.
                            e_args.Content.Name = args[0] + "___" + existing.ProductName + "___" + existing.GUID;

                            e_args.Content.Title = existing.DockableContent.Title;
                        }
                        catch (Exception e)
                        {
                            Log.Error(String.Format("Error while DeserializationCallback for application '{0}'",existing.ProductName));
                            throw e;
                        }

                    }
                    else
                    {
                        e_args.Content = new DockableContent();
                        string[] args = e_args.Name.Split(new[] { "___" }, StringSplitOptions.None);
                        // Example: the saved name "Reports" becomes "Reports___NoName___000000".
                        e_args.Content.Name = ((args.Length > 0) ? args[0] : "NoGroup") + "___" + ((args.Length > 1) ? args[1] : "NoName" ) + "___000000";
                    }
                }
            };

            // While this flag is false, CleanupAfterClosed does nothing, so components whose
            // contents are closed during the swap stay in sofaComponentList and can be reused by
            // GUID.
            containerPresenter.NotCurrentlyLoadingPerspective = false;

            DockableContent[] existingContents;

            // Copied to an array first, because the collection changes while it is emptied.
            // Clearing Content frees each control so that the callback can attach it again.
            existingContents = DockingManager.DockableContents.ToArray();
            for (int i = 0; i < existingContents.Length; i++)
            {
                DockingManager.DockableContents.Remove(existingContents[i]);
                existingContents[i].Content = null;
                existingContents[i] = null;
            }

            var floatingWindows = DockingManager.FloatingWindows;


            // Owner is cleared before each floating window is closed.
            for (int i = 0; i < floatingWindows.Length; i++)
            {

                floatingWindows[i].Owner = null;
                floatingWindows[i].Close();
            }



            // Created before RestoreLayout, because components opened from inside the callback
            // take CurrentPerspective.Name as their PerspectiveName.
            currentPerspective = new Perspective(perspectiveName, containerPresenter);

            string perspectiveFileName = PerspectiveManager.Instance.GetFullPathAndFileName(perspectiveName);

            if (!File.Exists(perspectiveFileName))
                perspectiveFileName = Path.Combine(".", perspectiveName + ".xml");

            if (!File.Exists(perspectiveFileName))
            {
                // The default layout is one document pane holding a single content named
                // "FullSize___NoApp". That content goes through the callback like any saved entry.
                string newPerspectiveXML = "<DockingManager version=\"1.3.0\"><ResizingPanel Orientation=\"Horizontal\"><ResizingPanel Orientation=\"Vertical\"><DocumentPane><DockableContent Name=\"FullSize___NoApp\" /></DocumentPane></ResizingPanel></ResizingPanel><Hidden /><Windows /></DockingManager>";

                byte[] bytes = Encoding.ASCII.GetBytes(newPerspectiveXML);
                MemoryStream stream = new MemoryStream(bytes);
                DockingManager.RestoreLayout(stream);
            }
            else
            {
                System.IO.FileStream stream = new System.IO.FileStream(perspectiveFileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                try
                {
                    DockingManager.RestoreLayout(stream);
                }
                catch (Exception e)
                {
                    // On failure the stream is closed, the loading flag is reset and the exception
                    // is rethrown, so no cleanup runs.
                    Log.Error(String.Format("Error while deserializing file '{0}'.\r\nError message is '{1}'.\r\nInnexException message is '{2}'.", perspectiveFileName, e.Message, (e.InnerException != null) ? e.InnerException.Message : "''"));
                    stream.Close();
                    containerPresenter.NotCurrentlyLoadingPerspective = true;
                    throw e;
                }


                stream.Close();
            }

            // Removes the placeholders that the callback created for names it could not resolve.
            cleanUpNonUsedDockableContents();


            containerPresenter.NotCurrentlyLoadingPerspective = true;


            return CurrentPerspective;
        }


        public Perspective NewPerspective(string perspectiveName, string templateName)
        {
            // createNewItems true makes FindOrLoadComponent ignore stored GUIDs, so each docked
            // content of the template gets a fresh instance.
            currentPerspective = LoadPerspective(templateName, true);
            restoreFinalPerspectiveName = perspectiveName;
            // If the load above ran, the components it docked take this name now. If it was
            // deferred, DockingManagerLoaded restores the layout under the template name, with new
            // instances, and then renames the perspective and those components to this name.
            if (this.DockingManager.IsControlLoaded) RenameRestoredPerspective();
            // In the deferred case this names the placeholder perspective returned now, and the
            // Loaded handler later renames the restored one through restoreFinalPerspectiveName.
            currentPerspective.Name = perspectiveName;

            return currentPerspective;
        }

        /// <summary>
        /// Gives the perspective just restored, and the components it docked, the name that
        /// NewPerspective asked for. Instances of the template opened before, no longer docked,
        /// keep the template's name.
        /// </summary>
        private void RenameRestoredPerspective()
        {
            foreach (SofaComponent sofaComponent in sofaComponentList)
            {
                if (sofaComponent.PerspectiveName != null && sofaComponent.PerspectiveName == currentPerspective.Name && DockingManager.DockableContents.Contains(sofaComponent.DockableContent))
                {
                    sofaComponent.PerspectiveName = restoreFinalPerspectiveName;
                }
            }

            currentPerspective.Name = restoreFinalPerspectiveName;
            // Clearing the field keeps the Loaded handler from renaming a second time.
            restoreFinalPerspectiveName = "";
        }


        /// <summary>
        /// Parses "group___product___GUID". A name with fewer than two parts gives null. Example:
        /// "Sales___Orders___g1" with createNewItems false looks up g1 first; if g1 is not listed,
        /// it opens the model whose cleaned name is "Orders" and passes g1 as the GUID.
        /// </summary>
        private SofaComponent FindOrLoadComponent(DeserializationCallbackEventArgs e_args, bool createNewItems)
        {
            SofaComponent deserializedSofaComponent = null;

            string[] args = e_args.Name.Split(new[] { "___" }, StringSplitOptions.None);
            if (args.Length > 1)
            {
                string storedGUID = ((args.Length > 2) && !createNewItems ? args[2] : "");
                try
                {
                    deserializedSofaComponent = sofaComponentList.Single(c => c.GUID == storedGUID);
                }
                catch
                {
                }

                if (deserializedSofaComponent == null)
                {
                    CmpModel cmpModelAssociated = containerPresenter.cmpModelList.Find(c => c.ProductName == Helpers.cleanUpString(args[1]));
                    if (cmpModelAssociated != null)
                    {
                        // addToHost is false because RestoreLayout places the content itself.
                        // DoNotUseIt keeps an instance of the same product in another perspective
                        // from being taken over.
                        deserializedSofaComponent = OpenComponent(cmpModelAssociated, false, IfExists.DoNotUseIt, storedGUID);
                    }
                }
            }


            return deserializedSofaComponent;
        }


        internal void cleanUpNonUsedDockableContents()
        {
            // Limpiamos todos los no subscritos de todos los dockablecontents
            // Evitaremos los focus activables
            // Se limpiará el primer DockableContent que aparezca en los paneles que han sido ocupados por aplicaciones.
            //   estamos buscando evitar DOCKABLECONTENT en blanco que no posean ningún offspring con application subscritas a el

            List<SofaComponent> listOfComponentsToFocusOn = new List<SofaComponent>();

            foreach (SofaComponent component in sofaComponentList)
            {
                if (component.PerspectiveName != null && component.DockableContent != null && component.PerspectiveName == currentPerspective.Name && component.DockableContent.ContainerPane != null && component.DockableContent == component.DockableContent.ContainerPane.SelectedItem)
                {
                    listOfComponentsToFocusOn.Add(component);
                }
            }

            List<ManagedContent> listOfAllContents = new List<ManagedContent>();

            // Copied to a list first, because contents are removed from the collection in the loop
            // below.
            DockingManager.DockableContents.ForEach(delegate(DockableContent cnt)
            {
                listOfAllContents.Add(cnt);
            });

            foreach (DockableContent cnt in listOfAllContents)
            {
                // A content without a control is hidden. It is removed only when its pane holds
                // other items, so a pane is never emptied: a pane holding only a placeholder keeps
                // it, hidden.
                if (cnt.Content == null)
                {
                    cnt.Visibility = Visibility.Hidden;
                    Pane pane = cnt.ContainerPane;
                    if (pane != null)
                    {
                        if (pane.Items.Count > 1)
                        {
                            cnt.Name = null;
                            DockingManager.DockableContents.Remove(cnt);
                            pane.Items.Remove(cnt);
                        }
                    }
                }
            }


            foreach (SofaComponent component in listOfComponentsToFocusOn)
            {
                component.Focus();
            }
        }

        internal void CleanupAfterClosed(SofaComponent sofaComponent)
        {
            // Does nothing during a perspective load, so that the layout swap does not drop
            // components that are about to be docked again.
            if (containerPresenter.NotCurrentlyLoadingPerspective)
            {
                UserControl cmpUserControl = sofaComponent.UserControl;

                // Must run before the list removal, because RemoveHandShakeForClosedApp looks up
                // the closed component in sofaComponentList by GUID.
                RemoveHandShakeForClosedApp(sofaComponent.GUID);

                sofaComponent.UserControl = null;
                sofaComponentList.Remove(sofaComponent);
                sofaComponent = null;

                // Focuses each remaining component of the current perspective in list order.
                foreach (SofaComponent sofacmp in sofaComponentList)
                {
                    if (CurrentPerspective.Name == sofacmp.PerspectiveName)
                    {
                        sofacmp.Focus();
                    }
                }

            }

        }

        internal bool CloseComponent(string appGUID)
        {
            SofaComponent sofaComponent = null;
            try
            {
                sofaComponent = sofaComponentList.Single(c => c.GUID == appGUID);
            }
            catch
            {
            }
            // An unknown GUID, or a GUID listed twice, is logged and thrown as an exception.
            if (sofaComponent == null)
            {
                string errval = String.Format("Error while looking for application ID '{0}' to close it.", appGUID);
                Log.Error(errval);
                throw new Exception(errval);
            }
            else
            {
                return CloseApplication(sofaComponent);
            }
        }


        internal bool CloseAllComponents()
        {
            bool ok = true;

            // Closing a component can change sofaComponentList, so the loop runs over a copy.
            List<SofaComponent> listOfAllComponents = new List<SofaComponent>();
            foreach (SofaComponent cmp in sofaComponentList)
            {
                listOfAllComponents.Add(cmp);
            }

            foreach (SofaComponent sofaComponent in listOfAllComponents)
            {
                // Every component is made closeable before it is closed, and the loop stops at the
                // first close that returns false.
                sofaComponent.DockableContent.IsCloseable = true;
                if (!CloseComponent(sofaComponent.GUID))
                {
                    ok = false;
                    break;
                }
            }
            return ok;
        }

        /// <summary>
        /// For each partner of the closed component, it notifies the partner, removes the link on
        /// both sides, frees the partner for new handshakes, and queues a non-exclusive request
        /// from the partner for the closed product. Example: closing "Orders" g1 linked to "Stock"
        /// g2 raises "HandShakeRemoved_Orders" to g2 and queues "Stock|g2|Orders|false".
        /// </summary>
        internal void RemoveHandShakeForClosedApp(string closedGuid)
        {

            SofaComponent sofaComponent = null;

            try
            {
                sofaComponent = sofaComponentList.Single(c => c.GUID == closedGuid);
            }
            catch
            {
            }

            List<string> pendingHandshakedGuids = new List<string>();
            // Copied first, because HandShakesList is modified inside the loop.
            foreach (string guid in sofaComponent.HandShakesList)
                pendingHandshakedGuids.Add(guid);

            foreach (string guid in pendingHandshakedGuids)
            {
                containerPresenter.RaiseSofaCommonEvent(guid, "HandShakeRemoved_" + sofaComponent.ProductName, sofaComponent.GUID);

                SofaComponent targetComponent = null;

                try
                {
                    targetComponent = sofaComponentList.Single(c => c.GUID == guid);
                }
                catch
                {
                }

                string remvString = targetComponent.HandShakesList.Find(c => c == closedGuid);
                targetComponent.HandShakesList.Remove(remvString);
                targetComponent.IsFreeForHandShake = true;

                // Con esto añadimos a la lista de aplicaciones pendientes a las que se ha retirado el handshake.
                //  Por si hay alguna petición e handshake pendiente de estas aplicaciones 
                //  se añade a la lista por si vuelven a aparecer en docking host..

                pendingHandShakeRequests.Add(targetComponent.ProductName + "|" + targetComponent.GUID + "|" + sofaComponent.ProductName + "|" + "false");
                sofaComponent.HandShakesList.Remove(guid);
            }


            // eliminamos aplicaciones cerradas de las lista de peticiones pendientes de handshake
            pendingHandshakedGuids = new List<string>();
            foreach (string reqHandShake in pendingHandShakeRequests)
                pendingHandshakedGuids.Add(reqHandShake);

            foreach (string reqHandShake in pendingHandshakedGuids)
            {
                string[] pendParams = reqHandShake.Split(new char[] { '|' });
                if (pendParams[1] == closedGuid) pendingHandShakeRequests.Remove(reqHandShake);

            }

        }



        /// <summary>
        /// When no free target exists yet, the request is queued. exclusive.ToString() gives "True"
        /// or "False", and CheckHandShakeforNewlyOpenedApp compares it without regard to case.
        /// </summary>
        internal void GetHandShake(string originProductName, string originGuid, string targetProductName, bool exclusive)
        {

            bool res = AddHandShake(originProductName, originGuid, targetProductName, exclusive);
            if (!res) pendingHandShakeRequests.Add(originProductName + "|" + originGuid + "|" + targetProductName + "|" + exclusive.ToString());
        }



        /// <summary>
        /// Retries each queued request aimed at the product that just opened, and removes those
        /// that now succeed. It works on a copy because entries are removed during the loop.
        /// </summary>
        internal void CheckHandShakeforNewlyOpenedApp(string targetProductName)
        {
            List<string> pendingRequests = new List<string>();
            foreach (string reqHandShake in pendingHandShakeRequests)
                pendingRequests.Add(reqHandShake);
            
            foreach (string reqHandShake in pendingRequests)
            {

            string[] pendParams = reqHandShake.Split(new char[] { '|' });
            if (pendParams[2] == targetProductName) 
                {
                    bool res = AddHandShake(pendParams[0], pendParams[1], pendParams[2], string.Equals(pendParams[3], "true", StringComparison.OrdinalIgnoreCase));
                    if (res)
                    {
                        pendingHandShakeRequests.Remove(reqHandShake);
                    }
                }
            }
        }






        /// <summary>
        /// Links the origin to the first free component, in list order, that carries the target
        /// product name. Each side records the other's GUID and receives a "HandShakeDone_" event
        /// naming the other product, and an exclusive request marks the target as busy. The origin
        /// GUID must appear exactly once in the list, because Single is called outside the try.
        /// </summary>
        internal bool AddHandShake(string originProductName, string originGuid, string targetProductName, bool exclusive)
        {
            bool result = false;

            foreach (SofaComponent cmp in sofaComponentList)
            {
                if (cmp.ProductName == targetProductName && cmp.IsFreeForHandShake)
                {


                    cmp.HandShakesList.Add(originGuid);
                    containerPresenter.RaiseSofaCommonEvent(cmp.GUID, "HandShakeDone_" + originProductName, originGuid);
                    if (exclusive) cmp.IsFreeForHandShake = false;

                    SofaComponent appRequesting = null;

                    appRequesting = sofaComponentList.Single(c => c.GUID == originGuid);
                    try
                    {
                        containerPresenter.RaiseSofaCommonEvent(appRequesting.GUID, "HandShakeDone_" + targetProductName, cmp.GUID);


                    }
                    catch (Exception)
                    {

                    }
                    appRequesting.HandShakesList.Add(cmp.GUID);

                    result = true;
                    break;
                }
            }

            return result;
        }

    }
}
