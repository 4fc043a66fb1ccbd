using System;
using System.Globalization;
using System.Windows.Data;

namespace OscilloScope.View
{
    /// <summary>
    /// 小数点書式XAML用のコンバーター
    /// </summary>
    /// <example>
    ///　TextBox.Text="{Binding XXX, Converter={StaticResource DecimalFormatConverter}, ConverterParameter='x.xx'}"
    ///　値が変更されるとConvert＞ConvertBack＞Convertを呼ばれる。
    /// </example>
    public class DecimalFormatConverter : IValueConverter
    {
        /// <summary>
        /// 指定書式に変換した値を取得
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">型</param>
        /// <param name="parameter">書式</param>
        /// <param name="culture">カルチャー</param>
        /// <returns>指定書式値</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The default format is two fixed decimals, so 3.14159 becomes "3.14".
            var format = "f2";
            if(parameter != null)
            {
                // A format given as ConverterParameter replaces the default.
                format = parameter.ToString();
            }
            if(value != null)
            {
                // A format containing capital N or D formats a boxed int as integer; any other
                // value goes on as a double.
                if((format.Contains("N") || format.Contains("D")) && value is int)
                {
                    // Integerで変換
                    return ((int)value).ToString(format);
                }
                // doubleで変換
                return ((double)value).ToString(format);
            }
            // A null value is shown as empty text.
            return string.Empty;
        }

        /// <summary>
        /// 変更時処理
        /// </summary>
        /// <param name="value">値</param>
        /// <param name="targetType">型</param>
        /// <param name="parameter">パラメーター</param>
        /// <param name="culture">カルチャー</param>
        /// <returns>変更した値</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Edited text is handed back unchanged as a string, with no parsing.
            return value;
        }
    }
}
