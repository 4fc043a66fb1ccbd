/*
 * Declares a message box service with text, caption, buttons, icon and default result.
 */
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IMessageBoxService
    {
        MessageBoxResult Show(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult);
    }
}
