/*
 * Wraps a Color in a new SolidColorBrush, and converts a SolidColorBrush back to its Color. Input
 * of any other type gives null in either direction.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    [ValueConversion(typeof(Color), typeof(SolidColorBrush))]
    public class SolidColorBrushValueConverter : ValueConverterBase
    {
        protected override object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A new brush is built on every conversion. A null or non-Color value fails the
                // cast and gives null.
                return new SolidColorBrush((Color)value);
            }
            catch (Exception)
            {
                return null;
            }
        }

        protected override object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // Other brush types, such as gradients, are not solid color brushes and convert
                // back to null.
                var brush = value as SolidColorBrush;
                if (brush == null)
                {
                    return null;
                }
                else
                {
                    return brush.Color;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
