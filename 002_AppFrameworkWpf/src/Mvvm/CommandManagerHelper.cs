using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace AppFramework.Wpf.Mvvm
{
    /// <summary>
    /// Keeps a command's CanExecuteChanged handlers as weak references, calls them, and moves
    /// them onto or off <see cref="CommandManager.RequerySuggested"/>.
    /// </summary>
    internal static class CommandManagerHelper
    {
        internal static void CallWeakReferenceHandlers(List<WeakReference> handlers, object sender)
        {
            // The live handlers are copied first, so a handler may unsubscribe while it runs.
            foreach (EventHandler handler in GetAliveHandlers(handlers))
            {
                handler(sender, EventArgs.Empty);
            }
        }

        internal static void AddHandlersToRequerySuggested(List<WeakReference> handlers)
        {
            foreach (EventHandler handler in GetAliveHandlers(handlers))
            {
                CommandManager.RequerySuggested += handler;
            }
        }

        internal static void RemoveHandlersFromRequerySuggested(List<WeakReference> handlers)
        {
            foreach (EventHandler handler in GetAliveHandlers(handlers))
            {
                CommandManager.RequerySuggested -= handler;
            }
        }

        internal static void AddWeakReferenceHandler(List<WeakReference> handlers, EventHandler handler)
        {
            handlers.Add(new WeakReference(handler));
        }

        internal static void RemoveWeakReferenceHandler(List<WeakReference> handlers, EventHandler handler)
        {
            handlers.RemoveAll(reference => reference.Target is not EventHandler target || target == handler);
        }

        // Returns the handlers still alive and drops the collected ones from the list.
        private static List<EventHandler> GetAliveHandlers(List<WeakReference> handlers)
        {
            var alive = new List<EventHandler>();
            handlers.RemoveAll(reference =>
            {
                if (reference.Target is EventHandler handler)
                {
                    alive.Add(handler);
                    return false;
                }
                return true;
            });
            return alive;
        }
    }
}
