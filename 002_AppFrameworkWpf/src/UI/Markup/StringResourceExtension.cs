/*
 * Supplies strings to XAML by ID from a static IStringResourceContainer that all instances share,
 * with fallbacks. At run time with an ID, it looks up the container and falls back to the static
 * DefaultValue. Otherwise, including in the designer even when ID is set, it uses the instance's
 * Value, then DefaultValue. If none of these applies, loading the markup throws.
 */
using System;
using System.ComponentModel;
using AppFramework.Collections;
using AppFramework.Diagnostics;
using System.Windows.Markup;

#nullable enable
namespace AppFramework.Wpf.UI.Markup
{
    /// <summary>
    /// 文字列リソースを提供するマークアップ拡張です。（IDをプロパティ値として使用）
    /// </summary>
    public class StringResourceExtension : MarkupExtension
    {
        #region Properties

        /// <summary>
        /// IDを取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public string? ID { get; set; }

        /// <summary>
        /// リソース未設定の場合に使用する値を取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public string? Value { get; set; }

        /// <summary>
        /// コンテナを取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public static IStringResourceContainer? Container { get; set; }

        /// <summary>
        /// リソースが未設定の場合に使用する値を取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public static string? DefaultValue { get; set; }

        /// <summary>
        /// リソース未設定の場合に使用する値の採用有無を取得・設定します。
        /// </summary>
        [DefaultValue(false)]
        public static bool IsIgnoreValue { get; set; } = false;
        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless constructor allows ID=... property syntax, and the string overload
        /// takes a positional ID.
        /// </summary>
        public StringResourceExtension() : this(null) { }

        public StringResourceExtension(string? id)
        {
            this.ID = id;
        }

        #endregion

        #region Methods

        /// <summary>
        /// カスタマイズしたコンテンツを返します。
        /// </summary>
        public override object? ProvideValue(IServiceProvider serviceProvider)
        {
            // The lookup path runs only at run time with a non-empty ID. Everything else falls to
            // the else branch.
            if (!string.IsNullOrEmpty(this.ID) && !DesignerInfo.IsDesignMode) {
                if (StringResourceExtension.Container == null) {
                    throw new InvalidOperationException("String resource container instance is not set.");
                }

                // A missing ID falls back to the static DefaultValue and never to this instance's
                // Value.
                if (!StringResourceExtension.Container.TryGet(this.ID, out string text)) {
                    if (StringResourceExtension.DefaultValue != null) {
                        return StringResourceExtension.DefaultValue;
                    }
                    throw new ArgumentException("Not found string resource. (ID = " + this.ID + ")");
                }

                return text;
            }
            else {
                // The fallback order is: the instance's Value (unless IsIgnoreValue is set or
                // Value is empty), then DefaultValue. For example, in the designer with ID "A" and
                // Value "OK", the result is "OK". With Value empty and DefaultValue null, it
                // throws even though ID was set.
                if (!StringResourceExtension.IsIgnoreValue && !string.IsNullOrEmpty(this.Value)) {
                    return this.Value;
                }
                else if (StringResourceExtension.DefaultValue != null) {
                    return StringResourceExtension.DefaultValue;
                }
                throw new InvalidOperationException("Neither ID property nor Value property are set.");
            }
        }

        #endregion
    }
}
#nullable restore
