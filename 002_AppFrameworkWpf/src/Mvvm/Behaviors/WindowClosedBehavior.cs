/*
 * Disposes the window's DataContext when the attached Window raises Closed, provided the
 * DataContext implements IDisposable.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.Mvvm.Behaviors
{
    public class WindowClosedBehavior : Behavior<Window>
    {
        public WindowClosedBehavior() : base()
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Closed += Window_Closed;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.Closed -= Window_Closed;
        }

        /// <summary>
        /// The DataContext is read at close time, so a view model swapped in after attaching is the
        /// one that is disposed.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            (AssociatedObject.DataContext as System.IDisposable)?.Dispose();
        }
    }
}
