using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace Sofa.Commons
{
    public static class Utils
    {
        /// <summary>
        /// Nearest ancestor of the given type, through the visual tree and, where it has none, the
        /// logical tree; null when there is none.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : class
        {
            DependencyObject parent = (child is Visual) ? VisualTreeHelper.GetParent(child) : null;
            if (parent == null) parent = LogicalTreeHelper.GetParent(child);
            if (parent == null) return null;
            return (parent as T) ?? TryFindParent<T>(parent);
        }

        /// <summary>
        /// Asks whether an application that cannot be launched is to be deleted; Yes removes it
        /// and its menu items from Sofa.xml.
        /// </summary>
        public static void AskForApplicationDeletion(string productName)
        {
            string msg = string.Format("The application {0} could not be launched.\nDo you want to delete it?", productName);
            if (MessageBox.Show(msg, "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Sofa.Component.CmpModelManager.Instance.LoadData();
                Sofa.Component.CmpModelManager.Instance.DeleteApp(productName);
                Sofa.Component.MenuItemManager.Instance.DeleteMenuItems(productName);
            }
        }

        /// <summary>
        /// Lets the dispatcher render the element now, while the caller keeps the UI thread.
        /// </summary>
        public static void Refresh(this UIElement uiElement)
        {
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, new Action(delegate { }));
        }
    }
}
