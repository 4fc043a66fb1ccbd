/*
 * Converts enum values to display text for string targets by reading the Description attribute on
 * the matching enum field, falling back to the member name. Any other target type is passed to the
 * base EnumConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace OscilloScope.View
{
    /// <summary>
    /// 列挙型とDescription属性値を取るためのコンバーター
    /// </summary>
    /// <example>
    ///　TextBox.Text="{Binding XXX, Converter={converter:EnumDescriptionConverter}}"
    ///　値が変更されるとConvert＞ConvertBack＞Convertを呼ばれる。
    /// </example>
    public class EnumDescriptionConverter : EnumConverter
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="type">対象となる列挙型</param>
        public EnumDescriptionConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// 指定の列挙型のDescriptionに変換する
        /// </summary>
        /// <param name="context">コンテキスト</param>
        /// <param name="culture">カルチャー</param>
        /// <param name="value">変換したい値</param>
        /// <param name="destinationType">変換後の型</param>
        /// <returns>変換した値</returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // Looks up the public field named by the value's text. A value with no single
                    // matching name, such as a combination of flags or an undefined number, finds
                    // no field and ends in the empty string below.
                    FieldInfo fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        // An attribute with an empty description counts as no attribute, so the
                        // member name is shown.
                        return ((attributes.Length > 0) && (!string.IsNullOrEmpty(attributes[0].Description))) ? attributes[0].Description : value.ToString();
                    }
                }

                return string.Empty;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
