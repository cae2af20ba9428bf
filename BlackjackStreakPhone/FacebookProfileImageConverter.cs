/*
 * Turns a user id into a Facebook profile-picture URL for binding, and pulls the id back out of
 * such a URL.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace BlackjackStreakPhone
{
    public class FacebookProfileImageConverter : IValueConverter
    {
        #region IValueConverter Members


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            string result = value.ToString();


            return "http://graph.facebook.com/" + result + "/picture";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result = (string)value;
            if (result != "")
            {
                // Splits on '/' and returns the first segment that is not "http:", an empty piece,
                // the host or "picture", so a URL built by Convert for id abc yields abc.
                string[] segments = result.Split('/');

                foreach (string segment in segments)
                {
                    if (segment != "http:" && segment != "" && segment != "graph.facebook.com" && segment != "picture")
                        return segment;
                }
            }

            return "";
        }

        #endregion
    }
}
