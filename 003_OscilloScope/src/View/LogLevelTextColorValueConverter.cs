/*
 * Maps a LogLevel to the brush used for its text in the log list. It builds one SolidColorBrush
 * per level on first use and hands the same instance back on later calls. The cache belongs to the
 * converter instance, so each converter resource keeps its own set of brushes.
 */
using AppFramework.Logging;
using AppFramework.Wpf.Mvvm.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media;

namespace OscilloScope.View
{
    /// <summary>
    /// ログレベルの色文字列変換コンバータ
    /// </summary>
    public class LogLevelTextColorValueConverter : ValueConverterBase
    {
        /// <summary>
        /// ログレベル毎のブラシ
        /// </summary>
        private Dictionary<LogLevel, SolidColorBrush> _brushDict = new();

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
                // A value that is not a boxed LogLevel throws here and ends in the catch, so the
                // binding gets null.
                var levelValue = (LogLevel)value;

                // 同じログレベルが何度も出てくるので、ブラシを都度生成するのは無駄
                if(!_brushDict.TryGetValue(levelValue, out var brush))
                {
                    // なかったら新規作成
                    System.Windows.Media.Color color;
                    switch(levelValue)
                    {
                        case LogLevel.Trace:
                            color = Colors.Black;
                            break;
                        case LogLevel.Debug:
                            color = Colors.Blue;
                            break;
                        case LogLevel.Info:
                            color = Colors.Green;
                            break;
                        case LogLevel.Warning:
                            color = Colors.DarkOrange;
                            break;
                        case LogLevel.Error:
                            color = Colors.Red;
                            break;
                        case LogLevel.Fatal:
                            color = Colors.DarkRed;
                            break;
                        // A level outside the six known ones throws before anything is cached, so
                        // it is tried again, and fails again, on every call.
                        default:
                            throw new ArgumentException("Invalid log level");
                    }
                    brush = new SolidColorBrush(color);
                    // Add would throw on a duplicate key, but it is only reached after TryGetValue
                    // missed for this level.
                    _brushDict.Add(levelValue, brush);
                }

                return brush;
            }
            catch(Exception)
            {
                // Null is returned alike for a value of the wrong type and for an unknown level.
                return null;
            }
        }
    }
}
