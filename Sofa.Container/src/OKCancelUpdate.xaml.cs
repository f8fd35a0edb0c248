using System.Windows;
using Sofa.Commons;

namespace Sofa.Container
{
    /// <summary>
    /// Asks whether the application is to be updated now.
    /// </summary>
    public partial class OKCancelUpdate : Window, IOKCancelUpdate
    {
        public OKCancelUpdate()
        {
            InitializeComponent();
        }

        /// <returns>1 for OK, 0 for Cancel</returns>
        public int DoModal()
        {
            return (ShowDialog() == true) ? 1 : 0;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
