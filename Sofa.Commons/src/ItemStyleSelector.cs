/*
 * Returns the "separatorStyle" resource, found from the container upward, for separator menu items
 * and defers to the base selector for every other item.
 */
using System.Windows.Controls;
using System.Windows;

namespace Sofa.Commons
{
	public class ItemStyleSelector : StyleSelector
	{
		public override Style SelectStyle(object item, DependencyObject container)
		{
			if (((MenuDataItem)item).IsSeparator)
			{
				return (Style)(container as FrameworkElement).FindResource("separatorStyle");
			}
			else
			{
				return base.SelectStyle(item, container);
			}
		}
	}
}
