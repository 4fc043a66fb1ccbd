/*
 * Lets XAML name a converter type instead of an instance. Setting Type checks that the type
 * implements IMultiValueConverter and clears any cached instance. The first Convert or ConvertBack
 * then builds one instance through its parameterless constructor and reuses it for later calls.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace AppFramework.Wpf.Mvvm.Data
{
    public class CustomMultiValueConverter : IMultiValueConverter
    {
        private Type _type;
        private IMultiValueConverter _converter;

        public CustomMultiValueConverter()
            : base()
        {
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.CreateValueConverter().Convert(values, targetType, parameter, culture);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.CreateValueConverter().ConvertBack(value, targetTypes, parameter, culture);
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
                    // The interface is looked up by full name. In the designer a non-converter
                    // type is silently ignored, so the designer does not fail, but at runtime it
                    // throws.
                    if (value.GetInterface(typeof(IMultiValueConverter).FullName) == null)
                    {
                        if (this.IsInDesignMode())
                        {
                            return;
                        }
                        else
                        {
                            throw new ArgumentException(string.Format("Type {0} doesn't implement IMultiValueConverter.", value.FullName), "value");
                        }
                    }

                    _type = value;
                    // Clearing the cache makes the next call create an instance of the new type.
                    _converter = null;
                }
            }
        }

        protected bool IsInDesignMode()
        {
            // Designers override this property's default metadata to true; at runtime it stays
            // false.
            return (bool)DesignerProperties.IsInDesignModeProperty
                .GetMetadata(typeof(DependencyObject))
                .DefaultValue;
        }

        private IMultiValueConverter CreateValueConverter()
        {
            if (_converter == null)
            {
                if (_type == null)
                {
                    // Calling Convert or ConvertBack before Type is set fails here.
                    throw new InvalidOperationException("MultiValueConverter type is not defined");
                }

                // This needs a public parameterless constructor; otherwise Activator throws on the
                // first conversion.
                _converter = (IMultiValueConverter)Activator.CreateInstance(_type);
            }

            return _converter;
        }
    }
}
