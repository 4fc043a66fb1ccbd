/*
 * Base for single-value converters that derive from DependencyObject, so subclasses can expose
 * bindable dependency properties. The public IValueConverter methods forward to OnConvert and
 * OnConvertBack, whose defaults throw NotImplementedException.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    public abstract class DependencyValueConverterBase : DependencyObject, IValueConverter
    {
        public DependencyValueConverterBase()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.OnConvert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.OnConvertBack(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Subclasses must override this; the default throws on the first binding update.
        /// </summary>
        protected virtual object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Left unoverridden, TwoWay bindings throw when writing back to the source.
        /// </summary>
        protected virtual object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// True only under a designer, letting subclasses return placeholder values there.
        /// </summary>
        protected bool IsInDesignMode()
        {
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }
    }
}
