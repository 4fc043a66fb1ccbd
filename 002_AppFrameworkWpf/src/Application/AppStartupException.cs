using System;

namespace AppFramework.Wpf.Application
{
    /// <summary>
    /// アプリケーションの起動処理で発生した例外を表します。
    /// </summary>
    /// <seealso cref="System.Exception"/>
    public class AppStartupException : Exception
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="exitCode">アプリケーションの終了コード</param>
        public AppStartupException(int exitCode) : this(exitCode, null, null) { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="exitCode">アプリケーション終了コード</param>
        /// <param name="message">メッセージ</param>
        public AppStartupException(int exitCode, string message) : this(exitCode, message, null) { }

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="exitCode">アプリケーション終了コード</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public AppStartupException(int exitCode, string message, Exception innerException) : base(message, innerException)
        {
            // The value is read in Startup and becomes the process exit code.
            ExitCode = exitCode;
        }

        /// <summary>
        /// アプリケーションの終了コードを取得します。
        /// </summary>
        public int ExitCode { get; }
    }
}
