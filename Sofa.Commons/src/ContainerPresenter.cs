using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AvalonDock;
using log4net;
using Sofa.Component;

namespace Sofa.Commons
{
    /// <summary>
    /// The presenter behind a SofaContainer: keeps the models of the components it can open and
    /// hands component and perspective work on to its DockingManagerWrapper.
    /// </summary>
    public class ContainerPresenter
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal ISofaContainer sofaContainer;
        internal List<CmpModel> cmpModelList = new List<CmpModel>();
        private DockingManagerWrapper dockingManagerWrapper;
        private SofaComponent currentSofaComponent = null;
        private bool notCurrentlyLoadingPerspective = true;
        private SofaNavigatorWindow sofaNavigatorWindow = null;

        /// <summary>
        /// Opens asked for before the DockingManager is loaded; DockingManagerLoaded does them.
        /// </summary>
        internal bool existComponentsToLoad = false;
        internal List<Tuple<string, IfExists>> existComponentsToLoadNames = new List<Tuple<string, IfExists>>();

        public ContainerPresenter(ISofaContainer sofaContainer)
        {
            this.sofaContainer = sofaContainer;
            dockingManagerWrapper = new DockingManagerWrapper(this);
            // The applications registered in Sofa.xml can be opened from the start.
            foreach (CmpModelBase cmpModelBase in Sofa.Component.CmpModelManager.Instance.LoadData())
                cmpModelList.Add(new CmpModel(cmpModelBase));
        }

        public List<CmpModel> CmpModelList
        {
            get { return cmpModelList; }
        }

        public ObservableCollection<SofaComponent> SofaComponentList
        {
            get { return dockingManagerWrapper.sofaComponentList; }
        }

        /// <summary>
        /// The saved perspectives.
        /// </summary>
        public List<Perspective> PerspectiveList
        {
            get { return PerspectiveManager.Instance.GetPerspectiveNames().ConvertAll(name => new Perspective(name, this)); }
        }

        public Perspective CurrentPerspective
        {
            get { return dockingManagerWrapper.CurrentPerspective; }
        }

        public DockingManager DockingManager
        {
            get { return dockingManagerWrapper.DockingManager; }
        }

        public DockingManagerWrapper DockingManagerWrapper
        {
            get { return dockingManagerWrapper; }
        }

        public SofaComponent CurrentSofaComponent
        {
            get { return currentSofaComponent; }
            set { currentSofaComponent = value; }
        }

        /// <summary>
        /// False only while a layout is being loaded.
        /// </summary>
        public bool NotCurrentlyLoadingPerspective
        {
            get { return notCurrentlyLoadingPerspective; }
            set { notCurrentlyLoadingPerspective = value; }
        }

        #region Registration

        public CmpModel RegisterComponent(ExportFactory<UserControl, ISofaComponent_Metadata> exportFactory)
        {
            return RegisterComponent(new CmpModel(exportFactory));
        }

        public CmpModel RegisterComponent(Lazy<UserControl, ISofaComponent_Metadata> view)
        {
            return RegisterComponent(new CmpModel(view));
        }

        public CmpModel RegisterComponent(CmpModel cmpModel)
        {
            cmpModelList.Add(cmpModel);
            return cmpModel;
        }

        #endregion

        #region Components

        public SofaComponent OpenComponent(string productName)
        {
            return OpenComponent(productName, IfExists.Default);
        }

        public SofaComponent OpenComponent(string productName, IfExists ifExists)
        {
            return OpenComponent(productName, true, ifExists, null);
        }

        /// <summary>
        /// Opens the component of the product; IfExists.Default stands for the model's own default.
        /// Before the DockingManager is loaded the open is queued and null returned.
        /// </summary>
        public SofaComponent OpenComponent(string productName, bool addToHost, IfExists ifExists, string preDefGUID)
        {
            if (!DockingManager.IsControlLoaded)
            {
                existComponentsToLoad = true;
                existComponentsToLoadNames.Add(new Tuple<string, IfExists>(productName, ifExists));
                return null;
            }

            CmpModel cmpModel = cmpModelList.Find(c => c.ProductName == Helpers.cleanUpString(productName));
            if (cmpModel == null)
            {
                Log.Error(String.Format("Application '{0}' is not registered in this container.", productName));
                return null;
            }
            if (ifExists == IfExists.Default) ifExists = cmpModel.IfExists_DefaultValue;
            return dockingManagerWrapper.OpenComponent(cmpModel, addToHost, ifExists, preDefGUID);
        }

