/*
 * One-way binding converter from a text value to horizontal LayoutOptions.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace eServiceXamarinFrontEnd.Extensions
{
    public class TextAlignmentConvertor : IValueConverter
    {
        public TextAlignmentConvertor()
        {
        }

        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Matches on the string form: only "EndAndExpand" gives the end option, and every
                // other string falls to StartAndExpand.
                switch (value.ToString())
                {
                    case "EndAndExpand":
                        return LayoutOptions.EndAndExpand;
                    case "StartAndExpand":
                        return LayoutOptions.StartAndExpand;
                    default:
                        return LayoutOptions.StartAndExpand;


                }
            }
            else
            {
                // Null also yields StartAndExpand, so bindings always get a layout value.
                return LayoutOptions.StartAndExpand;
            }
        }

        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
            // Returns null, so changes are never pushed back to the source.
            return null;
        }
    }
}
