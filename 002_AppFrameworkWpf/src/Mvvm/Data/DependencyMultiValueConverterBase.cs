/*
 * Base for multi-value converters that derive from DependencyObject, so subclasses can declare
 * dependency properties and set them in XAML. Convert and ConvertBack forward to OnConvert and
 * OnConvertBack, which throw NotImplementedException unless a subclass overrides them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    public abstract class DependencyMultiValueConverterBase : DependencyObject, IMultiValueConverter
    {
        public DependencyMultiValueConverterBase()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.OnConvert(values, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.OnConvertBack(value, targetTypes, parameter, culture);
        }

        /// <summary>
        /// Override this to combine the bound values; the default throws, so a subclass that omits
        /// it fails on first conversion.
        /// </summary>
        protected virtual object OnConvert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A one-way-only subclass can leave this default, as long as no binding converts back.
        /// </summary>
        protected virtual object[] OnConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lets subclasses skip work in the designer, where the design-mode property's default is
        /// overridden to true.
        /// </summary>
        protected bool IsInDesignMode()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }
    }
}
