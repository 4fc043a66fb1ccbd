/*
 * Switches a Window between a borderless maximized layout and a normal single-border window
 * according to IsFullScreen. The value is applied in two places: once when the window raises
 * Loaded, and again each time the property changes while the behavior is attached. Changes made
 * before attachment are only recorded, and Loaded applies them.
 */
using System;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// フルスクリーンモード（標準品のタイトルバーなどを出さないフルスクリーン表示）のビヘイビアーです。
    /// </summary>
    public class FullScreenModeBehavior : Behavior<Window>
    {
        #region Properties

        /// <summary>
        /// IsFullScreen dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFullScreenProperty =
            DependencyProperty.Register(nameof(IsFullScreen), typeof(bool), typeof(FullScreenModeBehavior),
                new UIPropertyMetadata(false, OnIsFullScreenPropertyChanged));

        /// <summary>
        /// フルスクリーンを使用する場合はtrue、使用しない場合はfalseを取得・設定します。
        /// </summary>
        public bool IsFullScreen
        {
            get { return (bool)base.GetValue(IsFullScreenProperty); }
            set { base.SetValue(IsFullScreenProperty, value); }
        }
        #endregion

        #region Events

        /// <summary>
        /// アタッチ時の処理を行います。
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            // Loaded applies the value the property already holds, because the change callback
            // ignores changes made while no window is attached.
            this.AssociatedObject.Loaded += Window_Loaded;
        }

        /// <summary>
        /// デタッチ時の処理を行います。
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The Loaded handler is unsubscribed so that a detached behavior no longer reshapes
            // the window.
            this.AssociatedObject.Loaded -= Window_Loaded;
        }

        /// <summary>
        /// ウィンドウのロード時の処理を行います。
        /// </summary>
        private void Window_Loaded(object sender, EventArgs e)
        {
            this.SetFullScreenMode(this.IsFullScreen);
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// フルスクリーンモード変更時の処理を行います。
        /// </summary>
        private static void OnIsFullScreenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered only on this type, so d is always a
            // FullScreenModeBehavior here.
            var behavior = d as FullScreenModeBehavior;
            var fullscreen = (bool)e.NewValue;
            // Before attachment there is no window to change; the Loaded handler applies the value
            // later.
            if (behavior.AssociatedObject != null) {
                behavior.SetFullScreenMode(fullscreen);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// フルスクリーンモードのセットアップを行います。
        /// </summary>
        private void SetFullScreenMode(bool isFullscreen)
        {
            if (isFullscreen) {
                // WindowStyle None removes the title bar and border, and the window is then
                // maximized over the work area.
                this.AssociatedObject.WindowStyle = WindowStyle.None;
                this.AssociatedObject.WindowState = WindowState.Maximized;
            }
            else {
                // Turning full screen off always restores SingleBorderWindow and Normal. Any style
                // or state the window had before is not remembered.
                this.AssociatedObject.WindowStyle = WindowStyle.SingleBorderWindow;
                this.AssociatedObject.WindowState = WindowState.Normal;
            }
        }
        #endregion
    }
}
