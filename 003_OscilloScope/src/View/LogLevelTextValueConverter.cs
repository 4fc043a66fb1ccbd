/*
 * Turns a LogLevel into the English name shown in the log list, with one fixed string per level.
 */
using AppFramework.Wpf.Mvvm.Data;
using System;
using System.Globalization;

namespace OscilloScope.View
{
    /// <summary>
    /// ログレベルの文字列変換コンバータ
    /// </summary>
    public class LogLevelTextValueConverter : ValueConverterBase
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
                // The unboxing cast throws for null or for a value of another type, and the catch
                // turns that into null, the same result an unknown level gets in the default
                // branch.
                switch((AppFramework.Logging.LogLevel)value)
                {
                    case AppFramework.Logging.LogLevel.Trace:
                        return "Trace";
                    case AppFramework.Logging.LogLevel.Debug:
                        return "Debug";
                    case AppFramework.Logging.LogLevel.Info:
                        return "Info";
                    case AppFramework.Logging.LogLevel.Warning:
                        return "Warning";
                    case AppFramework.Logging.LogLevel.Error:
                        return "Error";
                    case AppFramework.Logging.LogLevel.Fatal:
                        return "Fatal";
                    default:
                        // A number cast to LogLevel that matches no named level, for example
                        // (LogLevel)99, lands here and gets no text.
                        return null;
                }
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
