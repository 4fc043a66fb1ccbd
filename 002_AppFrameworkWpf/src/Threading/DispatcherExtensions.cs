using System;
using System.Windows.Threading;

namespace AppFramework.Wpf.Threading
{
    /// <summary>
    /// <see cref="Dispatcher"/> クラスの拡張メソッドを保持するクラス。
    /// </summary>
    public static class DispatcherExtensions
    {
        /// <summary>
        /// 指定したデリゲートを、必要であれば Dispatcher.Invoke メソッドを呼び出すことで、
        /// Dispatcher スレッドのオブジェクト上で実行します。
        /// </summary>
        /// <param name="dispatcher">デリゲートを実行する Dispatcher オブジェクト</param>
        /// <param name="action">Dispatcher スレッドで実行するデリゲート</param>
        public static void InvokeOn(this Dispatcher dispatcher, Action action)
        {
            if (dispatcher is null)
            {
                throw new ArgumentNullException(nameof(dispatcher), "Value cannot be null.");
            }

            // Same rule as DispatcherHelper.InvokeOnUI: inline on the dispatcher's own thread,
            // otherwise a blocking Invoke whose exceptions surface in the caller.
            if (dispatcher.CheckAccess() == false)
            {
                // Note: 同期を取るための簡潔な処理であるため BeginInvoke ではなく Invoke を利用
                dispatcher.Invoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// 指定したデリゲートを、必要であれば Dispatcher.Invoke メソッドを呼び出すことで、
        /// Dispatcher スレッドのオブジェクト上で実行します。
        /// </summary>
        /// <typeparam name="TResult">デリゲートの戻り値の型</typeparam>
        /// <param name="dispatcher">デリゲートを実行する Dispatcher オブジェクトの型</param>
        /// <param name="action">Dispatcher スレッドで実行するデリゲート</param>
        /// <returns>デリゲートにより返された値</returns>
        public static TResult InvokeOn<TResult>(this Dispatcher dispatcher, Func<TResult> action)
        {
            if (dispatcher is null)
            {
                throw new ArgumentNullException(nameof(dispatcher), "Value cannot be null.");
            }

            if (dispatcher.CheckAccess() == false)
            {
                // The delegate's result is returned on both paths.
                return dispatcher.Invoke(action);
            }
            else
            {
                return action();
            }
        }

        /// <summary>
        /// 同期的に Dispatcher を終了します。
        /// </summary>
        /// <param name="dispatcher">終了する Dispatcher オブジェクト。</param>
        public static void Shutdown(this Dispatcher dispatcher)
        {
            if (dispatcher is null)
            {
                throw new ArgumentNullException(nameof(dispatcher), "Value cannot be null.");
            }

            // SystemIdle queues the shutdown behind all other pending work. Dispatcher.Run then
            // pumps the calling thread until the shutdown completes, which makes the call
            // synchronous. It must run on the dispatcher's own thread.
            dispatcher.BeginInvokeShutdown(DispatcherPriority.SystemIdle);

            Dispatcher.Run();
        }

        public static void DoEvents(this Dispatcher dispatcher)
        {
            // Unlike DispatcherHelper.DoEvents, a null dispatcher throws here instead of falling
            // back to the current one.
            if (dispatcher is null)
            {
                throw new ArgumentNullException(nameof(dispatcher), "Value cannot be null.");
            }

            DispatcherHelper.DoEvents(dispatcher);
        }
    }
}
