/*
 * Joins an exception's message with those of its inner exceptions, outermost first, using " -> ".
 * An outer "A" wrapping "B" gives "A -> B", and a null exception gives an empty string.
 */
using System.Text;

namespace OscilloScope.Model
{
    /// <summary>
    /// Exceptionオブジェクトを拡張します。
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// 例外のメッセージを取得する。
        /// </summary>
        /// <param name="e">例外</param>
        /// <returns>例外のメッセージ</returns>
        public static string GetMessage(this System.Exception e)
        {
            StringBuilder sb = new StringBuilder();
            while (e != null)
            {
                if(sb.Length > 0)
                {
                    sb.Append(" -> ");
                }
                sb.Append(e.Message);
                e = e.InnerException;
            }
            return sb.ToString();
        }
    }
}
