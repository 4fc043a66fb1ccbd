/*
 * Adds an attached Background brush that affects a control only inside a designer. When the value
 * changes on a Control in design mode, the brush is copied to Control.Background. At run time the
 * value is stored but has no visible effect.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AppFramework.Wpf.UI.Design
{
    /// <summary>
    /// WpfUIライブラリでプロパティ設定用の添付プロパティをまとめたクラスです。
    /// </summary>
    public class DesignModeProperties : DependencyObject
    {
        #region Properties

        /// <summary>
        /// Background
        /// </summary>
        public static readonly DependencyProperty BackgroundProperty =
            DependencyProperty.RegisterAttached(
                "Background",
                typeof(Brush),
                typeof(DesignModeProperties),
                new UIPropertyMetadata(Brushes.Transparent, OnBackgroundChanged)
            );

        #region GetMethods
        public static Brush GetBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(BackgroundProperty);
        }
        #endregion // GetMethods

        #region SetMethods
        public static void SetBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(BackgroundProperty, value);
        }
        #endregion // SetMethods
        #endregion // Properties

        #region Callbacks
        private static void OnBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Outside a designer this check is false, so the brush is stored but never applied.
            if (DesignerProperties.GetIsInDesignMode(d)) {
                // Elements that are not Controls have no Background property here and are skipped.
                if (d is Control control) {
                    // If the new value is null, it is not applied, and the control keeps the brush
                    // it had before. Because the callback runs only on a change, setting the
                    // default Transparent value does not trigger it.
                    if (e.NewValue is Brush brush) { 
                        control.Background = brush;
                    }
                }
            }
        }
        #endregion // Callbacks
    }
}
