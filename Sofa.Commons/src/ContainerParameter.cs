using System;

namespace Sofa.Commons
{
    /// <summary>
    /// Settings that the host gives before it creates its SofaContainer.
    /// </summary>
    public static class ContainerParameter
    {
        private static string containerName = "";
        private static string debugDirectoryLocation = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Name of this container; menu items are those of the applications whose
        /// TargetContainerName holds it, all of them when it is empty.
        /// </summary>
        public static string ContainerName
        {
            get { return containerName; }
            set { containerName = value; }
        }

        /// <summary>
        /// Folder that holds the Sofa folder when the host is not ClickOnce-deployed.
        /// </summary>
        public static string DebugDirectoryLocation
        {
            get { return debugDirectoryLocation; }
            set { debugDirectoryLocation = value; }
        }
    }
}
