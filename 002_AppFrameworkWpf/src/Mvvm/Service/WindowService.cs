/*
 * A behavior that lets a view model control the window hosting its view and open further windows
 * described by WindowEntry items. Operations on the current window resolve it with
 * Window.GetWindow on the attached element, inside DispatcherHelper.InvokeOnUI. OpenNew picks the
 * entry, resolves owner and data context, builds the window with CreateWindow, marks whether it is
 * modal and shows it. Close reads that mark back when the service sits in a window that OpenNew
 * opened.
 */
using System;
using System.Windows;
using AppFramework.Wpf.Application;
using AppFramework.Wpf.Threading;

namespace AppFramework.Wpf.Mvvm.Service
{
    [System.Windows.Markup.ContentProperty(nameof(WindowEntries))]
    public sealed class WindowService : ServiceBase<FrameworkElement, IWindowService>, IWindowService
    {
        /// <summary>
        /// Private attached flag set on windows this service opens, since Window itself does not
        /// expose whether it was shown with ShowDialog.
        /// </summary>
        private static readonly DependencyProperty IsModalProperty = DependencyProperty.RegisterAttached("IsModal", typeof(bool), typeof(WindowService), new UIPropertyMetadata(false));
        private static bool GetIsModal(DependencyObject obj) { return (bool)obj.GetValue(IsModalProperty); }
        private static void SetIsModal(DependencyObject obj, bool value) { obj.SetValue(IsModalProperty, value); }

        public WindowEntryCollection WindowEntries { get; set; } = new WindowEntryCollection();

        public WindowService()
        {
        }

        public void Close(bool? dlgResult)
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                // WPF throws InvalidOperationException when DialogResult is set on a window not
                // shown with ShowDialog, so only windows flagged modal get it.
                if (GetIsModal(associatedWindow))
                {
                    associatedWindow.DialogResult = dlgResult;
                }
                associatedWindow.Close();
            });
        }

        public void Activate()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.Activate();
            });
        }

        public void Show()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.Show();
            });
        }

        public void Hide()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.Hide();
            });
        }

        public void Maximize()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.WindowState = WindowState.Maximized;
            });
        }

        public void Minimize()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.WindowState = WindowState.Minimized;
            });
        }

        public void Restore()
        {
            DispatcherHelper.InvokeOnUI(() =>
            {
                Window associatedWindow = Window.GetWindow(AssociatedObject);
                associatedWindow.WindowState = WindowState.Normal;
            });
        }

        /// <summary>
        /// For a modal entry, returns ShowDialog's result (true, false or null) after the new
        /// window closes. For a modeless entry, returns null right after showing.
        /// </summary>
        public bool? OpenNew(string windowName, object dataContext = null)
        {
            return DispatcherHelper.InvokeOnUI(() =>
            {
                if (!WindowEntries.Contains(windowName))
                {
                    throw new ArgumentException("Not found window. -> " + windowName, nameof(windowName));
                }
                WindowEntry windowEntry = WindowEntries[windowName];
                // The owner is the window containing the attached element; with IsOwnered false,
                // the new window has none.
                Window owner = windowEntry.IsOwnered ? Window.GetWindow(AssociatedObject) : null;

                // Data-context precedence: the caller's argument first, then the entry's ViewModel
                // instance, then a new ViewModelType instance. With none of these, it stays null.
                if (dataContext == null)
                {
                    if (windowEntry.ViewModel != null)
                    {
                        dataContext = windowEntry.ViewModel;
                    }
                    else if (windowEntry.ViewModelType != null)
                    {
                        dataContext = ApplicationBase.ServiceContainer.CreateInstance<object>(windowEntry.ViewModelType);
                    }
                }

                Window window = CreateWindow(windowEntry.Type, owner, dataContext);

                // Example: IsCentering true with an owner gives CenterOwner, IsCentering true
                // without an owner gives CenterScreen, and IsCentering false gives Manual.
                if (windowEntry.IsCentering)
                {
                    if (owner != null)
                    {
                        window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    }
                    else
                    {
                        window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    }
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                }

                // Recorded so that a WindowService inside the new window knows, in Close, whether
                // DialogResult may be set.
                SetIsModal(window, windowEntry.IsModal);

                // Clearing DataContext on close detaches the view model from the closed window's
                // bindings.
                window.Closed += (sender, e) =>
                {
                    window.DataContext = null;
                };

                if (windowEntry.IsModal)
                {
                    return window.ShowDialog();
                }
                else
                {
                    window.Show();
                    return null;
                }
            });
        }

        /// <summary>
        /// Tries constructors in a fixed order and uses the first one found: (object dataContext),
        /// (Window owner), (Window owner, object dataContext), then parameterless. Whatever the
        /// chosen constructor does not take as an argument is assigned as a property afterwards.
        /// For example, a window with only a parameterless constructor gets Owner and DataContext
        /// set after construction.
        /// </summary>
        internal static Window CreateWindow(Type windowType, Window owner, object dataContext)
        {
            if (windowType == null)
            {
                throw new ArgumentNullException(nameof(windowType), "Window type cannot be null.");
            }
            // IsSubclassOf is false for Window itself, so only derived window types pass.
            if (!windowType.IsSubclassOf(typeof(Window)))
            {
                throw new ArgumentException("Window type is not a subclass of System.Windows.Window class.", nameof(windowType));
            }

            Window window = null;

            var constructorInfo = windowType.GetConstructor(new Type[] { typeof(object) });
            if (constructorInfo != null)
            {
                window = (Window)constructorInfo.Invoke(new object[] { dataContext });
                window.Owner = owner;
            }

            if (window == null)
            {
                constructorInfo = windowType.GetConstructor(new Type[] { typeof(Window) });
                if (constructorInfo != null)
                {
                    window = (Window)constructorInfo.Invoke(new object[] { owner });
                    window.DataContext = dataContext;
                }
            }

            if (window == null)
            {
                constructorInfo = windowType.GetConstructor(new Type[] { typeof(Window), typeof(object) });
                if (constructorInfo != null)
                {
                    window = (Window)constructorInfo.Invoke(new object[] { owner, dataContext });
                }
            }

            if (window == null)
            {
                constructorInfo = windowType.GetConstructor(Type.EmptyTypes);
                if (constructorInfo != null)
                {
                    window = (Window)constructorInfo.Invoke(null);
                    window.Owner = owner;
                    window.DataContext = dataContext;
                }
            }

            // Reached when the type has none of the four constructor shapes, for example one that
            // only takes a string.
            if (window == null)
            {
                throw new ArgumentException("Window type is not supported. >> " + windowType.FullName, nameof(windowType));
            }

            return window;
        }
    }
}
