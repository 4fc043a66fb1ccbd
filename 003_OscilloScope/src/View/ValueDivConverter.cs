/*
 * Multi-binding converter that divides an int by a double to give a ratio. It returns 0 when the
 * inputs cannot be unboxed as those types or are missing.
 */
using System;
using System.Globalization;
using AppFramework.Wpf.Mvvm.Data;
using AppFramework.Logging;

namespace OscilloScope.View
{
    /// <summary>
    /// チャート割合
    /// </summary>
    public class ValueDivConverter : MultiValueConverterBase
    {
        /// <summary>
        /// 変換
        /// </summary>
        /// <param name="values">値</param>
        /// <param name="targetType">変換元値の型</param>
        /// <param name="parameter">変換先の型</param>
        /// <param name="culture">カルチャー情報</param>
        /// <returns>変換後の値</returns>
        protected override object OnConvert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var dif = (int)values[0];
                var max = (double)values[1];
                // The division is done in double, so 30 and 120.0 give 0.25. A max of 0 gives
                // infinity or NaN rather than an error.
                return dif / max;
            }
            catch
            {
                return 0;
            }
        }

        protected override object[] OnConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return base.OnConvertBack(value, targetTypes, parameter, culture);
        }
    }
}
