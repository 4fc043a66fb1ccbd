/*
 * Describes views that ViewRegionService can place in its region, plus a collection that looks
 * them up by name. Each entry names a FrameworkElement type and an optional view model, given
 * either as a ready instance or as a type to construct. Entries are Freezable dependency objects
 * so they can be declared in XAML. The Name and ViewType callbacks reject bad values when those
 * properties change.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// Keyed by ViewEntry.Name, so adding a second entry with the same name throws
    /// ArgumentException. The key is read when an entry is inserted, so renaming an entry
    /// afterwards does not re-key it.
    /// </summary>
    public sealed class ViewEntryCollection : KeyedCollection<string, ViewEntry>
    {
        public ViewEntryCollection() : base()
        {
        }

        protected override string GetKeyForItem(ViewEntry item)
        {
            return item.Name;
        }
    }

    public sealed class ViewEntry : Freezable
    {
        public ViewEntry()
        {
        }

        public ViewEntry(string name, Type viewType, Type viewModelType)
        {
            Name = name;
            ViewType = viewType;
            ViewModelType = viewModelType;
        }

        /// <summary>
        /// This instance is reused by every transition to this entry.
        /// </summary>
        public ViewEntry(string name, Type viewType, object viewModel)
        {
            Name = name;
            ViewType = viewType;
            ViewModel = viewModel;
        }

        /// <summary>
        /// Freezable clone factory: the new entry gets the same Name, ViewType, ViewModelType and
        /// ViewModel.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new ViewEntry()
            {
                Name = Name,
                ViewType = ViewType,
                ViewModelType = ViewModelType,
                ViewModel = ViewModel,
            };
        }

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(nameof(Name), typeof(string), typeof(ViewEntry), new UIPropertyMetadata(null, OnNamePropertyChanged));
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        /// <summary>
        /// Runs only when the value changes. Because the default is null, an entry that never sets
        /// Name keeps null without an error.
        /// </summary>
        private static void OnNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = (string)e.NewValue;
            if (name == null)
            {
                throw new ArgumentNullException(nameof(Name), "View name cannot be null.");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException("View name cannot be empty string.");
            }
        }

        public static readonly DependencyProperty ViewTypeProperty = DependencyProperty.Register(nameof(ViewType), typeof(Type), typeof(ViewEntry), new UIPropertyMetadata(null, OnViewTypePropertyChanged));
        public Type ViewType
        {
            get { return (Type)GetValue(ViewTypeProperty); }
            set { SetValue(ViewTypeProperty, value); }
        }
        /// <summary>
        /// Rejects null and any type not assignable to FrameworkElement. For example, a UserControl
        /// subclass passes but string does not.
        /// </summary>
        private static void OnViewTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Type type = (Type)e.NewValue;
            if (type == null)
            {
                throw new ArgumentException("View type cannot be null.");
            }
            if (!typeof(FrameworkElement).IsAssignableFrom(type))
            {
                throw new ArgumentException("View type is not a subclass of System.Windows.FrameworkElement.");
            }
        }

        /// <summary>
        /// Used only when ViewModel is null. In that case each transition creates a fresh instance.
        /// </summary>
        public static readonly DependencyProperty ViewModelTypeProperty = DependencyProperty.Register(nameof(ViewModelType), typeof(Type), typeof(ViewEntry), new UIPropertyMetadata(null, null));
        public Type ViewModelType
        {
            get { return (Type)GetValue(ViewModelTypeProperty); }
            set { SetValue(ViewModelTypeProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(object), typeof(ViewEntry), new UIPropertyMetadata(null, null));
        public object ViewModel
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }
    }
}
