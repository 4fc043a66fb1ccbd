/*
 * Resolves an image for XAML from a static IImageResourceContainer that every instance shares,
 * looking it up by the instance's ID. The container must be assigned before any markup that uses
 * this extension is loaded. An empty ID or design mode yields null instead of a lookup.
 */
using System;
using System.ComponentModel;
using AppFramework.Diagnostics;
using AppFramework.Wpf.Collections;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

#nullable enable
namespace AppFramework.Wpf.UI.Markup
{
    /// <summary>
    /// イメージ・リソースを提供するマークアップ拡張です。（IDをプロパティ値として使用）
    /// </summary>
    public class ImageResourceExtension : MarkupExtension
    {
        #region Properties

        /// <summary>
        /// IDを取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public string? ID { get; set; }

        /// <summary>
        /// コンテナを取得・設定します。
        /// </summary>
        [DefaultValue(null)]
        public static IImageResourceContainer? Container { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The parameterless form supports property syntax with ID=..., and the other constructor
        /// supports a positional ID argument.
        /// </summary>
        public ImageResourceExtension() : this(null) { }

        public ImageResourceExtension(string? id)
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
            // Returning null in the designer lets design surfaces render without a container being
            // configured.
            if (string.IsNullOrEmpty(this.ID) || DesignerInfo.IsDesignMode) {
                return null;
            }

            // A missing container throws, rather than returning null, so that a setup mistake
            // surfaces when the markup loads.
            if (ImageResourceExtension.Container == null) {
                throw new InvalidOperationException("Image resource container instance is not set.");
            }

            // An unknown ID throws ArgumentException during loading, and the message includes the
            // ID.
            if (!ImageResourceExtension.Container.TryGet(this.ID, out BitmapImage image)) {
                throw new ArgumentException("Not found image resource. (ID = " + this.ID + ")");
            }

            return image;
        }


        #endregion
    }
}
#nullable restore
