/*
 * Multi-value converter that picks an icon: it loads the relative image path in values[1], or a
 * fixed right-arrow image when the bool in values[0] is true.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace FileVerification.WPFBase.Converter
{
    public class AccordionDataConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var imgEndicon = values[1].ToString();
                if ((bool)values[0])
                {
                    imgEndicon = "Images/ArrowRight.png";
                }
                return new BitmapImage(new Uri(imgEndicon, UriKind.Relative));
            }
            catch (Exception)
            {
                // A short array, a non-bool flag or an unusable URI all land here and yield null,
                // which leaves the image empty.
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