        public SofaComponent ActivateComponent(string guid)
        {
            return ActivateComponent(guid, ShowPerspectiveMode.GoToExisting);
        }

        public SofaComponent ActivateComponent(string guid, ShowPerspectiveMode showPerspectiveMode)
        {
            return dockingManagerWrapper.ActivateComponent(guid, showPerspectiveMode);
        }

        public bool CloseComponent(string appGUID)
        {
            return dockingManagerWrapper.CloseComponent(appGUID);
        }

        public bool CloseAllComponents()
        {
            return dockingManagerWrapper.CloseAllComponents();
        }

        public void GetHandShake(string originProductName, string originGuid, string targetProductName, bool exclusive)
        {
            dockingManagerWrapper.GetHandShake(originProductName, originGuid, targetProductName, exclusive);
        }

        #endregion

        #region Perspectives

        public Perspective LoadPerspective(string perspectiveName)
        {
            return dockingManagerWrapper.LoadPerspective(perspectiveName);
        }

        public Perspective NewPerspective(string perspectiveName, string templateName)
        {
            return dockingManagerWrapper.NewPerspective(perspectiveName, templateName);
        }

        public void SavePerspective(Perspective perspective)
        {
            PerspectiveManager.Instance.SavePerspective(perspective.Name);
        }

        public void DeletePerspective(Perspective perspective)
        {
            PerspectiveManager.Instance.DeletePerspective(perspective.Name);
        }

        public void RenamePerspective(Perspective perspective, string newName)
        {
            PerspectiveManager.Instance.RenamePerspective(perspective.Name, newName);
            foreach (SofaComponent sofaComponent in SofaComponentList)
                if (sofaComponent.PerspectiveName == perspective.Name) sofaComponent.PerspectiveName = newName;
            if (CurrentPerspective.Name == perspective.Name) CurrentPerspective.Name = newName;
            perspective.Name = newName;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises the container's SofaCommon event on the control of the component with that GUID,
        /// or on the container when there is none.
        /// </summary>
        public void RaiseSofaCommonEvent(string targetGUID, string eventType, object o)
        {
            SofaComponent target = SofaComponentList.FirstOrDefault(c => c.GUID == targetGUID);
            UIElement element = (target != null && target.UserControl != null) ? (UIElement)target.UserControl : (UIElement)sofaContainer;
            element.RaiseEvent(new SofaEventArgs(sofaContainer.GetSofaCommonEvent(), targetGUID, eventType, o));
        }

        /// <summary>
        /// Raises SofaCommonCancel on the container; true when a handler cancelled.
        /// </summary>
        public bool RaiseSofaCommonCancelEvent(string targetGUID, string eventType)
        {
            SofaCancelEventArgs sofaCancelEventArgs = new SofaCancelEventArgs(targetGUID, eventType);
            sofaContainer.RaiseSofaCommonCancelEvent(sofaCancelEventArgs);
            return sofaCancelEventArgs.Cancel;
        }

        #endregion

        /// <summary>
        /// This container's menu items from Sofa.xml, each in MenuItemManager.CreateMenuItem's
        /// order, then the application that a click opens.
        /// </summary>
        public string[][] RetrieveSofaMenuItems()
        {
            return MenuItemManager.Instance.LoadData(sofaContainer.GetName())
                .Select(m => new string[] { m.Id, m.ParentId, m.SortOrder, m.Label, m.CommandParameter, m.ApplicationName })
                .ToArray();
        }

        #region Navigator

        /// <summary>
        /// Ctrl+Tab: shows the navigator over the open components, or steps on in it when shown.
        /// </summary>
        public void CheckNavigatorWindow(KeyEventArgs e, UserControl container)
        {
            if (sofaNavigatorWindow != null && sofaNavigatorWindow.IsVisible)
            {
                sofaNavigatorWindow.MoveNextSelectedContent();
                return;
            }
            if (sofaNavigatorWindow != null) sofaNavigatorWindow.Close();
            sofaNavigatorWindow = new SofaNavigatorWindow(this);
            sofaNavigatorWindow.Owner = Window.GetWindow(container);
            sofaNavigatorWindow.Show();
        }

        /// <summary>
        /// Closes the navigator when Ctrl is released.
        /// </summary>
        public void CloseNavigatorWindow(KeyEventArgs e)
        {
            if ((e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl) && sofaNavigatorWindow != null)
            {
                sofaNavigatorWindow.Close();
                sofaNavigatorWindow = null;
            }
        }

        #endregion
    }
}
