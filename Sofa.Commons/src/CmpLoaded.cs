/*
 * Holds one opened instance of a component: its product name, its label, the Avalon docked content
 * and user control that show it, its perspective name, an identifier, and handshake state. The
 * constructor keeps the given identifier or generates a new GUID string passed through
 * HelperFunc.cleanUpString. A new instance is marked free for handshakes and starts with an empty
 * handshake list.
 */
using AvalonDock;

namespace Sofa.Commons
{
    public class CmpLoaded
    {
        private string m_productName;
        private string m_label;
        private string m_guid;
        /// <summary>
        /// Avalon event handlers find this record by comparing their DockableContent to this
        /// reference.
        /// </summary>
        private DockableContent visualControl;
        private System.Windows.Controls.UserControl userControl;
        private string perspectiveName;
        private bool isFreeForHandShake;
        private System.Collections.Generic.List<string> handShakes;

        public string ProductName 
        { 
            get { return m_productName; } 
            set { m_productName = value;} 
        }

        public string Label 
        { 
            get { return m_label; } 
            set { m_label = value;} 
        }

        /// <summary>
        /// Identifier that events and activation use as their target, so it has to be unique among
        /// loaded instances.
        /// </summary>
        public string GUID 
        { 
            get { return m_guid; } 
            set { m_guid = value;} 
        }

        public DockableContent VisualControl 
        { 
            get { return visualControl; } 
            set { visualControl = value;} 
        }

        public System.Windows.Controls.UserControl UserControl 
        { 
            get{ return userControl; } 
            set{ userControl = value;} 
        }

        public string PerspectiveName 
        { 
            get    { return perspectiveName; } 
            set    { perspectiveName = value;} 
        }

        public bool IsFreeForHandShake 
        { 
            get{ return isFreeForHandShake; } 
            set{ isFreeForHandShake = value;} 
        }

        public System.Collections.Generic.List<string> HandShakes 
        { 
            get{ return handShakes; } 
            set{ handShakes = value;} 
        }
        public CmpLoaded(string productName, string label, DockableContent v, System.Windows.Controls.UserControl uc, string perspectiveName, string ucHashCode)
        {
            this.ProductName = productName;
            this.Label = label;
            this.VisualControl = v;
            this.UserControl = uc;
            this.PerspectiveName = perspectiveName;
            // A null or empty ucHashCode makes a fresh GUID the identifier.
            if (ucHashCode != null && ucHashCode != "")
                this.GUID = ucHashCode;
            else
                this.GUID = HelperFunc.cleanUpString(System.Guid.NewGuid().ToString());
            this.IsFreeForHandShake = true;
            this.HandShakes = new System.Collections.Generic.List<string>();
        }
    }
}
