/*
 * A borderless, transparent switcher window that lists the container's components in two sorted
 * collection views and moves a single selection between them. The constructor fills and sorts both
 * lists and selects the first entry of DockableContents. Pressing Tab steps the selection through
 * MoveNextSelectedContent, and releasing any other key activates the selected component through
 * the container presenter and hides the window. Any selection change made outside Tab stepping
 * activates its pane at once through the CurrentChanged handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using System.Windows;
using System.Windows.Input;

namespace Sofa.Commons
{
	public class SofaNavigatorWindow : AvalonDock.AvalonDockWindow
	{
		private string activatedList;
		private ContainerPresenter containerPresenter;

		static SofaNavigatorWindow()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata(typeof(SofaNavigatorWindow)));
			AllowsTransparencyProperty.OverrideMetadata(typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata(true));
			WindowStyleProperty.OverrideMetadata(typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata(WindowStyle.None));
			ShowInTaskbarProperty.OverrideMetadata(typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata(false));
			BackgroundProperty.OverrideMetadata(typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata( System.Windows.Media.Brushes.Transparent));
		}

		public SofaNavigatorWindow(ContainerPresenter localContainerPresenter)
		{
			containerPresenter = localContainerPresenter;
			this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			List<SofaNavigatorWindowItem> documents = new List<SofaNavigatorWindowItem>();
			List<SofaNavigatorWindowItem> dockableContents = new List<SofaNavigatorWindowItem>();

			foreach (SofaComponent sc in containerPresenter.DockingManagerWrapper.sofaComponentList)
			{
				// Components in the current perspective go to one list and all others to the
				// second.
				if (sc.PerspectiveName == containerPresenter.CurrentPerspective.Name)
				{
					documents.Add(new SofaNavigatorWindowItem(sc));
				}
				else
				{
					dockableContents.Add(new SofaNavigatorWindowItem(sc));
				}
			}

			documents.Sort(
				delegate(SofaNavigatorWindowItem item1, SofaNavigatorWindowItem item2)
				{
					if (item1 == item2 || item1.Title == item2.Title)
						return (0);
					else
						return (item1.Title.CompareTo(item2.Title));
				}
			);

			// Ordered by perspective name joined directly to title, e.g. perspective "A" with
			// "Zoom" ("AZoom") sorts before "B" with "Add" ("BAdd").
			dockableContents.Sort(
				 delegate(SofaNavigatorWindowItem item1, SofaNavigatorWindowItem item2)
				 {
					 if (item1 == item2 || (item1.PerspectiveName + item1.Title) == (item2.PerspectiveName + item2.Title))
						 return (0);
					 else
						 return ((item1.PerspectiveName + item1.Title).CompareTo(item2.PerspectiveName + item2.Title));
				 }
			);

			// The other-perspective list backs Documents and the current-perspective list backs
			// DockableContents, so the first selection is the first item of the current
			// perspective and Documents starts with no current item.
			SetDocuments(new CollectionView(dockableContents));
			SetDockableContents(new CollectionView(documents));

			DockableContents.MoveCurrentToFirst();
			Documents.MoveCurrentTo(null);

			activatedList = "DockableContents";

			// CurrentChanged handlers are attached only once the window is loaded, so the
			// selection moves made in this constructor activate nothing.
			this.Loaded += new RoutedEventHandler(SofaNavigatorWindow_Loaded);
		}



		protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			// Tab is consumed and steps the selection; any other key press hides the window at
			// once.
			if (e.Key == Key.Tab)
			{
				e.Handled = true;
				MoveNextSelectedContent();
			}
			else
				this.Hide();

			base.OnKeyDown(e);
		}

		/// <summary>
		/// True only while MoveNextSelectedContent runs, telling the CurrentChanged handlers to
		/// ignore its selection moves.
		/// </summary>
		private bool _intMoveFlag = false;

		protected override void OnPreviewKeyUp(System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key != Key.Tab)
			{
				String guid = null;
				
				// The DockableContents item wins when both views have a current item. Because
				// MoveNextSelectedContent leaves the list it quits positioned after its last item,
				// usually only the active list has one.
				SofaNavigatorWindowItem selItem = Documents.CurrentItem as SofaNavigatorWindowItem;

				if(selItem!=null)	guid = selItem.GUID;

				selItem = DockableContents.CurrentItem as SofaNavigatorWindowItem;
				if (selItem != null) guid = selItem.GUID;

				if(guid!=null)
				{
					containerPresenter.ActivateComponent(guid, ShowPerspectiveMode.GoToExisting);
				}
				this.Hide();
			}
			else
			{
				// A Tab release is only marked handled, so stepping never activates or hides
				// anything.
				e.Handled = true;
			}
			base.OnPreviewKeyUp(e);
		}

		private void SofaNavigatorWindow_Loaded(object sender, RoutedEventArgs e)
		{
			Documents.CurrentChanged += new System.EventHandler(Documents_CurrentChanged);
			DockableContents.CurrentChanged += new System.EventHandler(DockableContents_CurrentChanged);
		}

		void DockableContents_CurrentChanged(object sender, EventArgs e)
		{
			// Returns early for a cleared selection and for moves made by Tab stepping; otherwise
			// hides the window and activates the chosen pane, ignoring any exception.
			if (DockableContents.CurrentItem == null) return;
			if (_intMoveFlag) return;
			var lastDockabledocument = (this.DockableContents.CurrentItem as SofaNavigatorWindowItem).ItemContent as AvalonDock.DockableContent;
			this.Hide();
			try
			{
				lastDockabledocument.Activate();
			}
			catch { }
		}

		void Documents_CurrentChanged(object sender, EventArgs e)
		{
			// Same rule as DockableContents_CurrentChanged, applied to the Documents view.
			if (Documents.CurrentItem == null) return;
			if (_intMoveFlag) return;
			var lastDockabledocument = (this.Documents.CurrentItem as SofaNavigatorWindowItem).ItemContent as AvalonDock.DockableContent;
			this.Hide();
			try
			{
				lastDockabledocument.Activate();
			}
			catch { }
		}

		/// <summary>
		/// Read-only dependency property; only code with the private key, through SetDocuments, can
		/// replace the view.
		/// </summary>
		private static readonly DependencyPropertyKey DocumentsPropertyKey = DependencyProperty.RegisterReadOnly("Documents", typeof(CollectionView), typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty DocumentsProperty = DocumentsPropertyKey.DependencyProperty;
		public CollectionView Documents
		{
			get
			{
				return (CollectionView)GetValue(DocumentsProperty);
			}
		}

		protected void SetDocuments(CollectionView value)
		{
			SetValue(DocumentsPropertyKey, value);
		}



		private static readonly DependencyPropertyKey DockableContentsPropertyKey = DependencyProperty.RegisterReadOnly("DockableContents", typeof(CollectionView), typeof(SofaNavigatorWindow), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
		public static readonly DependencyProperty DockableContentsProperty = DockableContentsPropertyKey.DependencyProperty;
		public CollectionView DockableContents
		{
			get
			{
				return (CollectionView)GetValue(DockableContentsProperty);
			}
		}


		protected void SetDockableContents(CollectionView value)
		{
			SetValue(DockableContentsPropertyKey, value);
		}


		/// <summary>
		/// When MoveCurrentToNext fails at the end of the active list, the other list moves to its
		/// first item and becomes active. E.g. with DockableContents holding A and B and B current,
		/// Tab moves it past B, so Documents moves to its first item and becomes the active list.
		/// </summary>
		public void MoveNextSelectedContent()
		{
			_intMoveFlag = true;

			if (activatedList == "Documents")
			{
				if (!Documents.MoveCurrentToNext())
				{
					DockableContents.MoveCurrentToFirst();
					activatedList = "DockableContents";
				}

				if (Documents.IsCurrentAfterLast)
				{
					DockableContents.MoveCurrentToFirst();
					activatedList = "DockableContents";
				}
			}
			else
			{
				if (!DockableContents.MoveCurrentToNext())
				{
					Documents.MoveCurrentToFirst();
					activatedList = "Documents";
				}

				if (DockableContents.IsCurrentAfterLast)
				{
					Documents.MoveCurrentToFirst();
					activatedList = "Documents";
				}
			}

			_intMoveFlag = false;
		}
	}
}
