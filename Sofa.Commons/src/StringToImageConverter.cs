using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Sofa.Commons
{
    /// <summary>
    /// Gives the image of a CmpModel's ImageURI, or null when it has none or it cannot be read.
    /// </summary>
    public class StringToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CmpModel cmpModel = value as CmpModel;
            if (cmpModel == null || string.IsNullOrEmpty(cmpModel.ImageURI))
                return null;
            try
            {
                return new BitmapImage(new Uri(cmpModel.ImageURI, UriKind.RelativeOrAbsolute));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
