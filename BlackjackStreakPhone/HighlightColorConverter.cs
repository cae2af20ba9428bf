/*
 * Maps a bool HighlightEntry value to one of two application resources: Transparent when false and
 * GameSessionHighlightColor when true.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BlackjackStreakPhone
{
    public class HighlightColorConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool highlightEntry = (bool)value;

            if (!highlightEntry)
                return Application.Current.Resources["Transparent"];
            else
                return Application.Current.Resources["GameSessionHighlightColor"];
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns true only when the value is the GameSessionHighlightColor resource object
            // itself, compared by reference.
            DataTemplate currentColor = (DataTemplate)value;
            return (DataTemplate)Application.Current.Resources["GameSessionHighlightColor"] == currentColor;
        }

        #endregion
    }
}
