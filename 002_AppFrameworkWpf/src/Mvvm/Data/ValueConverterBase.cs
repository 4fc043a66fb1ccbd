/*
 * Base for single-value converters that is also a MarkupExtension, so XAML can create one inline
 * as the Converter value without declaring a resource. ProvideValue returns the instance, and
 * Convert and ConvertBack forward to OnConvert and OnConvertBack. Subclasses override those
 * methods and usually catch bad input themselves.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace AppFramework.Wpf.Mvvm.Data
{
    public abstract class ValueConverterBase : MarkupExtension, IValueConverter
    {
        public ValueConverterBase()
        {
        }

        /// <summary>
        /// Lets XAML use the converter as a markup extension: the converter itself is the value.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Subclasses should not replace this method; they override OnConvert, which this
            // forwards to.
            return this.OnConvert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.OnConvertBack(value, targetType, parameter, culture);
        }

        /// <summary>
        /// Defaults to throwing, so every concrete converter must override it.
        /// </summary>
        protected virtual object OnConvert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Subclasses used only in one-way bindings can leave this default.
        /// </summary>
        protected virtual object OnConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        protected bool IsInDesignMode()
        {
            // Reads the design-mode default, which is true only inside a designer.
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }
    }
}
