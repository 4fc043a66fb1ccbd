/*
 * Converts an enum value to true when it equals the member named by the string parameter, which
 * suits binding radio buttons to one enum property. ConvertBack turns true into that member;
 * false, a missing parameter or any failure gives DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    [ValueConversion(typeof(Enum), typeof(bool))]
    public class EnumBooleanValueConverter : ValueConverterBase
    {
        protected override object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var p = parameter as string;
                if (string.IsNullOrEmpty(p))
                {
                    return DependencyProperty.UnsetValue;
                }

                // The name check is case-sensitive: with value Mode.Auto, "Auto" gives true,
                // "Manual" gives false, and "auto" gives UnsetValue. A null value throws here and
                // ends in the catch.
                if (!Enum.IsDefined(value.GetType(), p))
                {
                    return DependencyProperty.UnsetValue;
                }
            
                var obj = Enum.Parse(value.GetType(), p);

                return value.Equals(obj);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        protected override object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var p = parameter as string;
                if (string.IsNullOrEmpty(p))
                {
                    return DependencyProperty.UnsetValue;
                }

                // An unchecked control yields no enum member, so only the control that becomes
                // checked sets the source.
                if (!(bool)value)
                {
                    return DependencyProperty.UnsetValue;
                }

                // targetType must itself be an enum type for Parse to succeed; otherwise the catch
                // returns UnsetValue.
                return Enum.Parse(targetType, p);
            }
            catch (Exception)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }
}
