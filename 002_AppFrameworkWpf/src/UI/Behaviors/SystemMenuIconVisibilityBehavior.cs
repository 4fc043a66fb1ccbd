/*
 * Removes the icon from a window's caption bar when IsVisible is false, which is the default. On
 * SourceInitialized it adds the dialog-modal-frame extended style and clears both the small and
 * the large icon. It then tells the window its frame changed so the caption is redrawn. Setting
 * IsVisible to true leaves the window as it is.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// ウィンドウのシステムメニューのアイコン表示/非表示を制御する Behavior。
    /// </summary>
    public class SystemMenuIconVisibilityBehavior : Behavior<Window>
    {
        #region Constructors

        public SystemMenuIconVisibilityBehavior()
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
                // The handle is valid here because SourceInitialized fires after the Win32 window
                // is created.
                var hWnd = new WindowInteropHelper(AssociatedObject).Handle;

                var extendedStyle = WindowsAPI.GetWindowLong(hWnd, WindowsAPI.GWL_EXSTYLE);
                // The extended style is read, then written back with the dialog-frame bit added,
                // which keeps the other extended bits.
                WindowsAPI.SetWindowLong(hWnd, WindowsAPI.GWL_EXSTYLE, extendedStyle | WindowsAPI.WS_EX_DLGMODALFRAME);
                // Both the small and the large icon are cleared with a zero handle. The caption
                // then shows no icon together with the dialog frame.
                WindowsAPI.SendMessage(hWnd, WindowsAPI.WM_SETICON, new IntPtr(0) /*ICON_SMALL*/, IntPtr.Zero);
                WindowsAPI.SendMessage(hWnd, WindowsAPI.WM_SETICON, new IntPtr(1) /*ICON_BIG*/, IntPtr.Zero);
                // With zero position and size and the NOSIZE, NOMOVE, NOZORDER and NOACTIVATE
                // flags, only SWP_FRAMECHANGED has an effect: the window keeps its place, size and
                // order and recalculates its frame.
                WindowsAPI.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, WindowsAPI.SWP_NOSIZE | WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE | WindowsAPI.SWP_FRAMECHANGED);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// アイコンの表示有無
        /// </summary>
        public bool IsVisible { get; set; }

        #endregion

        #region WindowsAPI

        /// <summary>
        /// The user32 declarations and the style and message constants used by the handler.
        /// </summary>
        private static class WindowsAPI
        {
            public const int WM_SETICON = 0x0080;
            public const int GWL_EXSTYLE = -20;
            public const int WS_EX_DLGMODALFRAME = 0x0001;
            public const int SWP_NOSIZE = 0x0001;
            public const int SWP_NOMOVE = 0x0002;
            public const int SWP_NOZORDER = 0x0004;
            public const int SWP_NOACTIVATE = 0x0010;
            public const int SWP_FRAMECHANGED = 0x0020;

            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

            [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
            public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

            [DllImport("user32.dll", EntryPoint = "SendMessage")]
            public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);
        }

        #endregion
    }
}
