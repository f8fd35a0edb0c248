using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Sofa.Commons;
using Sofa.Container;

namespace Sofa.Example
{
    /// <summary>
    /// A small component, exported through MEF with the metadata that Sofa reads.
    /// </summary>
    [Export(typeof(UserControl))]
    [ExportMetadata("Label", "Hello")]
    [ExportMetadata("ProductName", "Hello")]
    [ExportMetadata("AvalonContentType", "DocumentContent")]
    [ExportMetadata("AvalonPaneGroup", "")]
    [ExportMetadata("IfExists_DefaultValue", "UseIt")]
    [ExportMetadata("ImageURI", "")]
    public class HelloComponent : UserControl
    {
        public HelloComponent()
        {
            Content = new TextBlock() { Text = "Hello from a Sofa component" };
        }
    }

    /// <summary>
    /// The host: a window with a SofaMenu above its SofaContainer.
    /// </summary>
    public class MainWindow : Window, IBaseContainer
    {
        public SofaContainer SofaContainer { get; set; }
        public SofaMenu SofaMenu { get; set; }

        public MainWindow()
        {
            Title = "Sofa example";
            SofaContainer = new SofaContainer();
            SofaMenu = new SofaMenu();
            DockPanel panel = new DockPanel();
            DockPanel.SetDock(SofaMenu, Dock.Top);
            panel.Children.Add(SofaMenu);
            panel.Children.Add(SofaContainer);
            Content = panel;

            CompositionContainer mef = new CompositionContainer(new AssemblyCatalog(typeof(MainWindow).Assembly));
            foreach (Lazy<UserControl, ISofaComponent_Metadata> view in mef.GetExports<UserControl, ISofaComponent_Metadata>())
                SofaContainer.RegisterComponent(view);

            // Until the container is loaded, a saved layout and the opening wait for it.
            SofaContainer.LoadPerspective("Default");
            SofaMenu.AddMenuItems(SofaContainer.RetrieveSofaMenuItems());
            // One item of the example's own, on the menu bar: Id, ParentId, SortOrder, Label,
            // CommandParameter, then the application that a click opens.
            SofaMenu.AddMenuItems(new[] { new[] { "Hello", "", "0", "Hello", "", "Hello" } });
            SofaContainer.OpenComponent("Hello");
        }

        [STAThread]
        public static void Main()
        {
            new Application().Run(new MainWindow());
        }
    }
}
