/*
 * A base for view models that ties property changes, threading, services and validation together.
 * A property set through SetProperty is stored by the base class. If IsDataValidationEnabled is on
 * and the value changed, ValidateProperty collects messages from the OnValidateProperty override
 * and, when IsDataAnnotationEnabled is on, from data annotations. The collected messages replace
 * or clear that property's entry in the error store, and ErrorsChanged is then raised on the
 * owning dispatcher's thread. PropertyChanged handlers are also run on that dispatcher. Both
 * validation flags start false, so nothing is validated until a subclass turns them on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Threading;
using AppFramework.Wpf.Mvvm.Service;
using AppFramework.Wpf.Threading;

namespace AppFramework.Wpf.Mvvm
{
    /// <summary>
    /// ViewModel の基底クラス。
    /// </summary>
    public abstract class ViewModelBase : DisposableNotificationObject, IServiceContainerHolder, INotifyDataErrorInfo
    {
        #region Constructors

        /// <summary>
        /// <see cref="ViewModelBase"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ViewModelBase() : this(null)
        {
        }

        /// <summary>
        /// <see cref="ViewModelBase"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="dispatcher">コントロールを作成した Dispatcher</param>
        public ViewModelBase(Dispatcher dispatcher)
        {
            // DispatcherHelper.UIDispatcher never returns null as written, so Dispatcher is always
            // set.
            Dispatcher = dispatcher ?? DispatcherHelper.UIDispatcher;

            // Each view model gets its own container; GetService and the IServiceContainerHolder
            // interface both read from it.
            ServiceContainer = new ServiceContainer();
            IsDataValidationEnabled = false;
            IsDataAnnotationEnabled = false;
        }

        #endregion

        #region IServiceContainerHolder members

        ServiceContainer IServiceContainerHolder.GetContainer()
        {
            return ServiceContainer;
        }

        #endregion

        #region DispatcherObject members

        /// <summary>
        /// このオブジェクトを所有する Dispatcher を取得します。
        /// </summary>
        /// <returns>このオブジェクトを所有する Dispatcher。</returns>
        public Dispatcher Dispatcher { get; }

        #endregion

        #region ViewModelBase members

        /// <summary>
        /// サービスコンテナ
        /// </summary>
        public ServiceContainer ServiceContainer { get; }

        /// <summary>
        /// サービスを取得します。
        /// </summary>
        /// <typeparam name="T">サービスの型</typeparam>
        /// <param name="key">キー名</param>
        /// <returns>サービス</returns>
        public T GetService<T>(string key = null) where T : class
        {
            // A null key is passed through, leaving the container to pick the unkeyed
            // registration.
            return ServiceContainer.GetService<T>(key);
        }

        #endregion

        #region DisposableNotificationObject members

        /// <summary>
        /// Validation runs only when the base reports a real change. It checks the new value under
        /// the caller's member name.
        /// </summary>
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propName = null)
        {
            var isChanged = base.SetProperty(ref storage, value, propName);
            if (IsDataValidationEnabled && isChanged)
            {
                ValidateProperty(value, propName);
            }
            return isChanged;
        }

        /// <summary>
        /// ThrowExceptionIfDisposed runs before the base raise, so it gets the chance to stop a
        /// notification first.
        /// </summary>
        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ThrowExceptionIfDisposed();

            base.OnPropertyChanged(sender, e);
        }

        protected override void InvokePropertyChangedEventHandler(PropertyChangedEventHandler handler, object sender, PropertyChangedEventArgs args)
        {
            // InvokeOn calls the handler directly on the dispatcher thread. From any other thread
            // it blocks in Dispatcher.Invoke until the handler has finished.
            Dispatcher.InvokeOn(() =>
            {
                handler(sender, args);
            });
        }

        #endregion

        #region INotifyDataErrorInfo members

        /// <summary>
        /// Maps a property name to its messages. As this code keeps it, an entry is created only
        /// together with its first message and is removed whole, so an entry is never empty and
        /// HasErrors means at least one message exists.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        /// <summary>
        /// エラーの有無
        /// </summary>
        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// エラーの取得
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        public IEnumerable GetErrors(string propName)
        {
            // A null name, which asks for errors of the whole object, gets null rather than a
            // list.
            if (propName == null)
            {
                return null;
            }

            if (!_errors.TryGetValue(propName, out List<string> errors))
            {
                return null;
            }

            // The stored list itself is returned, so messages added later appear in it.
            return errors;
        }

        /// <summary>
        /// エラーの変更通知
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// 変更通知後の検証処理の有効/無効フラグ
        /// </summary>
        public bool IsDataValidationEnabled { get; set; }

        /// <summary>
        /// データ アノテーションによるプロパティの検証の有効/無効フラグ
        /// </summary>
        public bool IsDataAnnotationEnabled { get; set; }

        /// <summary>
        /// プロパティの値を検証します。
        /// </summary>
        /// <param name="value">検証する値</param>
        /// <param name="propName">検証するプロパティ名</param>
        protected void ValidateProperty(object value, [CallerMemberName] string propName = null)
        {
            // Messages are gathered in order: those from the override first, then those from data
            // annotations.
            var errors = new List<string>();

            OnValidateProperty(propName, value, errors);

            if (IsDataAnnotationEnabled)
            {
                // The context points at this object, so the attributes read are those on the
                // property named propName of its runtime type.
                var context = new ValidationContext(this)
                {
                    MemberName = propName
                };

                var validationResults = new List<ValidationResult>();
                // The value checked is the one passed in, not a value read back from the property.
                if (!Validator.TryValidateProperty(value, context, validationResults))
                {
                    var validationErrors = validationResults.Select(error => error.ErrorMessage);

                    errors.AddRange(validationErrors);
                }
            }

            // The messages replace the property's earlier ones; with no messages the property's
            // errors are cleared. RemoveValidationError rejects a null or blank name, so propName
            // must be set.
            if (errors.Count > 0)
            {
                // The removal here raises no event. The following AddValidationError raises
                // ErrorsChanged once for the whole new set.
                _errors.Remove(propName);
                AddValidationError(propName, errors);
            }
            else
            {
                RemoveValidationError(propName);
            }
        }

        /// <summary>
        /// 指定したエラーを追加します。
        /// </summary>
        /// <param name="propName">エラーの原因となっているプロパティ。</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        protected void AddValidationError(string propName, string errorMessage)
        {
            // A null or blank message does not add anything. It clears every error of the
            // property, and the event is raised only if errors existed.
            UpdateValidationError(propName, errorMessage, true);
        }

        /// <summary>
        /// 指定したエラーを追加します。
        /// </summary>
        /// <param name="propName">エラーの原因となっているプロパティ。</param>
        /// <param name="errorMessages">エラーメッセージ</param>
        protected void AddValidationError(string propName, IEnumerable<string> errorMessages)
        {
            // The count makes ErrorsChanged fire once after all messages are in, and not at all
            // for an empty sequence.
            var count = 0;

            foreach (var errorMessage in errorMessages)
            {
                // A blank message inside the sequence clears the entry built so far. For example,
                // with ["a", "", "b"] the list becomes [a], is then removed, and a new list [b] is
                // left.
                UpdateValidationError(propName, errorMessage, false);
                count++;
            }

            if (count > 0)
            {
                RaiseErrorsChangedEvent(propName);
            }
        }

        /// <summary>
        /// 特定のプロパティに関連付けられているエラーを削除します。
        /// </summary>
        /// <param name="propName">エラーの原因となっているプロパティ。</param>
        public void RemoveValidationError(string propName)
        {
            // Null, empty and whitespace names are rejected before the dictionary is touched.
            if (string.IsNullOrWhiteSpace(propName))
            {
                throw new ArgumentException("Value is invalid.", nameof(propName));
            }

            UpdateValidationError(propName, null, true);
        }

        /// <summary>
        /// All additions and removals in the error store go through here. A null or blank message
        /// means remove the whole entry; any other message is appended.
        /// </summary>
        private void UpdateValidationError(string propName, string errorMessage, bool notify = true)
        {
            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                // Nothing was stored for the property, so the change event is suppressed. A null
                // propName makes Dictionary.Remove throw ArgumentNullException.
                if (!_errors.Remove(propName))
                {
                    notify = false;
                }
            }
            else
            {
                // The list is created lazily on the first message, which keeps the rule that
                // stored entries are never empty.
                if (!_errors.TryGetValue(propName, out List<string> errors))
                {
                    errors = new List<string>();
                    _errors.Add(propName, errors);
                }

                errors.Add(errorMessage);
            }

            if (notify)
            {
                RaiseErrorsChangedEvent(propName);
            }
        }

        /// <summary>
        /// 検証エラーの変更を通知します。
        /// </summary>
        /// <param name="propName">エラーの原因となっているプロパティ。</param>
        public void RaiseErrorsChangedEvent(string propName)
        {
            // CompareExchange with null for both values reads the delegate without changing it.
            // The single snapshot cannot be nulled by a concurrent unsubscribe between the check
            // and the call.
            var handler = Interlocked.CompareExchange(ref ErrorsChanged, null, null);
            if (handler != null)
            {
                try
                {
                    var args = new DataErrorsChangedEventArgs(propName);
                    // Off the dispatcher thread the handlers run through a blocking Invoke, so on
                    // return they have finished.
                    if (Dispatcher != null && !Dispatcher.CheckAccess())
                    {
                        Dispatcher.Invoke(new Action(() => handler(this, args)));
                    }
                    else
                    {
                        handler(this, args);
                    }
                }
                catch (Exception e)
                {
                    // The exception is written to Trace and then rethrown unchanged, so the caller
                    // still sees it.
                    Trace.WriteLine(e.Message, e.StackTrace);

                    throw;
                }
            }
        }

        /// <summary>
        /// プロパティの値を検証します。
        /// </summary>
        /// <param name="propName">検証するプロパティ名</param>
        /// <param name="value">検証する値</param>
        /// <param name="errorMessages">検証エラーメッセージ</param>
        protected virtual void OnValidateProperty(string propName, object value, List<string> errorMessages)
        {
        }
        #endregion
    }
}
