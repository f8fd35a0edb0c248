using System;
using System.IO;
using Sofa.Commons;
using Xunit;

namespace Sofa.Tests
{
    /// <summary>
    /// The Sofa folder of every test: a temporary directory, set before the managers first read it.
    /// The managers are singletons, so the tests that use them run in one collection.
    /// </summary>
    [CollectionDefinition("Sofa folder")]
    public class SofaFolder
    {
        public static readonly string SofaXml;

        static SofaFolder()
        {
            ContainerParameter.DebugDirectoryLocation = Path.Combine(Path.GetTempPath(), "SofaTests_" + Guid.NewGuid().ToString("N"));
            SofaXml = Path.Combine(ContainerParameter.DebugDirectoryLocation, "Sofa", "Sofa.xml");
        }

        /// <summary>
        /// Starts from an empty Sofa.xml, loaded into both managers.
        /// </summary>
        public static void Reset()
        {
            Sofa.Component.CmpModelManager.checkDirectory();
            File.Delete(SofaXml);
            Sofa.Component.CmpModelManager.Instance.LoadData();
            Sofa.Component.MenuItemManager.Instance.LoadData();
        }
    }
}
