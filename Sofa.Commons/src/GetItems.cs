/*
 * A one-way binding converter that turns a non-empty string into the child menu items returned by
 * the static sofaMenuPresenter; null or empty input gives null, and ConvertBack throws.
 */
using System;
using System.Windows.Data;

namespace Sofa.Commons
{
	public class GetItems : IValueConverter
	{
		#region Члены IValueConverter

		/// <summary>
		/// Must be assigned before a binding using this converter sees a non-empty value.
		/// </summary>
		public static SofaMenuPresenter sofaMenuPresenter;

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null && (string)value!="")
			{
				return sofaMenuPresenter.GetChildItems((string)value);
			}
			else
			{
				return null;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion


	}
}
