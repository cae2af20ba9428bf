/*
 * Formats values for display: ints get group separators, dates become short dates, and anything
 * else goes through ToString.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BlackjackStreakPhone
{
    public class StringFormattingConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int result = (int)value;

                // The "#,#" pattern prints nothing for zero, hence the literal "0". 1234567
                // becomes 1,234,567 under the current culture, not the culture argument.
                if (result == 0)
                    return "0";
                else
                    return result.ToString("#,#");
            }
            else if (value is DateTime)
            {
                return ((DateTime)value).ToString("d");
            }
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        #endregion
    }
}
