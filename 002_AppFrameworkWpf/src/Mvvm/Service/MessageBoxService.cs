/*
 * A behavior that shows a message box owned by the window containing its attached element, and
 * registers through ServiceBase as IMessageBoxService.
 */
using System.Windows;
using AppFramework.Wpf.Threading;

namespace AppFramework.Wpf.Mvvm.Service
{
    public sealed class MessageBoxService : ServiceBase<FrameworkElement, IMessageBoxService>, IMessageBoxService
    {
        public MessageBoxService()
        {
        }
        
        public MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            // The owner window is looked up on each call, and the chosen button is returned.
            return DispatcherHelper.InvokeOnUI(() => UI.MessageBox.Show(Window.GetWindow(AssociatedObject), text, caption, button, icon, defaultResult));
        }
    }
}
