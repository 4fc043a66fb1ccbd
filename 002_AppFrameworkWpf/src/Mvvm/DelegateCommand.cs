/*
 * Wraps delegates as WPF ICommand objects. The non-generic command calls its action on Execute and
 * asks an optional predicate on CanExecute, answering true when no predicate was given. Each
 * CanExecuteChanged subscriber is put on CommandManager.RequerySuggested, unless automatic requery
 * is disabled, and is always recorded in a list of WeakReference entries.
 * RaiseCanExecuteChangedEvent hands that list to CommandManagerHelper, and switching
 * IsAutomaticRequeryDisabled moves the recorded handlers onto or off RequerySuggested. The generic
 * command casts the command parameter, can always execute, and forwards its event straight to
 * RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace AppFramework.Wpf.Mvvm
{
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// Starts false, so subscribers also follow WPF's global requery unless a constructor or
        /// the property turns this off.
        /// </summary>
        private bool _isAutomaticRequeryDisabled = false;
        /// <summary>
        /// Holds every CanExecuteChanged subscriber whether or not it is also on RequerySuggested,
        /// so the property setter can move them later.
        /// </summary>
        private System.Collections.Generic.List<WeakReference> _canExecuteChangedHandlers;

        /// <summary>
        /// <see cref="DelegateCommand"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="executeMethod">Execute メソッド</param>
        public DelegateCommand(Action executeMethod) : this(executeMethod, null, false)
        {
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="executeMethod">Execute メソッド。</param>
        /// <param name="canExecuteMethod">CanExecute メソッド</param>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod) : this(executeMethod, canExecuteMethod, false)
        {
        }

        /// <summary>
        /// <see cref="DelegateCommand"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="executeMethod">Execute メソッド。</param>
        /// <param name="canExecuteMethod">CanExecute メソッド</param>
        /// <param name="isAutomaticRequeryDisabled">プロパティ変更による再クエリの有効化フラグ</param>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool isAutomaticRequeryDisabled)
        {
            // After this check ExecuteMethod is never null. CanExecuteMethod may still be null.
            if (executeMethod is null)
            {
                throw new ArgumentNullException(nameof(executeMethod), "Value cannot be null.");
            }

            ExecuteMethod = executeMethod;
            CanExecuteMethod = canExecuteMethod;
            _isAutomaticRequeryDisabled = isAutomaticRequeryDisabled;
            _canExecuteChangedHandlers = new System.Collections.Generic.List<WeakReference>();
        }

        /// <summary>
        /// The command parameter is ignored; the action takes no arguments.
        /// </summary>
        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        /// <summary>
        /// CanExecuteChanged イベント。
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Subscribers join RequerySuggested only while automatic requery is on.
                if (_isAutomaticRequeryDisabled == false)
                {
                    CommandManager.RequerySuggested += value;
                }

                // The handler is recorded in either case, so a manual raise reaches it and a later
                // toggle can move it.
                CommandManagerHelper.AddWeakReferenceHandler(_canExecuteChangedHandlers, value);
            }

            remove
            {
                if (_isAutomaticRequeryDisabled == false)
                {
                    CommandManager.RequerySuggested -= value;
                }

                CommandManagerHelper.RemoveWeakReferenceHandler(_canExecuteChangedHandlers, value);
            }
        }

        public Action ExecuteMethod { get; }

        public Func<bool> CanExecuteMethod { get; }

        public bool IsAutomaticRequeryDisabled
        {
            get
            {
                return _isAutomaticRequeryDisabled;
            }

            set
            {
                // Setting the same value does nothing. The handlers are moved before the flag
                // changes, so none is added to or taken off RequerySuggested twice.
                if (_isAutomaticRequeryDisabled != value)
                {
                    if (value)
                    {
                        CommandManagerHelper.RemoveHandlersFromRequerySuggested(_canExecuteChangedHandlers);
                    }
                    else
                    {
                        CommandManagerHelper.AddHandlersToRequerySuggested(_canExecuteChangedHandlers);
                    }
                    _isAutomaticRequeryDisabled = value;
                }
            }
        }

        public void Execute()
        {
            if (ExecuteMethod != null)
            {
                ExecuteMethod();
            }
        }

        public bool CanExecute()
        {
            // With no predicate the command is always executable.
            if (CanExecuteMethod != null)
            {
                return CanExecuteMethod();
            }

            return true;
        }

        /// <summary>
        /// Only the handlers in the recorded list are called here, not RequerySuggested. With
        /// automatic requery disabled, this call is the only way subscribers learn of a change.
        /// </summary>
        public void RaiseCanExecuteChangedEvent()
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// Derived commands can override this to change how the recorded handlers are called.
        /// </summary>
        protected virtual void OnCanExecuteChanged()
        {
            CommandManagerHelper.CallWeakReferenceHandlers(_canExecuteChangedHandlers, this);
        }
    }
    /// <summary>
    /// ICommand over a delegate that takes the command parameter as <typeparamref name="T"/>. A
    /// parameter that is not a <typeparamref name="T"/> is passed on as its default.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        /// <summary>
        /// <see cref="DelegateCommand{T}"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="executeMethod">Execute メソッド</param>
        public DelegateCommand(Action<T> executeMethod)
        {
            if (executeMethod is null)
            {
                throw new ArgumentNullException(nameof(executeMethod), "Value cannot be null.");
            }

            ExecuteMethod = executeMethod;
        }

        void ICommand.Execute(object parameter)
        {
            // The parameter is pattern-matched, not converted. With T = int and a string parameter
            // "3", Execute receives 0. With a reference T, a null parameter arrives as null.
            Execute(parameter is T value ? value : default);
        }

        /// <summary>
        /// The command can always execute.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// CanExecuteChanged イベント。
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // There is no manual raise here; subscribers hear only CommandManager's requery
            // suggestions.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public Action<T> ExecuteMethod { get; }

        public void Execute(T parameter)
        {
            // ExecuteMethod is non-null because the constructor rejects null, so no check is
            // needed.
            ExecuteMethod(parameter);
        }
    }
}
