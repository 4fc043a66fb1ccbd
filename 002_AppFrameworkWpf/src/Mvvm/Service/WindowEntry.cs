/*
 * Describes windows that WindowService can open by name, plus a collection that looks them up by
 * name. Each entry holds a Window type, an optional view-model instance or view-model type, and
 * flags for modality, ownership and centering. Name and Type reject invalid values when they
 * change, and entries are Freezable so they can be declared in XAML.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    /// <summary>
    /// Keyed by WindowEntry.Name: a duplicate name throws ArgumentException on Add, and the key is
    /// read at insertion time.
    /// </summary>
    public sealed class WindowEntryCollection : KeyedCollection<string, WindowEntry>
    {
        public WindowEntryCollection() : base()
        {
        }

        protected override string GetKeyForItem(WindowEntry item)
        {
            return item.Name;
        }
    }

    public sealed class WindowEntry : Freezable
    {
        public WindowEntry()
        { }

        /// <summary>
        /// Leaves ViewModel and ViewModelType unset, so OpenNew uses only the caller's dataContext,
        /// or null.
        /// </summary>
        public WindowEntry(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public WindowEntry(string name, Type type, Type viewModelType)
        {
            Name = name;
            Type = type;
            ViewModelType = viewModelType;
        }

        /// <summary>
        /// The same view-model instance goes to every window opened from this entry, unless the
        /// caller passes its own.
        /// </summary>
        public WindowEntry(string name, Type type, object viewModel)
        {
            Name = name;
            Type = type;
            ViewModel = viewModel;
        }

        /// <summary>
        /// Copies Name, Type, ViewModelType and ViewModel into the new entry.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new WindowEntry()
            {
                Name = Name,
                Type = Type,
                ViewModelType = ViewModelType,
                ViewModel = ViewModel,
            };
        }

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register(nameof(Name), typeof(string), typeof(WindowEntry), new UIPropertyMetadata(null, OnNamePropertyChanged));
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }
        /// <summary>
        /// Throws on a null or empty name. It runs only on a change, so the initial null default
        /// raises nothing.
        /// </summary>
        private static void OnNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string name = (string)e.NewValue;
            if (name == null)
            {
                throw new ArgumentNullException(nameof(Name), "Window name cannot be null.");
            }
            if (name.Length == 0)
            {
                throw new ArgumentException("Window name cannot be empty string.");
            }
        }

        public static readonly DependencyProperty TypeProperty = DependencyProperty.Register(nameof(Type), typeof(Type), typeof(WindowEntry), new UIPropertyMetadata(null, OnTypePropertyChanged));
        public Type Type
        {
            get { return (Type)GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }
        /// <summary>
        /// Uses IsAssignableFrom, which accepts Window itself; WindowService.CreateWindow uses
        /// IsSubclassOf and accepts only derived types.
        /// </summary>
        private static void OnTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Type type = (Type)e.NewValue;
            if (type == null)
            {
                throw new ArgumentException("Window type cannot be null.");
            }
            if (!typeof(Window).IsAssignableFrom(type))
            {
                throw new ArgumentException("Window type is not a subclass of System.Windows.Window.");
            }
        }

        /// <summary>
        /// Used when neither a caller dataContext nor ViewModel is given, so each OpenNew then
        /// creates a new instance.
        /// </summary>
        public static readonly DependencyProperty ViewModelTypeProperty = DependencyProperty.Register(nameof(ViewModelType), typeof(Type), typeof(WindowEntry), new UIPropertyMetadata(null, null));
        public Type ViewModelType
        {
            get { return (Type)GetValue(ViewModelTypeProperty); }
            set { SetValue(ViewModelTypeProperty, value); }
        }

        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(object), typeof(WindowEntry), new UIPropertyMetadata(null, null));
        public object ViewModel
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// When true, OpenNew uses ShowDialog and returns its result; when false, it uses Show and
        /// returns null.
        /// </summary>
        public static readonly DependencyProperty IsModalProperty = DependencyProperty.Register(nameof(IsModal), typeof(bool), typeof(WindowEntry), new UIPropertyMetadata(false));
        public bool IsModal
        {
            get { return (bool)GetValue(IsModalProperty); }
            set { SetValue(IsModalProperty, value); }
        }

        /// <summary>
        /// When true, the window hosting the service is passed as the new window's owner.
        /// </summary>
        public static readonly DependencyProperty IsOwneredProperty = DependencyProperty.Register(nameof(IsOwnered), typeof(bool), typeof(WindowEntry), new UIPropertyMetadata(true));
        public bool IsOwnered
        {
            get { return (bool)GetValue(IsOwneredProperty); }
            set { SetValue(IsOwneredProperty, value); }
        }

        /// <summary>
        /// When true, the window is centered on its owner, or on the screen if there is no owner;
        /// when false, Manual placement is used.
        /// </summary>
        public static readonly DependencyProperty IsCenteringProperty = DependencyProperty.Register(nameof(IsCentering), typeof(bool), typeof(WindowEntry), new UIPropertyMetadata(true));
        public bool IsCentering
        {
            get { return (bool)GetValue(IsCenteringProperty); }
            set { SetValue(IsCenteringProperty, value); }
        }
    }
}
