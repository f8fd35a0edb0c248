/*
 * Checks that CmpModelManager keeps applications in Sofa.xml across reloads: the first load writes
 * an empty registry, and added, updated and deleted entries, a fractional interval under a
 * decimal-comma culture and a broken entry are all checked after a reload. Each test resets the
 * shared folder, and the tests share the Sofa folder collection with MenuItemTests so the
 * singleton managers are never used by two tests at once.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using IfExists = Sofa.Commons.IfExists;
using UpdateIntervalType = Sofa.Commons.UpdateIntervalType;
using Sofa.Component;
using Xunit;

namespace Sofa.Tests
{
    [Collection("Sofa folder")]
    public class RegistryTests
    {
        public RegistryTests()
        {
            SofaFolder.Reset();
        }

        /// <summary>
        /// Builds a fully filled application so that a reload can be compared field by field;
        /// MenuItemTests uses it too.
        /// </summary>
        internal static CmpModelBase App(string productName, string targetContainerName)
        {
            return new CmpModelBase()
            {
                ProductName = productName, TargetContainerName = targetContainerName, Version = "1.0",
                ControlDllName = productName + ".dll", ControlFullName = productName + ".View", Label = productName + " label",
                UpdateIntervalType = UpdateIntervalType.Week, UpdateIntervalValue = 2, UpdateLastTime = new DateTime(2026, 12, 1, 10, 30, 0),
                ImageURI = "", AvalonContentType = "DockableContent", AvalonPaneGroup = "Tools", IfExists_DefaultValue = IfExists.Ask
            };
        }

        [Fact]
        public void TheFirstLoadWritesTheEmptyRegistry()
        {
            Assert.Empty(CmpModelManager.Instance.LoadData());
            XElement container = XDocument.Load(SofaFolder.SofaXml).Root;
            // The registry root must hold exactly these three sections, in this order, even with
            // no applications.
            Assert.Equal(new[] { "ContainerValues", "ComponentList", "MenuItemList" }, container.Elements().Select(e => e.Name.LocalName));
        }

        [Fact]
        public void AddedUpdatedAndDeletedApplicationsAreSoAfterAReload()
        {
            CmpModelManager.Instance.AddComponent(App("Editor", "Main"));
            CmpModelManager.Instance.AddComponent(App("Viewer", "Main"));

            CmpModelBase editor = CmpModelManager.Instance.LoadData().Single(c => c.ProductName == "Editor");
            Assert.Equal("Editor label", editor.Label);
            Assert.Equal(UpdateIntervalType.Week, editor.UpdateIntervalType);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), editor.UpdateLastTime);
            Assert.Equal(IfExists.Ask, editor.IfExists_DefaultValue);

            // Changes the reloaded copy and hands it to UpdateApp; DeleteApp removes Viewer by
            // product name, so Single below expects only Editor to remain.
            editor.Label = "Renamed";
            editor.UpdateIntervalType = UpdateIntervalType.Month;
            CmpModelManager.Instance.UpdateApp(editor);
            CmpModelManager.Instance.DeleteApp("Viewer");

            CmpModelBase reloaded = CmpModelManager.Instance.LoadData().Single();
            Assert.Equal("Renamed", reloaded.Label);
            Assert.Equal(UpdateIntervalType.Month, reloaded.UpdateIntervalType);
        }

        [Fact]
        public void AFractionalIntervalReadsBackUnderADecimalCommaCulture()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // Under de-DE the current culture writes 1.5 as 1,5; the value must still read
                // back as 1.5, and the finally block restores the culture for the tests that
                // follow.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                CmpModelBase editor = App("Editor", "Main");
                editor.UpdateIntervalValue = 1.5;
                CmpModelManager.Instance.AddComponent(editor);

                Assert.Equal(1.5, CmpModelManager.Instance.LoadData().Single().UpdateIntervalValue);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AnEntryMissingAnElementFailsTheLoad()
        {
            CmpModelManager.Instance.AddComponent(App("Editor", "Main"));
            XDocument file = XDocument.Load(SofaFolder.SofaXml);
            // Strips every Label element so the stored entry lacks one; the load is expected to
            // throw rather than skip the entry.
            file.Descendants("Label").Remove();
            file.Save(SofaFolder.SofaXml);

            Assert.Throws<NullReferenceException>(() => CmpModelManager.Instance.LoadData());
        }
    }
}
