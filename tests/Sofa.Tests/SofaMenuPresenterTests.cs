/*
 * Checks SofaMenuPresenter through a view that records only the last item list passed to
 * ResetDataContext: child items sort by numeric sort order, and a registered menu appears only
 * after AddMenu, leaves on HideAllMenus and returns on ShowMenu.
 */
using System.Collections.Generic;
using System.Linq;
using Sofa.Commons;
using Xunit;

namespace Sofa.Tests
{
    public class SofaMenuPresenterTests
    {
        private class RecordingMenu : ISofaMenu
        {
            public List<MenuDataItem> Shown;
            public void ResetDataContext(List<MenuDataItem> items) { Shown = items; }
            public void RegisterMenu(string id, string[][] menus) { }
            public void HideMenu(string id) { }
            public void ShowMenu(string id) { }
            public void AddMenu(string id) { }
            public void AddMenuItems(string[][] menuItems) { }
        }

        private static string[] Item(string id, string parentId, string sortOrder)
        {
            // Uses the id as the label and an empty command parameter.
            return new[] { id, parentId, sortOrder, id, "" };
        }

        [Fact]
        public void ChildItemsAreOrderedBySortOrderReadAsANumber()
        {
            SofaMenuPresenter presenter = new SofaMenuPresenter(new RecordingMenu());
            presenter.AddMenuItems(new[] { Item("file", "", "1"), Item("ten", "file", "10"), Item("nine", "file", "9"), Item("two", "file", "2") });

            // As strings, 10 would sort before 2 and 9; read as numbers the order is 2, 9, 10.
            Assert.Equal(new[] { "two", "nine", "ten" }, presenter.GetChildItems("file").Select(i => i.Id));
        }

        [Fact]
        public void ARegisteredMenuShowsOnceAddedAndHidesWithAllMenus()
        {
            RecordingMenu view = new RecordingMenu();
            SofaMenuPresenter presenter = new SofaMenuPresenter(view);
            presenter.AddMenuItems(new[] { Item("file", "", "1") });
            presenter.RegisterMenu("Editor", new[] { Item("edit", "", "2") });
            Assert.Equal(new[] { "file" }, view.Shown.Select(i => i.Id));

            presenter.AddMenu("Editor");
            Assert.Equal(new[] { "file", "edit" }, view.Shown.Select(i => i.Id));

            // Called through the distributor singleton rather than the presenter, yet expected to
            // hide this presenter's Editor menu while the items added directly stay.
            SofaMenuDistributor.Instance.HideAllMenus();
            Assert.Equal(new[] { "file" }, view.Shown.Select(i => i.Id));

            presenter.ShowMenu("Editor");
            Assert.Equal(new[] { "file", "edit" }, view.Shown.Select(i => i.Id));
        }
    }
}
