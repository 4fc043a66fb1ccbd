/*
 * Plain base for multi-value converters, used when no dependency properties or markup-extension
 * syntax are needed. Convert and ConvertBack forward to the virtual OnConvert and OnConvertBack,
 * which throw NotImplementedException unless overridden.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    public abstract class MultiValueConverterBase : IMultiValueConverter
    {
        public MultiValueConverterBase()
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
        /// Override this to produce one result from all bound values; the default throws.
        /// </summary>
        protected virtual object OnConvert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Only needed for two-way multi-bindings; otherwise the default throw is never reached.
        /// </summary>
        protected virtual object[] OnConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Same design-mode test as the other bases: the property's default metadata is true only
        /// under a designer.
        /// </summary>
        protected bool IsInDesignMode()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }
    }
}
