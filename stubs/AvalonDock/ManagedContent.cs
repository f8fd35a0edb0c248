// Stand-in for the AvalonDock 1.3 docking library (not served by NuGet): the contents a layout
// docks, written from the calls that Sofa makes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AvalonDock
{
    /// <summary>
    /// A content of the layout, shown as a tab of the Pane that holds it.
    /// </summary>
    public class ManagedContent : TabItem
    {
        private string title;
        private ImageSource icon;
        private bool isCloseable = true;

        public event EventHandler<CancelEventArgs> Closing;
        public event EventHandler Closed;

        public string Title
        {
            get { return title; }
            set { title = value; UpdateHeader(); }
        }

        public ImageSource Icon
        {
            get { return icon; }
            set { icon = value; UpdateHeader(); }
        }

        /// <summary>
        /// This stand-in has no drag and drop, so no content moves, locked or not.
        /// </summary>
        public bool IsLocked { get; set; }

        public bool IsCloseable
        {
            get { return isCloseable; }
            set { isCloseable = value; }
        }

        public Pane ContainerPane
        {
            get { return ItemsControl.ItemsControlFromItemContainer(this) as Pane; }
        }

        /// <summary>
        /// Selects this content in its pane and focuses it.
        /// </summary>
        public void Activate()
        {
            Pane pane = ContainerPane;
            if (pane != null) pane.SelectedItem = this;
            Focus();
        }

        /// <summary>
        /// Raises Closing; unless a handler cancels, leaves the layout and raises Closed.
        /// </summary>
        public virtual bool Close()
        {
            if (!IsCloseable) return false;
            CancelEventArgs e = new CancelEventArgs();
            if (Closing != null) Closing(this, e);
            if (e.Cancel) return false;

            Pane pane = ContainerPane;
            if (pane != null) pane.Items.Remove(this);
            if (Closed != null) Closed(this, EventArgs.Empty);
            return true;
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // The pane shows the selected content outside this tab, so focus within the content is
            // passed on to this content, which receives it in a docking layout.
            if (oldContent is UIElement) ((UIElement)oldContent).GotFocus -= ContentGotFocus;
            if (newContent is UIElement) ((UIElement)newContent).GotFocus += ContentGotFocus;
        }

        private void ContentGotFocus(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(GotFocusEvent, this));
        }

        private void UpdateHeader()
        {
            StackPanel header = new StackPanel();
            header.Orientation = Orientation.Horizontal;
            if (icon != null) header.Children.Add(new Image() { Source = icon, Width = 16, Height = 16 });
            header.Children.Add(new TextBlock() { Text = title });
            Button close = new Button() { Content = "x", Margin = new Thickness(4, 0, 0, 0) };
            close.Click += delegate { Close(); };
            header.Children.Add(close);
            Header = header;
        }
    }

    public class DockableContent : ManagedContent
    {
        private bool hideOnClose = true;

        /// <summary>
        /// When true, closing only hides the content; when false it closes as a ManagedContent.
        /// </summary>
        public bool HideOnClose
        {
            get { return hideOnClose; }
            set { hideOnClose = value; }
        }

        public override bool Close()
        {
            if (!HideOnClose) return base.Close();
            Visibility = Visibility.Collapsed;
            return true;
        }
    }

    /// <summary>
    /// The contents of a layout at the time it was asked for.
    /// </summary>
    public class ManagedContentCollection<T> : ReadOnlyCollection<T> where T : ManagedContent
    {
        internal ManagedContentCollection(IList<T> contents) : base(contents)
        {
        }

        /// <summary>
        /// Takes the content out of the layout.
        /// </summary>
        public bool Remove(T content)
        {
            Pane pane = content.ContainerPane;
            if (pane == null) return false;
            pane.Items.Remove(content);
            return true;
        }
    }
}
