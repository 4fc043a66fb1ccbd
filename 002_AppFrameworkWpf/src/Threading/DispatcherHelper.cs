/*
 * Resolves and caches the UI Dispatcher and runs work on it. The cached dispatcher is taken from
 * the first read: the calling thread's dispatcher in design mode, otherwise the current
 * Application's dispatcher, falling back to the calling thread's dispatcher. InvokeOnUI runs work
 * synchronously, calling directly when already on that thread, and BeginInvokeOnUI queues it.
 * DoEvents runs a nested message loop until the queued work ahead of Background priority has been
 * processed.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using AppFramework.Diagnostics;

namespace AppFramework.Wpf.Threading
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// The cache shared by every caller. Null means it is resolved again on the next read.
        /// </summary>
        private static Dispatcher _uiDispatcher;

        public static Dispatcher UIDispatcher {
            get
            {
                if (_uiDispatcher is null) {
                    if (DesignerInfo.IsDesignMode) {
                        // In design mode the dispatcher of whichever thread reads first is cached.
                        _uiDispatcher = Dispatcher.CurrentDispatcher;
                    } else {
                        // Without an Application, the thread that reads first decides which
                        // dispatcher counts as the UI dispatcher for everyone after it.
                        _uiDispatcher = System.Windows.Application.Current?.Dispatcher ?? Dispatcher.CurrentDispatcher;
                    }
                }
                return _uiDispatcher;
            }

            // Assigning null clears the cache, and the next read resolves it again.
            set => _uiDispatcher = value;
        }

        /// <exception cref="ArgumentNullException"></exception>
        public static void InvokeOnUI(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action), "Value cannot be null.");
            }
            // The call is marshalled only when the current thread has no access, which avoids a
            // self-Invoke on the UI thread.
            if (UIDispatcher.CheckAccess() == false)
            {
                // Note: 同期を取るための簡潔な処理であるため BeginInvoke ではなく Invoke を利用
                UIDispatcher.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        public static TResult InvokeOnUI<TResult>(Func<TResult> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action), "Value cannot be null.");
            }
            if (UIDispatcher.CheckAccess() == false)
            {
                return UIDispatcher.Invoke(action);
            }
            else
            {
                return action();
            }
        }

        /// <exception cref="ArgumentNullException"></exception>
        public static DispatcherOperation BeginInvokeOnUI(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action), "Value cannot be null.");
            }

            // The work is always queued, even on the UI thread. The caller gets the
            // DispatcherOperation to wait on or cancel.
            return UIDispatcher.BeginInvoke(action);
        }

        public static void DoEvents(Dispatcher dispatcher = null)
        {
            if (dispatcher == null)
            {
                // Without an argument the calling thread's dispatcher is used.
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            // SEE: https://msdn.microsoft.com/ja-jp/library/system.windows.threading.dispatcher.pushframe(v=vs.110).aspx
            var frame = new DispatcherFrame();

            // The callback ends the nested frame by clearing Continue on the frame passed in as
            // its argument.
            DispatcherOperationCallback callback = (obj) =>
            {
                ((DispatcherFrame)obj).Continue = false;
                return null;
            };

            // Background priority places the callback behind queued work of higher priority, so
            // that work runs first.
            dispatcher.BeginInvoke(DispatcherPriority.Background, callback, frame);

            // PushFrame blocks in a nested loop until the callback sets Continue to false.
            Dispatcher.PushFrame(frame);
        }
    }
}
