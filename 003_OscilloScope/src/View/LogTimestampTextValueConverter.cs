/*
 * Formats a log entry's DateTimeOffset as text for the log list down to milliseconds. Any other
 * value yields null.
 */
using AppFramework.Wpf.Mvvm.Data;
using System;
using System.Globalization;

namespace OscilloScope.View
{
    /// <summary>
    /// タイムスタンプの文字列変換コンバータ
    /// </summary>
    public class LogTimestampTextValueConverter : ValueConverterBase
    {
        /// <summary>
        /// 変換
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">変換元値の型</param>
        /// <param name="parameter">変換先の型</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>変換後の値</returns>
        protected override object OnConvert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var timestamp = (DateTimeOffset)value;
                // The offset is left out of the text, and the slashes and colons take the current
                // culture's separators because they are not escaped in the format.
                return timestamp.ToString("yyyy/MM/dd HH:mm:ss.fff");
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
