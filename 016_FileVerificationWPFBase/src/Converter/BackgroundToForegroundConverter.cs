/*
 * Picks a readable text brush for a background brush: black or white, chosen by the background's
 * luma, with white for any value that is not a SolidColorBrush.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace FileVerification.WPFBase.Converter
{
    public class BackgroundToForegroundConverter : IValueConverter
    {
        private Color GetContrastingForegroundColor(Color foreground)
        {
            int grayscaleValue = System.Convert.ToInt32(foreground.R * 0.299 + foreground.G * 0.587 + foreground.B * 0.114);
            // White is returned when luma is at most 150: red (255,0,0) gives 76 and white text,
            // while yellow (255,255,0) gives 226 and black text.
            if (255 - grayscaleValue >= 105)
                return Colors.White;
            else
                return Colors.Black;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SolidColorBrush)
            {
                var newBrush = new SolidColorBrush(GetContrastingForegroundColor(((SolidColorBrush)value).Color));
                // Once frozen, the brush is read-only and can be used from any thread.
                newBrush.Freeze();
                return newBrush;
            }

            return Brushes.White;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.DependencyProperty.UnsetValue;
        }
    }
}
