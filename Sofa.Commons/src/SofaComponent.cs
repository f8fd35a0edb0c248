/*
 * Wraps one hosted control in an AvalonDock MaximizableDockableContent and tracks its GUID, names,
 * perspective and handshake state. The wrapper-aware constructor builds the pane, sets its title
 * and icon from the CmpModel and hooks its focus, close and unload events. Each handler looks this
 * component up in the wrapper's sofaComponentList by its pane before reporting to the container
 * presenter, so the handlers do nothing while the component is absent from that list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sofa.Commons
{
	public class SofaComponent
	{
		/// <summary>
		/// Set only by the constructor that also creates the pane and hooks its events.
		/// </summary>
		internal DockingManagerWrapper dockingManagerWrapper;

		public String ProductName
		{
			get { return m_productName; }
			set { m_productName = value; }
		}

		public String Label
		{
			get { return m_label; }
			set { m_label = value; }
		}

		public String GUID
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		private String m_productName = "";
		private String m_label = "";
		private String m_guid = "";

		public MaximizableDockableContent DockableContent
		{
			get { return dockableContent; }
			set { dockableContent = value; }
		}

		/// <summary>
		/// The field is assigned before the pane, so the value is kept even when putting it into
		/// the pane throws InvalidOperationException, which is swallowed.
		/// </summary>
		public UserControl UserControl
		{
			get{return userControl;}
			set 
			{
				try
				{
					userControl = value;
					if(DockableContent!=null) DockableContent.Content = value;
				}
				catch(InvalidOperationException)
				{}
			}
		}

		public string PerspectiveName
		{
			get{return perspectiveName;}
			set {perspectiveName=value;}
		}

		public bool IsFreeForHandShake
		{
			get {return isFreeForHandShake; }
			set {isFreeForHandShake = value; }
		}

		public List<String> HandShakesList
		{
			get {return handShakesList; }
			set {handShakesList = value; }
		}

		public SofaComponent(string productName, string label)
		{
			ProductName = productName;
			Label = label;
		}

		private MaximizableDockableContent dockableContent=null;
		private UserControl userControl=null;
		private String perspectiveName="";
		private bool isFreeForHandShake = true;
		private List<String> handShakesList = new List<string>();

		public bool FocusAuthorized = true;
		public SofaComponent(DockingManagerWrapper DockingManagerWrapper ,CmpModel cmpModel, string preDefGUID)
		{
			// A non-empty predefined GUID is kept as given; otherwise a new one is generated and
			// passed through Helpers.cleanUpString.
			if(preDefGUID!=null && preDefGUID!="")
				GUID = preDefGUID;
			else
				GUID = Helpers.cleanUpString(System.Guid.NewGuid().ToString());

			
			dockingManagerWrapper = DockingManagerWrapper;
			DockableContent = new MaximizableDockableContent();

			// With HideOnClose false, closing the pane closes it instead of hiding it.
			DockableContent.HideOnClose = false;
			DockableContent.Title = cmpModel.Label;
			DockableContent.IsLocked = false;
			var sti = new StringToImageConverter();
			// The converter receives the whole model, not a string; when it yields no image the
			// pane keeps its default icon.
			var img = (ImageSource)sti.Convert(cmpModel, null, null, null);
			if (img != null) { DockableContent.Icon = img; }

			DockableContent.GotFocus += new RoutedEventHandler(GotFocusFromAvalon);
			DockableContent.Unloaded += new RoutedEventHandler(UnloadedFromAvalon);
			DockableContent.Closing += new EventHandler<System.ComponentModel.CancelEventArgs>(ClosingFromAvalon);
			DockableContent.Closed += new EventHandler(ClosedFromAvalon);

			ProductName = cmpModel.ProductName;
			Label = cmpModel.Label;
			IsFreeForHandShake = true;
			HandShakesList = new List<string>();
		}

		/// <summary>
		/// Activation failures are swallowed, and keyboard focus follows only when FocusAuthorized
		/// is true.
		/// </summary>
		public void ActivateDockableContentWrapper()
		{
			MaximizableDockableContent dc = DockableContent;
			if (dc != null)
			{
				dc.IsEnabled = true;
				try
				{
					dc.Activate();
				}
				catch
				{
				}

				if (FocusAuthorized)
					dc.Focus();
			}
		}

		private void GotFocusFromAvalon(object sender, EventArgs e)
		{
			SofaComponent sofaComponent = dockingManagerWrapper.sofaComponentList.FindFromVisualControl(DockableContent);

			if (sofaComponent != null)
			{
				CmpModel cmpmodel = dockingManagerWrapper.containerPresenter.cmpModelList.Find(c => c.ProductName == Helpers.cleanUpString(sofaComponent.ProductName));
				if (SofaMenuDistributor.Instance != null) SofaMenuDistributor.Instance.HideAllMenus();
				// Menus are hidden before GotFocus is raised and the current component is set
				// after it, so listeners still see the previous CurrentSofaComponent.
				dockingManagerWrapper.containerPresenter.RaiseSofaCommonEvent(sofaComponent.GUID, "GotFocus", null);
				dockingManagerWrapper.containerPresenter.CurrentSofaComponent = sofaComponent;
			}
		}

		public void ClosingFromAvalon(object sender, System.ComponentModel.CancelEventArgs e)
		{
			SofaComponent sofaComponent = dockingManagerWrapper.sofaComponentList.FindFromVisualControl(DockableContent);
				
			if (sofaComponent != null)
			{
				// Taking Cancel from the presenter's result lets listeners keep the pane open.
				e.Cancel = dockingManagerWrapper.containerPresenter.RaiseSofaCommonCancelEvent(sofaComponent.GUID, "Closing");
			}
		}

		private void ClosedFromAvalon(object sender, EventArgs e)
		{
			SofaComponent sofaComponent = dockingManagerWrapper.sofaComponentList.FindFromVisualControl(DockableContent);

			if (sofaComponent != null)
			{
				// Listeners hear Closed before CleanupAfterClosed runs on the component.
				dockingManagerWrapper.containerPresenter.RaiseSofaCommonEvent(sofaComponent.GUID, "Closed", null);
				dockingManagerWrapper.CleanupAfterClosed(sofaComponent);
			}
		}

		private void UnloadedFromAvalon(object sender, EventArgs e)
		{
			SofaComponent sofaComponent = dockingManagerWrapper.sofaComponentList.FindFromVisualControl(DockableContent);
			if (sofaComponent != null)
			{
			}
		}

		/// <summary>
		/// Unlike ActivateDockableContentWrapper, this never moves keyboard focus. With no pane yet
		/// it creates a bare placeholder titled "ToBeActivated" with no event handlers attached.
		/// </summary>
		public void Focus()
		{
			if (DockableContent != null)
			{
				DockableContent.IsEnabled = true;
				try
				{
					DockableContent.Activate();
				}
				catch
				{
				}
			}
			else
			{
				DockableContent = new MaximizableDockableContent();
				DockableContent.Title = "ToBeActivated";
			}
		}
	}
}
