using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace AppFramework.Wpf.UI
{
    /// <summary>
    /// WPF用メッセージボックス。<see cref="System.Windows.MessageBox"/>のサブセットです。
    /// </summary>
    public sealed class MessageBox
    {
        /// <summary>
        /// Win32API
        /// </summary>
        private static class WindowsAPI
        {
            #region Definition

            #region Structure

            /// <summary>
            /// 矩形を定義するための構造体です。
            /// </summary>
            public struct RECT
            {
                /// <summary>
                /// 左端のX座標です。
                /// </summary>
                public int Left;

                /// <summary>
                /// 上端のY座標です。
                /// </summary>
                public int Top;

                /// <summary>
                /// 右端のX座標です。
                /// </summary>
                public int Right;

                /// <summary>
                /// 下端のY座標です。
                /// </summary>
                public int Bottom;

                /// <summary>
                /// 座標を指定して、RECT構造体のインスタンスを初期化します。
                /// </summary>
                /// <param name="left">left coordinate</param>
                /// <param name="top">top coordinate</param>
                /// <param name="right">right coordinate</param>
                /// <param name="bottom">bottom coordinate</param>
                public RECT(int left, int top, int right, int bottom)
                {
                    // Stores Win32 edges, not a size: Width and Height are derived as Right - Left
                    // and Bottom - Top, e.g. (100, 50, 400, 250) is 300 by 200.
                    this.Left = left;
                    this.Top = top;
                    this.Right = right;
                    this.Bottom = bottom;
                }

                /// <summary>
                /// 幅を取得します。
                /// </summary>
                public int Width { get { return this.Right - this.Left; } }

                /// <summary>
                /// 高さを取得します。
                /// </summary>
                public int Height { get { return this.Bottom - this.Top; } }
            }


            public struct CBT_CREATEWND
            {
                public IntPtr lpcs;
                public IntPtr hwndInsertAfter;
            }

            public struct CBTACTIVATESTRUCT
            {
                public bool fMouse;
                public IntPtr hWndActive;
            };

            /// <summary>
            /// Returns information about the message sent to a window procedure.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/ns-winuser-cwpretstruct"/>
            [StructLayout(LayoutKind.Sequential)]
            public struct CWPRETSTRUCT
            {
                /// <summary>
                /// Field order follows the Win32 CWPRETSTRUCT layout; PtrToStructure in HookProc
                /// reads this order, so it must not be rearranged.
                /// </summary>
                public IntPtr lResult;
                public IntPtr lParam;
                public IntPtr wParam;
                public uint message;
                public IntPtr hwnd;
            };

            #endregion // Structure

            #region Delegate

            /// <summary>
            /// Hook callback signature. The instance keeps the delegate in a field so it is not
            /// collected while the native hook still calls it.
            /// </summary>
            public delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

            #endregion // Delegate

            #region Constants

            public const uint WM_CREATE = 1;
            public const uint WM_DESTROY = 2;
            public const uint WM_ACTIVATE = 6;
            public const int WA_INACTIVE = 0;
            public const uint WM_CLOSE = 0x0010;

            /// <summary>
            /// Gets the handle to the application instance. 
            /// </summary>
            public const int GWL_HINSTANCE = -6;

            /// <summary>
            /// Installs a hook procedure that monitors the WH_CBT computer-based training (CBT) application. Before a CBT application activates, creates, destroys, minimizes, maximizes, moves, sizes, or completes another window, the system calls the WH_CBT hook procedure.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/winmsg/about-hooks"/>
            public const int WH_CBT = 5;

            /// <summary>
            /// Installs a hook procedure that receives notifications useful to an accessibility application after a window procedure has processed the message.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/winmsg/about-hooks"/>
            public const int WH_CALLWNDPROCRET = 12;

            /// <summary>
            /// A hook must only inspect the message when nCode is HC_ACTION or greater; below that
            /// it only forwards.
            /// </summary>
            public const int HC_ACTION = 0;

            public const int HCBT_MOVESIZE = 0;

            public const int HCBT_MINMAX = 1;

            public const int HCBT_QS = 2;

            public const int HCBT_CREATEWND = 3;

            public const int HCBT_DESTROYWND = 4;

            public const int HCBT_ACTIVATE = 5;

            public const int HCBT_CLICKSKIPPED = 6;

            public const int HCBT_KEYSKIPPED = 7;

            public const int HCBT_SYSCOMMAND = 8;

            public const int HCBT_SETFOCUS = 9;

            public const int SWP_NOSIZE = 0x0001;

            public const int SWP_NOZORDER = 0x0004;

            public const int SWP_NOACTIVATE = 0x0010;

            #endregion // Constants
            #endregion // Definition

            #region Functions

            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowLong(
                IntPtr hWnd,
                int nIndex
            );

            /// <summary>
            /// Retrieves the thread identifier of the calling thread.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/processthreadsapi/nf-processthreadsapi-getcurrentthreadid"/>
            [DllImport("kernel32.dll")]
            public static extern IntPtr GetCurrentThreadId();

            /// <summary>
            /// Installs an application-defined hook procedure into a hook chain.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/ja-jp/windows/win32/api/winuser/nf-winuser-setwindowshookexw"/>
            [DllImport("user32.dll")]
            public static extern IntPtr SetWindowsHookEx(
                int idHook,
                HOOKPROC lpfn,
                IntPtr hInstance,
                IntPtr threadId
            );

            /// <summary>
            /// Removes a hook procedure installed in a hook chain by the SetWindowsHookEx function.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/ja-jp/windows/win32/api/winuser/nf-winuser-unhookwindowshookex"/>
            [DllImport("user32.dll")]
            public static extern bool UnhookWindowsHookEx(
                IntPtr hHook
            );

            /// <summary>
            /// Passes the hook information to the next hook procedure in the current hook chain.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-callnexthookex"/>
            [DllImport("user32.dll")]
            public static extern IntPtr CallNextHookEx(
                IntPtr hHook,
                int nCode,
                IntPtr wParam,
                IntPtr lParam
            );

            /// <summary>
            /// Changes the size, position, and Z order of a child, pop-up, or top-level window.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-setwindowpos"/>
            [DllImport("user32.dll")]
            public static extern bool SetWindowPos(
                IntPtr hWnd,
                int hWndInsertAfter,
                int X,
                int Y,
                int cx,
                int cy,
                uint uFlags
            );

            /// <summary>
            /// Changes the position and dimensions of the specified window.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-movewindow"/>
            [DllImport("user32.dll")]
            public static extern int MoveWindow(
                IntPtr hWnd,
                int X,
                int Y,
                int nWidth,
                int nHeight,
                bool bRepaint
            );

            /// <summary>
            /// Retrieves the dimensions of the bounding rectangle of the specified window. 
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-getwindowrect"/>
            [DllImport("user32.dll")]
            public static extern bool GetWindowRect(
                IntPtr hWnd,
                out RECT lpRect
            );

            /// <summary>
            /// Returns a value that identifies the desktop window.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-getdesktopwindow"/>
            [DllImport("user32.dll")]
            public static extern IntPtr GetDesktopWindow();

            /// <summary>
            /// Sends the specified message to a window or windows.
            /// </summary>
            /// <see cref="https://docs.microsoft.com/en-us/windows/win32/api/winuser/nf-winuser-sendmessage"/>
            [DllImport("user32.dll", CharSet = CharSet.Auto)]
            public static extern IntPtr SendMessage(
                IntPtr hWnd,
                uint uMsg,
                IntPtr wParam,
                IntPtr lParam
            );

            #endregion // Functions
        }

        /// <summary>
        /// Owner used for centring; null means the box is centred on the desktop window.
        /// </summary>
        private Window _owner;
        private IntPtr _hHook = IntPtr.Zero;
        private IntPtr _hWnd = IntPtr.Zero;
        private WindowsAPI.HOOKPROC _hookProc = null;
        /// <summary>
        /// Only one box is tracked at a time: the latest constructed instance, cleared when its
        /// window is destroyed.
        /// </summary>
        private static MessageBox _instance = null;

        private MessageBox(Window owner)
        {
            // Replaces any previous instance; Show calls Close first so an earlier box is closed
            // before this one is tracked.
            _instance = this;
            _owner = owner;
        }

        /// <summary>
        /// メッセージボックスのデフォルトのキャプション（ウィンドウタイトル）を取得・設定します。
        /// </summary>
        public static string DefaultCaption
        {
            get;
            set;
        }

        /// <summary>
        /// メッセージボックスの表示位置を取得・設定します。
        /// </summary>
        public static Point? DisplayPosition
        {
            get;
            set;
        }

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        public static MessageBoxResult Show(
            Window owner,
            string text,
            string caption = null,
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.OK
        )
        {
            // Closes an open box first; if none is tracked this does nothing.
            Close();

            var messageBox = new MessageBox(owner);
            return messageBox.Show(text, caption, button, icon, defaultResult);
        }

        /// <summary>
        /// メッセージボックスを閉じます。
        /// </summary>
        public static void Close()
        {
            if (_instance != null) {
                // _hWnd stays zero until the box's first WM_ACTIVATE, so a close requested before
                // that sends WM_CLOSE to a zero handle.
                WindowsAPI.SendMessage(_instance._hWnd, WindowsAPI.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <param name="text">表示する文字列</param>
        /// <param name="caption">キャプション</param>
        /// <param name="button">使用するボタン</param>
        /// <param name="icon">アイコン</param>
        /// <param name="defaultResult">既定の結果</param>
        private MessageBoxResult Show(
            string text,
            string caption,
            MessageBoxButton button,
            MessageBoxImage icon,
            MessageBoxResult defaultResult
        )
        {
            // Kept in a field as well as passed to SetWindowsHookEx, so the delegate stays
            // reachable for as long as the hook exists.
            _hookProc = HookProc;
            var dwThreadId = IntPtr.Zero;
            // Thread-local WH_CALLWNDPROCRET hook: it sees messages after this thread's window
            // procedures handle them, including those of the box the standard MessageBox creates.
            _hHook = WindowsAPI.SetWindowsHookEx(WindowsAPI.WH_CALLWNDPROCRET, _hookProc, dwThreadId, WindowsAPI.GetCurrentThreadId());

            // An explicit caption wins; otherwise DefaultCaption is used, with an empty title when
            // both are null.
            if (caption == null)
                caption = DefaultCaption ?? string.Empty;

            return (_owner != null) ?
                System.Windows.MessageBox.Show(_owner, text, caption, button, icon, defaultResult) :
                System.Windows.MessageBox.Show(text, caption, button, icon, defaultResult);
        }

        /// <summary>
        /// フック・プロシージャ。（画面位置を変更します。）
        /// </summary>
        private IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            bool unhook = false;

            if (nCode >= WindowsAPI.HC_ACTION) {
                var cwp = (WindowsAPI.CWPRETSTRUCT)Marshal.PtrToStructure(lParam, typeof(WindowsAPI.CWPRETSTRUCT));

                if (cwp.message == WindowsAPI.WM_ACTIVATE) {
                    // Only the first activation is used for positioning, so a box the user has
                    // moved is not snapped back when it is reactivated. The window being
                    // deactivated gets WM_ACTIVATE too, with WA_INACTIVE in the low word of wParam.
                    if (_hWnd == IntPtr.Zero && ((long)cwp.wParam & 0xFFFF) != WindowsAPI.WA_INACTIVE) {
                        // Only need to do this for the first activation.
                        _hWnd = cwp.hwnd;
                        var p = GetDisplayPosition(_hWnd, DisplayPosition);
                        // SWP_NOSIZE, SWP_NOZORDER and SWP_NOACTIVATE move the box only, keeping
                        // its size, z-order and activation.
                        WindowsAPI.SetWindowPos(_hWnd, 0, (int)p.X, (int)p.Y, 0, 0, WindowsAPI.SWP_NOSIZE | WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_NOACTIVATE);

                    }
                }
                else if (cwp.message == WindowsAPI.WM_DESTROY) {
                    // Only the tracked box's destruction ends the hook; other windows destroyed on
                    // this thread are ignored.
                    if (_hWnd == cwp.hwnd) {
                        _hWnd = IntPtr.Zero;
                        _instance = null;
                        unhook = true;
                    }
                }
            }

            // The message is passed down the chain before unhooking, because _hHook must still be
            // valid for CallNextHookEx.
            var ret = WindowsAPI.CallNextHookEx(_hHook, nCode, wParam, lParam);

            if (unhook) {
                WindowsAPI.UnhookWindowsHookEx(_hHook);
                _hHook = IntPtr.Zero;
            }

            return ret;
        }

        /// <summary>
        /// Returns the top-left corner: DisplayPosition if set, otherwise centred on the owner (or
        /// the desktop), then clamped so the box does not extend past the summed screen size.
        /// </summary>
        private Point GetDisplayPosition(IntPtr hwnd, Point? dispPos)
        {
            Point res;
            WindowsAPI.GetWindowRect(hwnd, out WindowsAPI.RECT winRect);

            var ownerRect = new WindowsAPI.RECT();
            IntPtr ownerHwnd = IntPtr.Zero;
            if (_owner != null) {
                ownerHwnd = new System.Windows.Interop.WindowInteropHelper(_owner).Handle;
            }
            // The owner may have no handle yet, or none was given; the desktop window is the
            // fallback for centring.
            if (ownerHwnd == IntPtr.Zero) {
                ownerHwnd = WindowsAPI.GetDesktopWindow();
            }
            WindowsAPI.GetWindowRect(ownerHwnd, out ownerRect);

            var screenWidth = 0;
            var screenHeight = 0;
            var screens = System.Windows.Forms.Screen.AllScreens;

            // Sums the working areas of all screens; with two 1920x1040 monitors the limit is 3840
            // by 2080, whatever their arrangement.
            foreach (var screen in screens) {
                screenWidth += screen.WorkingArea.Width;
                screenHeight += screen.WorkingArea.Height;
            }

            if (dispPos == null) {
                // Centring example: owner (100,100)-(900,700) and a 300x200 box give (100 + 250,
                // 100 + 200) = (350, 300).
                res = new Point(
                    ownerRect.Left + ((ownerRect.Width - winRect.Width) / 2),
                    ownerRect.Top + ((ownerRect.Height - winRect.Height) / 2)
                );
            }
            else {
                res = dispPos.Value;
            }
            
            // Clamp example: X = 3700 with width 300 against 3840 becomes 3540. Only the right and
            // bottom edges are clamped, so negative values are left unchanged.
            if (res.X + winRect.Width > screenWidth)
                res.X = screenWidth - winRect.Width;
            if (res.Y + winRect.Height > screenHeight)
                res.Y = screenHeight - winRect.Height;

            return res;
        }
    }
}
