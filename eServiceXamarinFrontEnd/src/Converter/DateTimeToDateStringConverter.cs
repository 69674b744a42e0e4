using System;
using System.Globalization;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Converter
{
    /// <summary>
    /// Shows a date, or text that parses as one, as its short date in the culture given.
    /// </summary>
    public class DateTimeToDateStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime date)
                return date.ToString("d", culture);
            return DateTime.TryParse(value as string, out date) ? date.ToString("d", culture) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
