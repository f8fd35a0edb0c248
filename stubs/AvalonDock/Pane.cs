// Stand-in for the AvalonDock 1.3 docking library (not served by NuGet): the panes and panels of
// a layout, written from the calls that Sofa makes.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AvalonDock
{
    /// <summary>
    /// Holds ManagedContents as tabs and shows the selected one.
    /// </summary>
    public class Pane : TabControl
    {
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl+Tab is left to the host of the layout, as in a docking layout.
            if (e.Key == Key.Tab && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) return;
            base.OnKeyDown(e);
        }
    }

    public class DocumentPane : Pane
    {
    }

    public class DockablePane : Pane
    {
    }

    /// <summary>
    /// Lays its children out side by side along its Orientation, each getting an equal share.
    /// </summary>
    public class ResizingPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty = StackPanel.OrientationProperty.AddOwner(typeof(ResizingPanel), new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size slot = Slot(availableSize);
            Size desired = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(slot);
                desired = (Orientation == Orientation.Horizontal)
                    ? new Size(desired.Width + child.DesiredSize.Width, Math.Max(desired.Height, child.DesiredSize.Height))
                    : new Size(Math.Max(desired.Width, child.DesiredSize.Width), desired.Height + child.DesiredSize.Height);
            }
            return desired;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            Size slot = Slot(finalSize);
            double offset = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (Orientation == Orientation.Horizontal)
                {
                    child.Arrange(new Rect(offset, 0, slot.Width, slot.Height));
                    offset += slot.Width;
                }
                else
                {
                    child.Arrange(new Rect(0, offset, slot.Width, slot.Height));
                    offset += slot.Height;
                }
            }
            return finalSize;
        }

        private Size Slot(Size size)
        {
            int count = Math.Max(1, InternalChildren.Count);
            return (Orientation == Orientation.Horizontal) ? new Size(size.Width / count, size.Height) : new Size(size.Width, size.Height / count);
        }
    }
}
