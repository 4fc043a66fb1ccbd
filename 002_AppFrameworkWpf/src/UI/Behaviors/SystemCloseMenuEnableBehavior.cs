/*
 * Grays the Close item of a window's system menu when IsEnabled is false, which is the default.
 * The change is made once, when SourceInitialized fires and the window handle exists. Setting
 * IsEnabled to true means nothing is done, and nothing re-enables the item later. The nested
 * WindowsAPI class holds the user32 declarations and menu constants it uses.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// ウィンドウの閉じるメニューの有効無効を制御する Behavior。
    /// </summary>
    public class SystemCloseMenuEnableBehavior : Behavior<Window>
    {
        #region Constructors

        public SystemCloseMenuEnableBehavior()
        {
        }

        #endregion

        #region Methods

        protected override void OnAttached()
        {
            base.OnAttached();

            // The handle used by GetSystemMenu exists only from SourceInitialized on.
            AssociatedObject.SourceInitialized += Window_SourceInitialized;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            AssociatedObject.SourceInitialized -= Window_SourceInitialized;
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            if (!IsEnabled)
            {
                // The menu is only ever grayed here. The enable branch of EnableCloseBox is not
                // reached from this handler.
                EnableCloseBox(false);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// ウィンドウの閉じるメニューの有効無効
        /// </summary>
        public bool IsEnabled { get; set; }

        #endregion

        #region Helpers

        private void EnableCloseBox(bool enable)
        {
            // GetSystemMenu with bRevert false returns the window's own menu for changing.
            // SC_CLOSE is given as a command ID, since MF_BYCOMMAND is zero. Graying SC_CLOSE also
            // grays the close button on the caption bar.
            WindowsAPI.EnableMenuItem(WindowsAPI.GetSystemMenu(new WindowInteropHelper(AssociatedObject).Handle, false), WindowsAPI.SC_CLOSE, enable ? WindowsAPI.MF_ENABLED : WindowsAPI.MF_GRAYED);
        }

        #endregion

        #region WindowsAPI

        /// <summary>
        /// Win32 system-command IDs and menu flags, plus the two user32 entry points used.
        /// </summary>
        private static class WindowsAPI
        {
            public const uint SC_SIZE = 0xF000;
            public const uint SC_MOVE = 0xF010;
            public const uint SC_MINIMIZE = 0xF020;
            public const uint SC_MAXIMIZE = 0xF030;
            public const uint SC_NEXTWINDOW = 0xF040;
            public const uint SC_PREVWINDOW = 0xF050;
            public const uint SC_CLOSE = 0xF060;
            public const uint SC_VSCROLL = 0xF070;
            public const uint SC_HSCROLL = 0xF080;
            public const uint SC_MOUSEMENU = 0xF090;
            public const uint SC_KEYMENU = 0xF100;
            public const uint SC_RESTORE = 0xF120;
            public const uint SC_TASKLIST = 0xF130;
            public const uint SC_SCREENSAVE = 0xF140;
            public const uint SC_HOTKEY = 0xF150;
            public const uint SC_DEFAULT = 0xF160;
            public const uint SC_CONTEXTHELP = 0xF180;
            public const uint SC_MONITORPOWER = 0xF170;

            public const uint MF_BYCOMMAND = 0x0;
            /// <summary>
            /// MF_ENABLED and MF_BYCOMMAND are both zero, so the enable case adds no flag.
            /// </summary>
            public const uint MF_ENABLED = 0x0;
            public const uint MF_GRAYED = 0x1;
            public const uint MF_DISABLED = 0x2;

            [DllImport("user32.dll", EntryPoint = "GetSystemMenu")]
            public static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll", EntryPoint = "EnableMenuItem")]
            public static extern uint EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
        }

        #endregion
    }
}
