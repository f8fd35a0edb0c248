/*
 * Hosts the view that checks a component before it runs. It creates its own
 * CheckComponentPresenter, passing itself in, and forwards each check to it. It also supplies
 * OK/Cancel/Update and OK modal controls, a data-context hook for the log element, and the
 * storyboard that hides it. StringDataClass is a bindable string holder.
 */
using System.Windows;
using System.Windows.Controls;
using Sofa.Commons;

namespace Sofa.Container
{
    /// <summary>
    /// Each assignment to StringData raises PropertyChanged, even when the value is unchanged, so
    /// bound targets refresh on every set.
    /// </summary>
    internal class StringDataClass : System.ComponentModel.INotifyPropertyChanged
    {
        string stringData;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        public string StringData
        {
            get { return stringData; }
            set
            {
                stringData = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("StringData"));
                }
            }
        }
    }
    
    public partial class CheckApplicationView : UserControl, ICheckApplicationView
    {
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private CheckComponentPresenter componentChecker;
        
        public CheckApplicationView()
        {
            // InitializeComponent runs first so logString and the HideRunAppAndLog resource exist
            // before the presenter receives this view.
            InitializeComponent();
            componentChecker = new CheckComponentPresenter(this);
        }

        /// <param name="cmp">CmpModel to check before execution</param>
        public bool CheckComponent(CmpModel cmp)
        {
            return componentChecker.CheckApplication(cmp);
        }
        /// <summary>
        /// Create a new OkCancelUpdate component
        /// </summary>
        /// <returns>UserControl of type OkCancelUpdate</returns>
        public IOKCancelUpdate NewOKCancelUpdate()
        {
            return new OKCancelUpdate();
        }
        /// <summary>
        /// Create a new OKModalWindow component
        /// </summary>
        /// <param name="text">Text of the message</param>
        /// <returns>UserControl of type OKModalWindow</returns>
        public IOKModalWindow NewOKModalWindow(string text)
        {
            return new OKModalWindow(text);
        }

        public void SetDataContext(object o)
        {
            // Only the logString element gets the new data context; the rest of the view keeps its
            // inherited one.
            logString.DataContext = o;
        }
        
        public void RefreshView()
        {
            this.Refresh();
        }

        /// <summary>
        /// The storyboard that hides this view.
        /// </summary>
        public System.Windows.Media.Animation.Storyboard HideRunAppAndLog
        {
            // The storyboard is looked up by key in this control's resources on every read, and
            // the cast expects a Storyboard there.
            get { return (System.Windows.Media.Animation.Storyboard)Resources["HideRunAppAndLog"]; }
        }
    }
}
