using System.Windows;
using Sofa.Commons;

namespace Sofa.Container
{
    /// <summary>
    /// Shows a message until the user presses OK.
    /// </summary>
    public partial class OKModalWindow : Window, IOKModalWindow
    {
        public OKModalWindow(string text)
        {
            InitializeComponent();
            message.Text = text;
        }

        public void DoModal()
        {
            ShowDialog();
        }
    }
}
