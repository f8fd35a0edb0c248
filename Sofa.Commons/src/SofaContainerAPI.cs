/*
 * Public facade over a ContainerPresenter built around a given ISofaContainer. Perspective
 * management, component registration, opening, activation and closing, menus, events, handshakes
 * and the navigator window are all forwarded to the presenter. The common routed event and
 * application update checks go to the container itself. The list properties expose the presenter's
 * own collections, so setting one replaces the list the presenter works with.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using AvalonDock;
using System.Windows.Input;

namespace Sofa.Commons
{
    public class SofaContainerAPI
    {
        /// <summary>
        /// Created once in the constructor and used by every forwarding member; it is internal so
        /// other classes in the assembly can reach the presenter.
        /// </summary>
        internal ContainerPresenter containerPresenter;
        /// <summary>
        /// Kept for the calls that bypass the presenter: the routed event and update checking.
        /// </summary>
        private ISofaContainer container;

        public SofaContainerAPI(ISofaContainer container)
        {
            this.containerPresenter = new ContainerPresenter(container);
            this.container = container;
        }

        #region ManagingAvalonCurrentPerspectives
        /// <summary>
        /// Returns the perspective that the presenter loads under the given name.
        /// </summary>
        public Perspective LoadPerspective(string perspectiveName)
        {
            return this.containerPresenter.LoadPerspective(perspectiveName);
        }

        /// <summary>
        /// Creates a perspective from a named template through the presenter and returns it.
        /// </summary>
        public Perspective NewPerspective(string perspectiveName, string templateName)
        {
            return this.containerPresenter.NewPerspective(perspectiveName, templateName);
        }

        public void DeletePerspective(Perspective perspective)
        {
            this.containerPresenter.DeletePerspective(perspective);
        }

        public void SavePerspective(Perspective perspective)
        {
            this.containerPresenter.SavePerspective(perspective);
        }

        public void RenamePerspective(Perspective perspective, string newName)
        {
            this.containerPresenter.RenamePerspective(perspective, newName);
        }

        public ContentControl VisualControl { get { return this.containerPresenter.VisualControl; } }
        public Perspective CurrentPerspective { get { return this.containerPresenter.CurrentPerspective; } }
        /// <summary>
        /// These getters return the presenter's lists themselves, not copies, so changes made by
        /// callers are seen by the presenter, and the setters swap the presenter's lists.
        /// </summary>
        public List<CmpModel> CmpModelList { get { return this.containerPresenter.cmpModelList; } set { this.containerPresenter.cmpModelList = value; } }
        public ObservableCollection<CmpLoaded> CmpLoadedList { get { return this.containerPresenter.cmpLoadedList; } set { this.containerPresenter.cmpLoadedList = value; } }
        public List<Perspective> PerspectiveList { get { return this.containerPresenter.perspectiveList; } set { this.containerPresenter.perspectiveList = value; } }
        #endregion

        #region Module and Application behaviour
        /// <summary>
        /// To call when components and containers has been loaded
        /// Container has to register all components by themselves
        /// </summary>
        public void ContainerLoaded()
        {
            // Call only after the container has registered all its components itself.
            this.containerPresenter.ContainerLoaded();
        }
        /// <summary>
        /// Register a component with its associated view
        /// Usefull for static components
        /// </summary>
        public CmpModel RegisterComponent(ExportFactory<UserControl, ISofaComponent_Metadata> exportFactory)
        {
            // An MEF ExportFactory can create a new view for each use; the presenter builds and
            // returns the CmpModel for it.
            return this.containerPresenter.RegisterComponent(exportFactory);
        }
        /// <summary>
        /// Register a component through a lazy loaded view
        /// This will allow us to postpone the loding of the view till its first use only
        /// first usage will cause component to be loaded
        /// No need to instanciate them when registering them
        /// </summary>
        public CmpModel RegisterComponent(Lazy<UserControl, ISofaComponent_Metadata> view)
        {
            // A Lazy view is created only when its Value is first read, so registering it does not
            // build the control.
            return this.containerPresenter.RegisterComponent(view);
        }
        /// <summary>
        /// Registers an already-built model; the presenter returns the model it keeps.
        /// </summary>
        public CmpModel RegisterComponent(CmpModel cmpModel)
        {
            return this.containerPresenter.RegisterComponent(cmpModel);
        }
        public CmpLoaded OpenComponent(string productName)
        {
            return containerPresenter.OpenComponent(productName);
        }
        /// <summary>
        /// The IfExists value is passed on so the presenter can decide what to do when the product
        /// is already open.
        /// </summary>
        public CmpLoaded OpenComponent(string productName, IfExists ifExists)
        {
            return containerPresenter.OpenComponent(productName, ifExists);
        }
        /// <summary>
        /// Adds an existing control under the given model and returns the record created for it.
        /// </summary>
        public CmpLoaded AddComponent(UserControl userControl, CmpModel cmpModel)
        {
            return containerPresenter.AddComponent(userControl, cmpModel);
        }

        /// <summary>
        /// The guid is the GUID of a CmpLoaded record; the presenter returns the matching record.
        /// </summary>
        public CmpLoaded ActivateComponent(string guid)
        {
            return containerPresenter.ActivateComponent(guid);
        }

        /// <summary>
        /// Same as the overload above, with a mode that controls how the record's perspective is
        /// shown.
        /// </summary>
        public CmpLoaded ActivateComponent(string guid, ShowPerspectiveMode showPerspectiveMode)
        {
            return containerPresenter.ActivateComponent(guid, showPerspectiveMode);
        }

        public bool CloseComponent(string appGUID)
        {
            // Returns whatever the presenter reports for closing that instance.
            return this.containerPresenter.CloseComponent(appGUID);
        }

        public bool CloseAllComponents()
        {
            // Returns the presenter's result for closing every loaded component.
            return this.containerPresenter.CloseAllComponents();
        }
        #endregion

        #region Managing Menus
        //Return all Menus
        public string[][] RetrieveSofaMenuItems()
        {
            // Menu items come back as rows of strings built by the presenter.
            return this.containerPresenter.RetrieveSofaMenuItems();
        }

        // Pass the event down to each sub component
        public void RaiseSofaCommonEvent(string targetGUID, string eventId, Object o)
        {
            this.containerPresenter.RaiseSofaCommonEvent(targetGUID, eventId, o);
        }

        // Pass the event down to each sub component for cancelable event
        public void RaiseSofaCommonCancelEvent(string targetGUID, String eventId)
        {
            this.containerPresenter.RaiseSofaCommonCancelEvent(targetGUID, eventId);
        }
        #endregion

        #region Communication between components
        /// <summary>
        /// The origin's product name and GUID, the target product and the exclusive flag are passed
        /// on unchanged.
        /// </summary>
        public void GetHandShake(String originProductName, String originGuid, String targetProductName, Boolean exclusive)
        {
            this.containerPresenter.GetHandShake(originProductName, originGuid, targetProductName, exclusive); ;
        }
        #endregion
        #region Keyboard shortcut and button
        /// <summary>
        /// Exposes the presenter's docking manager so hosts can attach keyboard and button
        /// handling.
        /// </summary>
        public AvalonDock.DockingManager AvalonDockingManager
        {
            get { return this.containerPresenter.AvalonDockingManager; }
        }
        public SofaNavigatorWindow CheckNavigatorWindow(KeyEventArgs e, UserControl sofaContainer)
        {
            // Passes the key event and the host control; the presenter returns the navigator
            // window it decides on.
            return this.containerPresenter.CheckNavigatorWindow(e, sofaContainer);
        }
        public void CloseNavigatorWindow(KeyEventArgs e)
        {
            this.containerPresenter.CloseNavigatorWindow(e);
        }
        public RoutedEvent GetSofaCommonEvent()
        {
            return this.container.GetSofaCommonEvent();
        }
        #endregion

        #region Managing applications updates

        public bool CheckApplication(CmpModel cmp)
        {
            // Delegates to the container's own update check instead of creating a
            // CheckComponentPresenter here.
            return this.container.CheckUpdateForApplication(cmp);
        }

        public void CloseCheckApplication()
        {
            this.container.CloseCheckApplication();
        }
        #endregion
    }
}
