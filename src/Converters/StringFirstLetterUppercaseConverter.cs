/*
 * Capitalises only the first character of a bound value's string form, and passes values back
 * unchanged.
 */
using System;
using Xamarin.Forms;

namespace ZalvoNia.Converters
{
    public class StringFirstLetterUppercaseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null becomes an empty string and is returned as such; "hello" becomes "Hello", using
            // the current culture rather than the culture argument.
            var inValue = System.Convert.ToString(value);
            if (string.IsNullOrEmpty(inValue))
                return inValue;
            else
                return char.ToUpper(inValue[0]) + inValue.Substring(1);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
