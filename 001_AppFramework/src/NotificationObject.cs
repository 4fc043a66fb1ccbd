namespace AppFramework
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The base class of the objects that notify a change of their properties.
    /// </summary>
    public abstract class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies the change when it differs from the stored one.
        /// </summary>
        /// <returns><c>true</c> if the value changed; otherwise, <c>false</c>.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(this, new PropertyChangedEventArgs(propName));
            return true;
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                InvokePropertyChangedEventHandler(handler, sender, e);
        }

        protected virtual void InvokePropertyChangedEventHandler(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs args)
        {
            handler(sender, args);
        }
    }

    /// <summary>
    /// A <see cref="NotificationObject"/> that can be disposed of like a <see cref="DisposableObject"/>.
    /// </summary>
    public abstract class DisposableNotificationObject : DisposableObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies the change when it differs from the stored one.
        /// </summary>
        /// <returns><c>true</c> if the value changed; otherwise, <c>false</c>.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(this, new PropertyChangedEventArgs(propName));
            return true;
        }

        protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                InvokePropertyChangedEventHandler(handler, sender, e);
        }

        protected virtual void InvokePropertyChangedEventHandler(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs args)
        {
            handler(sender, args);
        }
    }
}
