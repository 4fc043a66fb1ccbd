/*
 * Disposes the associated element's DataContext when the element unloads or its host window
 * closes, whichever happens first. Loaded runs only once: it finds the window and subscribes to
 * Closed. Each disposing handler unhooks both the Unloaded and Closed handlers, so this behavior
 * calls Dispose at most once per attachment.
 */
using System;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.Mvvm.Behaviors
{
    public class DataContextDisposeBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The window found on first load. It is kept so the Closed handler can be removed later;
        /// it is null when there is no host window.
        /// </summary>
        private Window _window;

        public DataContextDisposeBehavior() : base()
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // ビューを開くためのXAML上で実装しようとすると、IDisposableなオブジャクとーのインスタンスを
            // DataContextに設定するのに苦労するため、ビヘイビアとして実装する。
            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            if (_window != null)
            {
                _window.Closed -= Window_Closed;
                _window = null;
            }

            base.OnDetaching();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // This can be null, for example when the element is not hosted in a Window; then only
            // Unloaded triggers disposal.
            _window = Window.GetWindow(this.AssociatedObject);
            if (_window != null)
            {
                _window.Closed += Window_Closed;
            }

            // Unsubscribing here stops a later reload from subscribing to Closed a second time.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            (AssociatedObject.DataContext as IDisposable)?.Dispose();

            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;

            if (_window != null)
            {
                _window.Closed -= Window_Closed;
                _window = null;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            (AssociatedObject.DataContext as IDisposable)?.Dispose();

            // Removing the Unloaded handler stops the element's unload during window teardown from
            // disposing the same DataContext again.
            AssociatedObject.Unloaded -= AssociatedObject_Unloaded;

            if (_window != null)
            {
                _window.Closed -= Window_Closed;
                _window = null;
            }
        }
    }
}
