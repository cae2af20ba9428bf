/*
 * Converts a bool to Visible or Collapsed, and back, for XAML bindings.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BlackjackStreakPhone
{
    public class VisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, and anything else fails this cast.
            bool isOnline = (bool)value;

            return (isOnline) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visible maps back to true; Collapsed gives false.
            Visibility currentVisibility = (Visibility)value;

            if (currentVisibility == Visibility.Visible)
                return true;
            else
                return false;
        }

        #endregion
    }
}
