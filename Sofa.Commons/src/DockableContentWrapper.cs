/*
 * Creates an Avalon DockableContent for a component model, with its title taken from the label and
 * an optional icon, and hooks the content's focus, closing, closed and unloaded events. Each
 * handler looks up the CmpLoaded record whose VisualControl is this content in the presenter's
 * list. If a record is found, the handler forwards the event as a Sofa common event keyed by that
 * record's GUID. If no record matches yet, the event is ignored. Closing lets listeners cancel,
 * and Closed is followed by the presenter's cleanup of the record.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AvalonDock;
using System.Windows.Media.Animation;
using log4net;

namespace Sofa.Commons
{
    //Utility proxy class to wrap around one Avalon Document
    //This class will then dispatch events and wrap around all operations 
    internal class DockableContentWrapper
    {
        private DockableContent visualControl;
        private ContainerPresenter containerPresenter;
        public DockableContent VisualControl { get { return visualControl; } set { visualControl = value; } }

        public UserControl UserControl
        {
            // A null Content gives null; Content of any other type makes the cast throw.
            get { return ((UserControl)VisualControl.Content); }
            set
            {
                try
                {
                    // WPF throws InvalidOperationException when the control already has a logical
                    // parent elsewhere; the user is warned and the content is left unchanged.
                    VisualControl.Content = value;
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show(String.Format("The application {0} is already opened in this currentPerspective or another one.\nPlease close it before reopening it.", value.ToString()), "Warning");
                }
            }

        }

        /// <summary>
        /// When false, activation still makes the pane active but does not move keyboard focus into
        /// it.
        /// </summary>
        public bool FocusAuthorized = true;
        
        public DockableContentWrapper(ContainerPresenter containerPresenter, CmpModel cmpModel)
        {
            this.containerPresenter = containerPresenter;
            VisualControl = new DockableContent();

            // Closing then raises Closing and Closed rather than only hiding the pane, so the
            // handlers below can run.
            VisualControl.HideOnClose = false;
            VisualControl.Title = cmpModel.Label;
            VisualControl.IsLocked = false;

            StringToImageConverter converter = new StringToImageConverter();
            // The converter may return null; in that case the pane keeps no icon.
            object img = converter.Convert(cmpModel, null, null, null);
            if (img != null) VisualControl.Icon = (System.Windows.Media.ImageSource)img;

            VisualControl.GotFocus += GotFocusFromAvalon;
            VisualControl.Unloaded += UnloadedFromAvalon;
            VisualControl.Closing += ClosingFromAvalon;
            VisualControl.Closed += ClosedFromAvalon;
        }
        
        public void ActivateDockableContentWrapper()
        {
            DockableContent dockableC = VisualControl;
            if (dockableC != null)
            {
                dockableC.IsEnabled = true;
                try
                {
                    // Exceptions from Activate are swallowed so that launching the component
                    // continues.
                    dockableC.Activate();
                }
                catch { /* Empty: maybe internal avalon error: "Value cannot be null." but don't want to stop launching */}
                
                if (FocusAuthorized)
                    dockableC.Focus();
            }
        }

        private void GotFocusFromAvalon(Object sender, EventArgs e)
        {
            CmpLoaded cmpView = CmpViews_Childs_Utils.FindCmpViewFromInstance(containerPresenter, VisualControl);
            if (cmpView != null)
            {
                CmpModel cmp = containerPresenter.sofaContainer.CmpModelList.Find(c => c.ProductName == HelperFunc.cleanUpString(cmpView.ProductName));
                // Menus are hidden when a distributor exists, GotFocus is raised, and this record
                // becomes the presenter's current one.
                if (SofaMenuDistributor.Instance != null)
                    SofaMenuDistributor.Instance.HideAllMenus();
                containerPresenter.RaiseSofaCommonEvent(cmpView.GUID, "GotFocus", null);
                
                containerPresenter.CurrentCmpLoaded = cmpView;
            }
        }

        public void ClosingFromAvalon(Object sender, System.ComponentModel.CancelEventArgs e)
        {
            var cmpView = CmpViews_Childs_Utils.FindCmpViewFromInstance(containerPresenter, this.VisualControl);

            if (cmpView != null)
            {
                // The presenter's answer becomes Cancel: true keeps the pane open and skips
                // Closed.
                e.Cancel = containerPresenter.RaiseSofaCommonCancelEvent(cmpView.GUID, "Closing");
            }
        }

        private void ClosedFromAvalon(Object sender, EventArgs e)
        {
            var cmpView = CmpViews_Childs_Utils.FindCmpViewFromInstance(containerPresenter, VisualControl);
            if (cmpView != null)
            {
                containerPresenter.RaiseSofaCommonEvent(cmpView.GUID, "Closed", /*eventArgs:*/ null);
                // The Closed event goes out before the record is handed to CleanupAfterClosed.
                containerPresenter.CleanupAfterClosed(cmpView);
            }
        }

        private void UnloadedFromAvalon(Object sender, EventArgs e)
        {
            var cmpView = CmpViews_Childs_Utils.FindCmpViewFromInstance(containerPresenter, this.VisualControl);
            if (cmpView != null)
            {
            }
        }
    }
}
