/*
 * Derives a scroll bar step from an int size: one tenth for the parameter "large" and one
 * hundredth for "small", compared without regard to case.
 */
using System;
using System.Globalization;
using AppFramework.Wpf.Mvvm.Data;

namespace OscilloScope.View
{
    /// <summary>
    /// スクロールバー変化量
    /// </summary>
    public class ScrollBarVariationValueConverter : ValueConverterBase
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
                // Negative sizes are clamped to 0. For a size of 250, "large" gives 25.0 and
                // "small" gives 2.5.
                var size = Math.Max((int)value, 0);
                var operationMode = (string)parameter;
                if(string.Compare(operationMode, "large", true) == 0)
                {
                    // 大まかにスクロール(スクロールバー1/10分)
                    return ((double)size / 10);
                }
                else if(string.Compare(operationMode, "small", true) == 0)
                {
                    // 細かにスクロール(スクロールバー1/100分)
                    return ((double)size / 100);
                }
                // Any other parameter, including null, gives 0, and so does a value that is not a
                // boxed int, through the catch. This 0 is an int, while the other branches return
                // a double.
                return 0;
            }
            catch(Exception)
            {
                return 0;
            }
        }
    }
}
