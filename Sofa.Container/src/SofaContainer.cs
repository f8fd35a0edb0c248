/*
 * Presents the root SOFA container: a UserControl whose content is the AvalonDock DockingManager,
 * with most public members forwarding to one ContainerPresenter built in the constructor. It owns
 * a tunneling routed event for general component communication, a plain CLR cancel event and a
 * per-instance GUID. For update checks it lays a CheckApplicationView over the docking area as an
 * extra visual child, overriding visual-child counting and arrangement to show it. Ctrl+Tab and
 * key releases go to the presenter's navigator window handling.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Documents;

using Sofa.Commons;
using System.ComponentModel;


namespace Sofa.Container
{
    public class SofaContainer : UserControl, ISofaContainer
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// This class only assigns it in the constructor, so all forwarding members share one
        /// presenter's state.
        /// </summary>
        internal ContainerPresenter containerPresenter;

        public string logString;

        /// <summary>
        /// The field stays null until the first CheckUpdateForApplication call. After that it holds
        /// the latest check view, which remains in the visual tree even once hidden.
        /// </summary>
        private CheckApplicationView checkApplicationView;

        /// <summary>
        /// The GUID is generated once per container instance and returned unchanged by GetGuid.
        /// </summary>
        private readonly string guid = Guid.NewGuid().ToString();

        public SofaContainer()
        {
            // The presenter must exist before Content is set, because the content is its
            // DockingManager.
            containerPresenter = new ContainerPresenter(this);
            /* render DockingManager in this UserControl
             * This has to be invoked prior the first invokation
             * of LoadPerspective() */
            Content = containerPresenter.DockingManager;
        }


        /// <summary>
        /// Handlers attach to the static SofaCommonEvent, registered with the Tunnel strategy, so
        /// it routes from the root down toward the source instead of bubbling up.
        /// </summary>
        public event EventHandler<SofaEventArgs> SofaCommon
        {
            add { AddHandler(SofaCommonEvent, value); }
            remove { RemoveHandler(SofaCommonEvent, value); }
        }

        /// <summary>
        /// Raising goes through the presenter rather than RaiseEvent here, with the target GUID and
        /// event id passed unchanged.
        /// </summary>
        public void RaiseSofaCommonEvent(string targetGUID, string eventId, object o)
        {
            containerPresenter.RaiseSofaCommonEvent(targetGUID, eventId, o);
        }

        /// <summary>
        /// Unlike SofaCommon, this is a plain CLR event, raised only by the SofaCancelEventArgs
        /// overload below.
        /// </summary>
        public event SofaCommonCancelEventHandler SofaCommonCancel;

        public void RaiseSofaCommonCancelEvent(string targetGUID, string eventId)
        {
            containerPresenter.RaiseSofaCommonCancelEvent(targetGUID, eventId);
        }

        /// <summary>
        /// Subscribers run synchronously on the caller's thread; with none attached nothing
        /// happens.
        /// </summary>
        public void RaiseSofaCommonCancelEvent(SofaCancelEventArgs sofaCancelEventArgs)
        {
            if (SofaCommonCancel != null) SofaCommonCancel(this, sofaCancelEventArgs);
        }

        /// <summary>
        /// The name comes from ContainerParameter, not from this instance as GetGuid does.
        /// </summary>
        public string GetName()
        {
            return ContainerParameter.ContainerName;
        }

        public string GetGuid()
        {
            return guid;
        }

        public RoutedEvent GetSofaCommonEvent()
        {
            return SofaCommonEvent;
        }

        public System.Collections.Generic.List<CmpModel> CmpModelList
        {
            get
            {
                return containerPresenter.CmpModelList;
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<SofaComponent> SofaComponentList
        {
            get
            {
                return containerPresenter.SofaComponentList;
            }
        }

        public System.Collections.Generic.List<Perspective> PerspectiveList
        {
            get
            {
                return containerPresenter.PerspectiveList;
            }
        }

        public Perspective CurrentPerspective
        {
            get
            {
                return containerPresenter.CurrentPerspective;
            }
        }

        public ContainerPresenter ContainerPresenter
        {
            get
            {
                return containerPresenter;
            }
        }

        public AvalonDock.DockingManager DockingManager
        {
            get
            {
                return containerPresenter.DockingManager;
            }
        }

        /// <summary>
        /// This routed event represents SOFA general communication method. 
        /// </summary>

        public static readonly RoutedEvent SofaCommonEvent = EventManager.RegisterRoutedEvent("SofaCommon", RoutingStrategy.Tunnel, typeof(EventHandler<SofaEventArgs>), typeof(SofaContainer));

        public delegate void SofaCommonEventHandler(object sender, SofaEventArgs e);

        #region Update Management

        /// <summary>
        /// This method check if an update is available for the given component.
        /// </summary>
        public bool CheckUpdateForApplication(CmpModel cmp)
        {
            // The previous view is detached first, so at most one extra child exists, matching the
            // single child VisualChildrenCount adds.
            if (checkApplicationView != null) this.RemoveVisualChild(checkApplicationView);
            checkApplicationView = new CheckApplicationView();
            // The view is only linked into the visual tree, not set as Content, so the
            // DockingManager stays the content and the view is drawn over it.
            this.AddVisualChild(checkApplicationView);
            // This schedules an arrange pass so ArrangeOverride sizes the new view to the full
            // bounds.
            this.InvalidateArrange();
            
            return checkApplicationView.CheckComponent(cmp);
        }

        public void CloseCheckApplication()
        {
            // Hide the view with animation
            var storyboard = checkApplicationView.HideRunAppAndLog;
            // This reads checkApplicationView directly, so CheckUpdateForApplication must have run
            // first. The storyboard only hides the view and leaves it in the visual tree until the
            // next check replaces it.
            if (storyboard != null)
                checkApplicationView.BeginStoryboard(storyboard);            
        }

        // The check view is a visual child beside the content: counted and arranged over it.
        protected override int VisualChildrenCount
        {
            // For example, with a base count of 1 and a check view present, the count is 2.
            get { return base.VisualChildrenCount + ((checkApplicationView != null) ? 1 : 0); }
        }

        protected override System.Windows.Media.Visual GetVisualChild(int index)
        {
            // Indexes below the base count reach the UserControl's own children, and any higher
            // index returns the check view. With base count 1, index 1 is the check view, which
            // comes last and so renders on top.
            return (index < base.VisualChildrenCount) ? base.GetVisualChild(index) : checkApplicationView;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            Size size = base.ArrangeOverride(arrangeBounds);
            // The check view gets the full arrange bounds at origin (0,0), covering the docked
            // content, while the returned size is still the base result.
            if (checkApplicationView != null) checkApplicationView.Arrange(new Rect(arrangeBounds));
            return size;
        }
        #endregion

        #region Perspective management

        public Perspective LoadPerspective(string perspectiveName)
        {
            return containerPresenter.LoadPerspective(perspectiveName);
        }

        public Perspective NewPerspective(string perspectiveName, string templateName)
        {
            return containerPresenter.NewPerspective(perspectiveName, templateName);
        }

        public void SavePerspective(Perspective perspective)
        {
            containerPresenter.SavePerspective(perspective);
        }

        public void DeletePerspective(Perspective perspective)
        {
            containerPresenter.DeletePerspective(perspective);
        }

        public void RenamePerspective(Perspective perspective, string newName)
        {
            containerPresenter.RenamePerspective(perspective, newName);
        }


        #endregion

        #region Application registration management

        /// <summary>
        /// The overloads take a MEF ExportFactory, a Lazy export or a ready CmpModel, and each
        /// returns the CmpModel the presenter produces.
        /// </summary>
        public CmpModel RegisterComponent(ExportFactory<UserControl, ISofaComponent_Metadata> exportFactory)
        {
            return containerPresenter.RegisterComponent(exportFactory);
        }

        public CmpModel RegisterComponent(Lazy<UserControl, ISofaComponent_Metadata> view)
        {
            return containerPresenter.RegisterComponent(view);
        }

        public CmpModel RegisterComponent(CmpModel cmpModel)
        {
            return containerPresenter.RegisterComponent(cmpModel);
        }

        #endregion

        #region  components management

        public SofaComponent OpenComponent(string productName)
        {
            return containerPresenter.OpenComponent(productName);
        }

        /// <summary>
        /// The IfExists value passes through; the presenter decides how an already open instance is
        /// handled.
        /// </summary>
        public SofaComponent OpenComponent(string productName, IfExists ifExists)
        {
            return containerPresenter.OpenComponent(productName, ifExists);
        }

        public SofaComponent ActivateComponent(string guid)
        {
            return containerPresenter.ActivateComponent(guid);
        }

        public SofaComponent ActivateComponent(string guid, ShowPerspectiveMode showPerspectiveMode)
        {
            return containerPresenter.ActivateComponent(guid, showPerspectiveMode);
        }

        /// <summary>
        /// Close an application
        /// </summary>
        /// <param name="appGUID">the application to be closed</param>
        /// <returns>true if component exists and deleted otherwise false</returns>
        public bool CloseComponent(string appGUID)
        {
            return containerPresenter.CloseComponent(appGUID);
        }

        /// <summary>
        /// close all running app
        /// </summary>
        public bool CloseAllComponents()
        {
            return containerPresenter.CloseAllComponents();
        }

        /// <summary>
        /// Build a list with all item to be displayed in the SOFA menus
        /// </summary>
        /// <returns>list of pair</returns>
        public string[][] RetrieveSofaMenuItems()
        {
            return containerPresenter.RetrieveSofaMenuItems();
        }

        /// <summary>
        /// Send a HandShake application to another application
        /// </summary>
        /// <param name="originProductName">productName of the caller</param>
        /// <param name="originGuid">guid of the caller</param>
        /// <param name="targetProductName">name of the product which will received the handshake</param>
        /// <param name="exclusive">exclusive handshake flag</param>
        public void GetHandShake(string originProductName, string originGuid, string targetProductName, bool exclusive)
        {
            containerPresenter.GetHandShake(originProductName, originGuid, targetProductName, exclusive);
        }

        #endregion

        #region Eyes scroll
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Equality is used, so Ctrl must be the only modifier held; Ctrl+Shift+Tab does not
            // match.
            bool ctrl = Keyboard.Modifiers == ModifierKeys.Control;
            if (e.Key == Key.Tab && ctrl)
            {
                containerPresenter.CheckNavigatorWindow(e, this);
                // Only Ctrl+Tab is marked handled, and base.OnKeyDown is not called for any key.
                e.Handled = true;
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Every key release is forwarded, not just Tab or Ctrl, and base.OnKeyUp is not
            // called.
            containerPresenter.CloseNavigatorWindow(e);
        }
        #endregion
    }
}
