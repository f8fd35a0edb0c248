using System;
using System.Collections.Generic;
using System.IO;
using AvalonDock;

namespace Sofa.Commons
{
    /// <summary>
    /// The file side of perspectives: each is a layout file in the Perspectives folder beside
    /// Sofa.xml.
    /// </summary>
    public class PerspectiveManager
    {
        private static PerspectiveManager m_Instance = null;
        private static readonly object s_InstanceLocker = new object();

        /// <summary>
        /// The manager whose layout is saved; set by the most recently created DockingManagerWrapper.
        /// </summary>
        public static DockingManager DockingManagerInstance;

        private PerspectiveManager() { }

        public static PerspectiveManager Instance
        {
            get
            {
                lock (s_InstanceLocker)
                {
                    if (m_Instance == null)
                    {
                        m_Instance = new PerspectiveManager();
                    }
                    return m_Instance;
                }
            }
        }

        public string GetFullPathAndFileName(string perspectiveName)
        {
            return Path.Combine(Sofa.Component.CmpModelManager.s_AppPath, "Perspectives", perspectiveName + ".xml");
        }

        /// <summary>
        /// Names of the saved perspectives.
        /// </summary>
        public List<string> GetPerspectiveNames()
        {
            List<string> names = new List<string>();
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(GetFullPathAndFileName("")), "*.xml"))
                names.Add(Path.GetFileNameWithoutExtension(file));
            return names;
        }

        public void SavePerspective(string perspectiveName)
        {
            DockingManagerInstance.SaveLayout(GetFullPathAndFileName(perspectiveName));
        }

        public void DeletePerspective(string perspectiveName)
        {
            File.Delete(GetFullPathAndFileName(perspectiveName));
        }

        public void RenamePerspective(string perspectiveName, string newName)
        {
            if (File.Exists(GetFullPathAndFileName(perspectiveName)))
                File.Move(GetFullPathAndFileName(perspectiveName), GetFullPathAndFileName(newName));
        }
    }
}
