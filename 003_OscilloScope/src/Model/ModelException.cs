using System;

namespace OscilloScope.Model
{
    /// <summary>
    /// モジュール（コンポーネント）内で発生した例外を代表して処理する。
    /// </summary>
    /// <date>2023/02/23</date>
    public class ModelException : Exception
    {
        /// <summary>
        /// デフォルトコンストラクタ。
        /// </summary>
        /// <date>2023/02/23</date>
        public ModelException()
            : base()
        {
        }

        /// <summary>
        /// ModelExceptionクラスの新しいインスタンスを指定されたエラー メッセージで初期化する。
        /// </summary>
        /// <param name="message">例外を説明するエラー メッセージ。</param>
        /// <date>2023/02/23</date>
        public ModelException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// ModelExceptionクラスの新しいインスタンスを指定されたエラー メッセージと、この例外を発生させた原因である内部例外への参照を使用して初期化する。
        /// </summary>
        /// <param name="message">例外を説明するエラー メッセージ。</param>
        /// <param name="innerException">内部例外。</param>
        /// <date>2023/02/23</date>
        public ModelException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
