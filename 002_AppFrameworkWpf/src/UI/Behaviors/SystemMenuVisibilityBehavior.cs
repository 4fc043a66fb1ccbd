/*
 * Removes a window's system menu when IsVisible is false, which is the default. On
 * SourceInitialized the WS_SYSMENU bit is cleared from the window style. Without that bit the
 * caption shows no system menu and none of its minimize, maximize or close buttons. Setting
 * IsVisible to true leaves the style untouched.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// ウィンドウのシステムメニューの表示/非表示を制御する Behavior。
    /// </summary>
    public class SystemMenuVisibilityBehavior : Behavior<Window>
    {
        #region Constructors
        
        public SystemMenuVisibilityBehavior()
        {
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.SourceInitialized += Window_SourceInitialized;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SourceInitialized -= Window_SourceInitialized;
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            if (!IsVisible)
            {
                var hWnd = new WindowInteropHelper(AssociatedObject).Handle;

                // The current style is read and only the WS_SYSMENU bit is cleared, so every other
                // style bit is kept.
                var style = WindowsAPI.GetWindowLong(hWnd, WindowsAPI.GWL_STYLE);
                style &= ~WindowsAPI.WS_SYSMENU;

                WindowsAPI.SetWindowLong(hWnd, WindowsAPI.GWL_STYLE, style);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// 表示有無
        /// </summary>
        public bool IsVisible { get; set; }

        #endregion

        #region WindowsAPI

        private static class WindowsAPI
        {
            /// <summary>
            /// GWL_STYLE selects the ordinary window style, not the extended style used by the icon
            /// behavior.
            /// </summary>
            public const int GWL_STYLE = -16;
            public const int WS_SYSMENU = 0x80000;

            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
        }

        #endregion
    }
}
