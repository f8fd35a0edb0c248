using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Sofa.Commons;

namespace Sofa.Container
{
    /// <summary>
    /// The menu of an IBaseContainer: shows the items its SofaMenuAPI keeps, and a click on an
    /// application's item opens that application in the container's SofaContainer.
    /// </summary>
    public partial class SofaMenu : UserControl, ISofaMenu
    {
        private SofaMenuAPI sofaMenuAPI;

        public SofaMenu()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the API is given a menu whose XAML parts
            // already exist.
            sofaMenuAPI = new SofaMenuAPI(this);
        }

        public void ResetDataContext(List<MenuDataItem> items)
        {
            // The API is notified before DataContext is replaced. The menu bindings then refresh
            // from the new items.
            sofaMenuAPI.OnMenuDataItemLoaded(this);
            DataContext = items;
        }

        public void RegisterMenu(string id, string[][] menus)
        {
            sofaMenuAPI.RegisterMenu(id, menus);
        }

        public void HideMenu(string id)
        {
            sofaMenuAPI.HideMenu(id);
        }

        public void ShowMenu(string id)
        {
            sofaMenuAPI.ShowMenu(id);
        }

        public void AddMenu(string id)
        {
            sofaMenuAPI.AddMenu(id);
        }

        public void AddMenuItems(string[][] menuItems)
        {
            sofaMenuAPI.AddMenuItems(menuItems);
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // OriginalSource can be an element inside the MenuItem's template. Its DataContext is
            // inherited from the item, so the MenuDataItem is still found. A source that is not a
            // FrameworkElement makes the cast throw.
            MenuDataItem item = ((FrameworkElement)e.OriginalSource).DataContext as MenuDataItem;
            // Items with an empty ApplicationName, such as parent menus, open nothing.
            if (item != null && item.ApplicationName != "")
                Utils.TryFindParent<IBaseContainer>(this).SofaContainer.OpenComponent(item.ApplicationName);
        }
    }
}
