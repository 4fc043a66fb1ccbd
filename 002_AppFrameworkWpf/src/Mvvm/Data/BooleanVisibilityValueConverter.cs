/*
 * Maps a bool to Visible, or to Collapsed when false; the converter parameter "Hidden", matched
 * case-insensitively, selects Hidden instead.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class BooleanVisibilityValueConverter : ValueConverterBase
    {
        protected override object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var v = (bool)value;
                var p = parameter as string;

                // For example, parameter "hidden" with value false gives Hidden; no parameter or
                // any other string with false gives Collapsed.
                if ((!string.IsNullOrEmpty(p)) && string.Compare(p, "Hidden", true) == 0)
                {
                    return v ? Visibility.Visible : Visibility.Hidden;
                }
                else
                {
                    return v ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            catch (System.Exception)
            {
                // A null or non-bool value fails the cast and shows the element rather than hiding
                // it.
                return Visibility.Visible;
            }
        }

        protected override object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var visibility = (Visibility)value;

                // Hidden and Collapsed both convert back to false.
                return visibility == Visibility.Visible;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
