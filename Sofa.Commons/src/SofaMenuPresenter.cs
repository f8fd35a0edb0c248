using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace Sofa.Commons
{
    /// <summary>
    /// Keeps the items of one SofaMenu: those added to it, and the registered menus, by id, that
    /// can be attached, shown and hidden.
    /// </summary>
    public class SofaMenuPresenter
    {
        private ISofaMenu sofaMenu;
        private List<MenuDataItem> menuDataItems = new List<MenuDataItem>();
        private Dictionary<string, List<MenuDataItem>> registeredMenus = new Dictionary<string, List<MenuDataItem>>();

        public SofaMenuPresenter(ISofaMenu sofaMenu)
        {
            this.sofaMenu = sofaMenu;
        }

        /// <summary>
        /// Items are loaded into this menu's view: the items under each are read from this presenter.
        /// </summary>
        public void OnMenuDataItemLoaded(DependencyObject o)
        {
            GetItems.sofaMenuPresenter = this;
        }

        public void RegisterMenu(string id, string[][] menus)
        {
            registeredMenus[id] = ToMenuDataItems(menus);
            SofaMenuDistributor.Register(id, this);
        }

        public void AddMenuItems(string[][] menuItems)
        {
            menuDataItems.AddRange(ToMenuDataItems(menuItems));
            ResetDataContext();
        }

        public void HideMenu(string id)
        {
            SetVisible(id, false);
        }

        public void ShowMenu(string id)
        {
            SetVisible(id, true);
        }

        /// <summary>
        /// Puts the registered menu into this menu, shown.
        /// </summary>
        public void AddMenu(string id)
        {
            foreach (MenuDataItem item in registeredMenus[id])
                if (!menuDataItems.Contains(item)) menuDataItems.Add(item);
            ShowMenu(id);
        }

        /// <summary>
        /// The shown items under the given Id, ordered by SortOrder read as a number.
        /// </summary>
        public List<MenuDataItem> GetChildItems(string value)
        {
            return menuDataItems.Where(i => i.IsVisible && i.ParentId == value).OrderBy(i => double.Parse(i.SortOrder, CultureInfo.InvariantCulture)).ToList();
        }

        private void SetVisible(string id, bool visible)
        {
            foreach (MenuDataItem item in registeredMenus[id])
                item.IsVisible = visible;
            ResetDataContext();
        }

        private void ResetDataContext()
        {
            sofaMenu.ResetDataContext(GetChildItems(""));
        }

        private static List<MenuDataItem> ToMenuDataItems(string[][] menuItems)
        {
            return menuItems.Select(m => new MenuDataItem(m)).ToList();
        }
    }
}
