/*
 * Mirrors BooleanVisibilityValueConverter: true hides the element, with Collapsed by default or
 * Hidden when the parameter is "Hidden" in any case, and false shows it.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InverseBooleanVisibilityValueConverter : ValueConverterBase
    {
        protected override object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var v = (bool)value;
                var p = parameter as string;

                // For example, value true with parameter "HIDDEN" gives Hidden, and with no
                // parameter gives Collapsed.
                if ((!string.IsNullOrEmpty(p)) && string.Compare(p, "Hidden", true) == 0)
                {
                    return v ? Visibility.Hidden : Visibility.Visible;
                }
                else
                {
                    return v ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            catch (System.Exception)
            {
                // A null or non-bool value hides the element, the opposite of the non-inverted
                // converter's fallback.
                return Visibility.Collapsed;
            }
        }

        protected override object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var visibility = (Visibility)value;

                // Both Hidden and Collapsed convert back to true.
                return visibility != Visibility.Visible;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
