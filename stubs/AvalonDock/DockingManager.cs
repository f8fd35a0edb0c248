// Stand-in for the AvalonDock 1.3 docking library (not served by NuGet): the DockingManager and
// its layout XML, written from the calls that Sofa makes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace AvalonDock
{
    /// <summary>
    /// Holds the layout, a tree of ResizingPanels and Panes, as its Content, and saves or restores
    /// that tree as layout XML.
    /// </summary>
    public class DockingManager : ContentControl
    {
        private bool isControlLoaded = false;

        public DockingManager()
        {
            // Registered before any other handler, so the flag is set when theirs run.
            Loaded += delegate { isControlLoaded = true; };
        }

        public bool IsControlLoaded
        {
            get { return isControlLoaded; }
        }

        /// <summary>
        /// Asked for each DockableContent that RestoreLayout reads; the content it places is docked.
        /// </summary>
        public EventHandler<DeserializationCallbackEventArgs> DeserializationCallback { get; set; }

        /// <summary>
        /// This stand-in never floats a content, so it has no floating windows.
        /// </summary>
        public FloatingWindow[] FloatingWindows
        {
            get { return new FloatingWindow[0]; }
        }

        /// <summary>
        /// Every DockableContent now in the layout.
        /// </summary>
        public ManagedContentCollection<DockableContent> DockableContents
        {
            get
            {
                List<DockableContent> contents = new List<DockableContent>();
                foreach (Pane pane in Panes(Content as UIElement))
                    contents.AddRange(pane.Items.OfType<DockableContent>());
                return new ManagedContentCollection<DockableContent>(contents);
            }
        }

        private static IEnumerable<Pane> Panes(UIElement element)
        {
            if (element is Pane)
                yield return (Pane)element;
            else if (element is ResizingPanel)
                foreach (UIElement child in ((ResizingPanel)element).Children)
                    foreach (Pane pane in Panes(child))
                        yield return pane;
        }

        /// <summary>
        /// Replaces the layout with the one read from the stream.
        /// </summary>
        public void RestoreLayout(Stream stream)
        {
            XElement layout = XDocument.Load(stream).Root.Elements().FirstOrDefault(e => e.Name != "Hidden" && e.Name != "Windows");
            Content = (layout != null) ? ReadElement(layout) : null;
        }

        private UIElement ReadElement(XElement element)
        {
            if (element.Name == "ResizingPanel")
            {
                ResizingPanel panel = new ResizingPanel();
                panel.Orientation = (Orientation)Enum.Parse(typeof(Orientation), (string)element.Attribute("Orientation") ?? "Horizontal");
                foreach (XElement child in element.Elements())
                    panel.Children.Add(ReadElement(child));
                return panel;
            }
            Pane pane;
            if (element.Name == "DocumentPane")
                pane = new DocumentPane();
            else if (element.Name == "DockablePane")
                pane = new DockablePane();
            else
                throw new InvalidDataException(string.Format("Unknown layout element '{0}'.", element.Name));

            foreach (XElement contentElement in element.Elements("DockableContent"))
            {
                DeserializationCallbackEventArgs args = new DeserializationCallbackEventArgs((string)contentElement.Attribute("Name") ?? "");
                if (DeserializationCallback != null) DeserializationCallback(this, args);
                if (args.Content != null) pane.Items.Add(args.Content);
            }
            return pane;
        }

        /// <summary>
        /// Writes the layout in the form that RestoreLayout reads.
        /// </summary>
        public void SaveLayout(string fileName)
        {
            new XElement("DockingManager", new XAttribute("version", "1.3.0"),
                (Content is UIElement) ? WriteElement((UIElement)Content) : null,
                new XElement("Hidden"),
                new XElement("Windows")).Save(fileName);
        }

        private static XElement WriteElement(UIElement element)
        {
            ResizingPanel panel = element as ResizingPanel;
            if (panel != null)
                return new XElement("ResizingPanel", new XAttribute("Orientation", panel.Orientation),
                    panel.Children.Cast<UIElement>().Select(WriteElement));

            Pane pane = (Pane)element;
            return new XElement((pane is DockablePane) ? "DockablePane" : "DocumentPane",
                pane.Items.OfType<ManagedContent>().Select(c => new XElement("DockableContent", new XAttribute("Name", c.Name ?? ""))));
        }
    }

    /// <summary>
    /// One DockableContent read by RestoreLayout: its stored Name, and the Content the callback
    /// places for it (none when left null).
    /// </summary>
    public class DeserializationCallbackEventArgs : EventArgs
    {
        private readonly string name;

        internal DeserializationCallbackEventArgs(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public ManagedContent Content { get; set; }
    }

    public class AvalonDockWindow : Window
    {
    }

    public class FloatingWindow : AvalonDockWindow
    {
    }
}
