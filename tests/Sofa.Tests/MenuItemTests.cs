/*
 * Checks that menu items saved by MenuItemManager read back from Sofa.xml, filtered by container
 * name or removed by application. Each test starts from a fresh file holding three items: two of
 * an Editor app targeting MainWindow and one of a Viewer app targeting Other.
 */
using System.Linq;
using Sofa.Component;
using Xunit;

namespace Sofa.Tests
{
    [Collection("Sofa folder")]
    public class MenuItemTests
    {
        public MenuItemTests()
        {
            SofaFolder.Reset();
            CmpModelBase editor = RegistryTests.App("Editor", "MainWindow");
            CmpModelBase viewer = RegistryTests.App("Viewer", "Other");
            CmpModelManager.Instance.AddComponent(editor);
            CmpModelManager.Instance.AddComponent(viewer);
            // Each array is id, parent id, sort order, label and command parameter; the reload
            // assertion below reads them back in that order, with the owning app's product name
            // added.
            MenuItemManager.Instance.CreateMenuItem(new[] { "file", "", "1", "File", "" }, editor);
            MenuItemManager.Instance.CreateMenuItem(new[] { "edit", "file", "2", "Edit", "open" }, editor);
            MenuItemManager.Instance.CreateMenuItem(new[] { "view", "", "3", "View", "" }, viewer);
            // Saved so that every test sees the items as read back from the file.
            MenuItemManager.Instance.SaveFile();
        }

        [Fact]
        public void SavedItemsComeBackOnReload()
        {
            MenuItem edit = MenuItemManager.Instance.LoadData().Single(m => m.Id == "edit");
            Assert.Equal(new[] { "file", "2", "Edit", "open", "Editor" }, new[] { edit.ParentId, edit.SortOrder, edit.Label, edit.CommandParameter, edit.ApplicationName });
        }

        [Fact]
        public void TheContainerNameKeepsTheItemsOfTheApplicationsTargetingIt()
        {
            Assert.Equal(new[] { "file", "edit" }, MenuItemManager.Instance.LoadData("Main").Select(m => m.Id));
            Assert.Equal(3, MenuItemManager.Instance.LoadData("").Count);
        }

        [Fact]
        public void DeletingAnApplicationsItemsKeepsTheOthers()
        {
            MenuItemManager.Instance.DeleteMenuItems("Editor");
            Assert.Equal(new[] { "view" }, MenuItemManager.Instance.LoadData().Select(m => m.Id));
        }
    }
}
