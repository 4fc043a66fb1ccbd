/*
 * Lets XAML name a value converter type rather than an instance. The Type setter checks that the
 * type implements IValueConverter and drops any cached instance. Convert and ConvertBack forward
 * to one instance, which is created on first use and reused afterward.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    public class CustomValueConverter : IValueConverter
    {
        private Type _type;
        private IValueConverter _converter;

        public CustomValueConverter()
            : base()
        {
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.CreateValueConverter().Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.CreateValueConverter().ConvertBack(value, targetType, parameter, culture);
        }

        public Type Type
        {
            get
            {
                return _type;
            }
            set
            {
                if (value != _type)
                {
                    // A type without IValueConverter is ignored in the designer, where
                    // IsInDesignMode is true, and rejected with ArgumentException at runtime.
                    if (value.GetInterface(typeof(IValueConverter).FullName) == null)
                    {
                        if (this.IsInDesignMode())
                        {
                            return;
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Type {0} doesn't implement IValueConverter.", value.FullName), "value");
                        }
                    }

                    _type = value;
                    // Reset so the next conversion creates an instance of the newly assigned type.
                    _converter = null;
                }
            }
        }

        protected bool IsInDesignMode()
        {
            // True only under a designer, which overrides the default metadata of this property.
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }

        private IValueConverter CreateValueConverter()
        {
            if (_converter == null)
            {
                if (_type == null)
                {
                    // Converting before Type is assigned throws here instead of returning a value.
                    throw new InvalidOperationException("ValueConverter type is not defined");
                }

                // The type must have a public parameterless constructor; the instance is cached in
                // _converter.
                _converter = (IValueConverter)Activator.CreateInstance(_type);
            }

            return _converter;
        }
    }
}
