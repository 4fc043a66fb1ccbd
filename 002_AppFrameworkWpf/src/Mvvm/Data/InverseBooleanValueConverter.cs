/*
 * Negates a bool in both directions. A null or non-bool input gives false instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InverseBooleanValueConverter : ValueConverterBase
    {
        protected override object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return !(bool)value;
            }
            catch (Exception)
            {
                // A failed cast gives false, so a null source reads as false rather than true.
                return false;
            }
        }

        protected override object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                return !(bool)value;
            }
            catch (Exception)
            {
                // The same false fallback applies when writing back to the source.
                return false;
            }
        }
    }
}
