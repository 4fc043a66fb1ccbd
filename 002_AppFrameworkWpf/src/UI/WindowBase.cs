/*
 * Base window that adjusts Win32 window styles and routes native messages to an overridable
 * WndProc. When the source is initialized, it removes the system menu or the icon according to
 * ShowSystemMenu and ShowIcon, then hooks the HwndSource. When a close proceeds, it restores any
 * RenderMode it changed and removes the hook. The constructors wire Loaded, Unloaded and
 * DataContextChanged to virtual methods so subclasses override instead of subscribing.
 * ShowSystemMenu and ShowIcon are read only in OnSourceInitialized, so they must be set before the
 * window is first shown.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI
{
    /// <summary>
    /// ウィンドウの基底クラスです。
    /// </summary>
    public abstract class WindowBase : Window
    {
        #region Definition

        /// <summary>
        /// The Windows APIs.
        /// </summary>
        protected static class WindowsAPI
        {
            #region Definition

            #region structure

            /// <summary>
            /// 矩形を定義するための構造体です。
            /// </summary>
            internal struct RECT
            {
                /// <summary>
                /// 左端のX座標です。
                /// </summary>
                public int left;

                /// <summary>
                /// 上端のY座標です。
                /// </summary>
                public int top;

                /// <summary>
                /// 右端のX座標です。
                /// </summary>
                public int right;

                /// <summary>
                /// 下端のY座標です。
                /// </summary>
                public int bottom;

                /// <summary>
                /// 矩形の左上の座標、幅、高さを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(int x, int y, int width, int height)
                {
                    // The arguments are position and size, not four edges. For example, RECT(10,
                    // 20, 100, 50) gives right 110 and bottom 70. The fields keep the Win32 left,
                    // top, right, bottom order that GetWindowRect fills.
                    left = x;
                    top = y;
                    right = left + width;
                    bottom = top + height;
                }

                /// <summary>
                /// 幅と高さを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(int width, int height) : this(0, 0, width, height) { }

                /// <summary>
                /// 位置と大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(System.Drawing.Point pos, System.Drawing.Size size) : this(pos.X, pos.Y, size.Width, size.Height) { }
                
                /// <summary>
                /// 大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(System.Drawing.Size size) : this(0, 0, size.Width, size.Height) { }

                /// <summary>
                /// 位置と大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(System.Drawing.Rectangle rect) : this(rect.X, rect.Y, rect.Width, rect.Height) { }

                /// <summary>
                /// 位置と大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(Point pos, Size size) : this((int)pos.X, (int)pos.Y, (int)size.Width, (int)size.Height) { }

                /// <summary>
                /// 大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(Size size) : this(0, 0, (int)size.Width, (int)size.Height) { }

                /// <summary>
                /// 位置と大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(Rect rect) : this((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height) { }

                /// <summary>
                /// 位置と大きさを指定して、<see cref="RECT"/>構造体の新しいインスタンスを初期化します。
                /// </summary>
                public RECT(Int32Rect rect) : this(rect.X, rect.Y, rect.Width, rect.Height) { }

                /// <summary>
                /// 幅を取得・設定します。
                /// </summary>
                public int Width
                {
                    get { return right - left; }

                    // Setting Width moves only the right edge, and negative values are clamped to
                    // zero. For example, Width = -5 leaves right equal to left.
                    set { right = left + Math.Max(value, 0); }
                }

                /// <summary>
                /// 高さを取得・設定します。
                /// </summary>
                public int Height
                {
                    get { return bottom - top; }
                    
                    // Setting Height moves only the bottom edge, with the same clamp at zero.
                    set { bottom = top + Math.Max(value, 0); }
                }
            }

            #endregion // structure

            #region constant

            internal const int WM_SYSCOMMAND = 0x112;
            internal const int WM_SETICON    = 0x0080;
            internal const int WM_SYSKEYDOWN = 0x104;
            internal const int WM_DISPLAYCHANGE = 0x7e;

            /// <summary>
            /// GWL_STYLE and GWL_EXSTYLE are the indices that GetWindowLong and SetWindowLong use
            /// to read and write the normal and extended style words.
            /// </summary>
            internal const int GWL_STYLE = -16;
            internal const int WS_SYSMENU = 0x80000;
            internal const int WS_MINIMIZEBOX = 0x20000;
            internal const int WS_MAXIMIZEBOX = 0x10000;
            internal const int GWL_EXSTYLE = -20;
            internal const int WS_EX_DLGMODALFRAME = 0x1;

            internal const int SWP_NOSIZE     = 0x0001;
            internal const int SWP_NOMOVE     = 0x0002;
            internal const int SWP_NOZORDER   = 0x0004;
            internal const int SWP_NOACTIVATE = 0x0010;
            internal const int SWP_FRAMECHANGED = 0x0020;

            /// <summary>
            /// SC_ values are system menu command identifiers. EnableCloseBox passes SC_CLOSE as
            /// the menu item to change.
            /// </summary>
            internal const uint SC_SIZE = 0xF000;
            internal const uint SC_MOVE = 0xF010;
            internal const uint SC_MINIMIZE = 0xF020;
            internal const uint SC_MAXIMIZE = 0xF030;
            internal const uint SC_NEXTWINDOW = 0xF040;
            internal const uint SC_PREVWINDOW = 0xF050;
            internal const uint SC_CLOSE = 0xF060;
            internal const uint SC_VSCROLL = 0xF070;
            internal const uint SC_HSCROLL = 0xF080;
            internal const uint SC_MOUSEMENU = 0xF090;
            internal const uint SC_KEYMENU = 0xF100;
            internal const uint SC_RESTORE = 0xF120;
            internal const uint SC_TASKLIST = 0xF130;
            internal const uint SC_SCREENSAVE = 0xF140;
            internal const uint SC_HOTKEY = 0xF150;
            internal const uint SC_DEFAULT = 0xF160;
            internal const uint SC_MONITORPOWER = 0xF170;
            internal const uint SC_CONTEXTHELP = 0xF180;

            /// <summary>
            /// MF_BYCOMMAND and MF_ENABLED are both zero, so passing MF_ENABLED or MF_GRAYED alone
            /// still identifies the item by command id, not by position.
            /// </summary>
            internal const uint MF_BYCOMMAND = 0x00000;
            internal const uint MF_ENABLED = 0x00000;
            internal const uint MF_GRAYED = 1;
            internal const uint MF_DISABLED = 2;

            internal const int VK_F4 = 0x73;
            #endregion // constant

            #endregion // Definition

            #region functions

            [DllImport("user32.dll")]
            internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

            [DllImport("user32.dll")]
            internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

            [DllImport("user32.dll")]
            internal static extern bool SetWindowPos(
                IntPtr hWnd,
                IntPtr hwndInsertAfter,
                int x,
                int y,
                int width,
                int height,
                uint flags
            );

            [DllImport("user32.dll")]
            internal static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);
            

            [DllImport("user32.dll")]
            internal static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

            /// <summary>
            /// When bRevert is false, GetSystemMenu returns the window's own modifiable copy of the
            /// system menu.
            /// </summary>
            [DllImport("user32.dll")]
            internal static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

            [DllImport("user32.dll")]
            internal static extern uint EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);
            #endregion // functions
        }

        #endregion // Definition

        #region DependencyProperties

        /// <summary>
        /// <see cref="ShowSystemMenu"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowSystemMenuProperty =
            DependencyProperty.Register(nameof(ShowSystemMenu), typeof(bool), typeof(WindowBase),
                new UIPropertyMetadata(true));

        /// <summary>
        /// <see cref="ShowIcon"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty =
            DependencyProperty.Register(nameof(ShowIcon), typeof(bool), typeof(WindowBase),
                new UIPropertyMetadata(true));

        #endregion // DependencyProperties

        #region Fields

        /// <summary>
        /// The hook delegate is held in a field so that the same instance can be passed to
        /// RemoveHook and is not collected while native code uses it. Null means no hook is
        /// installed.
        /// </summary>
        System.Windows.Interop.HwndSourceHook _wndProc = null;
        /// <summary>
        /// This holds the render mode from before the first change made through RenderMode. Null
        /// means RenderMode was never changed.
        /// </summary>
        System.Windows.Interop.RenderMode? _orgRenderMode = null;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// <see cref="WindowBase"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public WindowBase()
            : base()
        {
            // Setting both properties to true explicitly makes them local values. Local values
            // take precedence over values from a style, although XAML attributes on the derived
            // window are applied after this constructor.
            this.SetEventHandler();

            this.ShowSystemMenu = true;
            this.ShowIcon = true;
        }

        /// <summary>
        /// 所有者のウィンドウを指定して、<see cref="WindowBase"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public WindowBase(Window owner)
        {
            this.SetEventHandler();
            // Setting Owner here lets a WPF owner be given at construction instead of afterwards.
            this.Owner = owner;

            this.ShowSystemMenu = true;
            this.ShowIcon = true;
        }

        /// <summary>
        /// 所有者のハンドルを指定して、<see cref="WindowBase"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public WindowBase(IntPtr hwnd)
        {
            this.SetEventHandler();
            // WindowInteropHelper.Owner sets a native owner handle, for parents that are not WPF
            // windows. Such a native owner is not reflected in the Owner property.
            var owner = new WindowInteropHelper(this);
            owner.Owner = hwnd;

            this.ShowSystemMenu = true;
            this.ShowIcon = true;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// ウィンドウのメニューの使用有無を取得・設定します。
        /// </summary>
        public bool ShowSystemMenu
        {
            get { return (bool)this.GetValue(ShowSystemMenuProperty); }
            set { this.SetValue(ShowSystemMenuProperty, value); }
        }

        /// <summary>
        /// ウィンドウのアイコンの使用有無を取得・設定します。
        /// </summary>
        public bool ShowIcon
        {
            get { return (bool)this.GetValue(ShowIconProperty); }
            set { this.SetValue(ShowIconProperty, value); }
        }

        public RenderMode RenderMode
        {
            get {
                // This needs the window's HwndSource, so it works only after the source is
                // initialized. Before that, source is null and dereferencing it throws.
                var source = PresentationSource.FromVisual(this) as HwndSource;
                return source.CompositionTarget.RenderMode;
            }
            set {
                var source = PresentationSource.FromVisual(this) as HwndSource;
                var target = source.CompositionTarget;
                if (target.RenderMode != value) {
                    // Only the first original mode is kept. After several changes, OnClosing still
                    // restores the mode the window started with.
                    if (_orgRenderMode == null) {
                        _orgRenderMode = target.RenderMode;
                    }
                    target.RenderMode = value;
                }
            }
        }


        #endregion // Properties

        #region Events

        /// <summary>
        /// ソース初期化イベントのメソッド
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var helper = new WindowInteropHelper(this);
            var hWnd = helper.Handle;

            // Removing WS_SYSMENU also removes the caption icon and buttons. Because of the
            // else-if, ShowIcon is not examined when the system menu is hidden.
            if (!ShowSystemMenu) {
                var windowStyle = WindowsAPI.GetWindowLong(hWnd, WindowsAPI.GWL_STYLE);
                windowStyle = windowStyle & ~WindowsAPI.WS_SYSMENU;
                _ = WindowsAPI.SetWindowLong(hWnd, WindowsAPI.GWL_STYLE, windowStyle);
            }
            else if (!ShowIcon) {
                // Adding the dialog-modal frame and clearing both the small (0) and big (1) icons
                // through WM_SETICON removes the caption icon. SetWindowPos with SWP_FRAMECHANGED
                // then redraws the frame without moving, resizing or reordering the window.
                var windowStyle = WindowsAPI.GetWindowLong(hWnd, WindowsAPI.GWL_EXSTYLE);
                WindowsAPI.SetWindowLong(hWnd, WindowsAPI.GWL_EXSTYLE, windowStyle | WindowsAPI.WS_EX_DLGMODALFRAME);
                WindowsAPI.SendMessage(hWnd, WindowsAPI.WM_SETICON, new IntPtr(0), IntPtr.Zero);
                WindowsAPI.SendMessage(hWnd, WindowsAPI.WM_SETICON, new IntPtr(1), IntPtr.Zero);
                WindowsAPI.SetWindowPos(hWnd, IntPtr.Zero, 0, 0, 0, 0, WindowsAPI.SWP_NOSIZE | WindowsAPI.SWP_NOMOVE | WindowsAPI.SWP_NOZORDER | WindowsAPI.SWP_FRAMECHANGED);
            }

            // The hook is added only after the style edits, once the handle exists. HookWndProc
            // ignores a second request while a hook is present.
            this.HookWndProc(true);
        }

        /// <summary>
        /// Closingイベントのメソッド
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The base call runs first so that Closing handlers can cancel. Cleanup happens only
            // when the close actually proceeds.
            base.OnClosing(e);

            if (!e.Cancel) {
                if (this._orgRenderMode != null) {
                    var source = PresentationSource.FromVisual(this) as HwndSource;
                    // The original mode is written back only when it differs from the current one.
                    if (source.CompositionTarget.RenderMode != _orgRenderMode) {
                        source.CompositionTarget.RenderMode = _orgRenderMode.Value;
                        _orgRenderMode = null;
                    }
                }
                // Removing the hook here means WndProc is no longer called once closing has been
                // accepted.
                this.HookWndProc(false);
            }
        }

        /// <summary>
        /// Loadedイベントのメソッド
        /// </summary>
        protected virtual void OnLoaded(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// Unloadedイベントのメソッド
        /// </summary>
        protected virtual void OnUnloaded(object sender, RoutedEventArgs e) { }

        /// <summary>
        /// DataContextChangedイベントのメソッド
        /// </summary>
        protected virtual void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e) { }

        protected virtual void OnAddDefaultTriggerActions(TriggerActionCollection actions)
        {

        }

        /// <summary>
        /// The default returns zero and leaves handled false, so WPF processes every message
        /// normally. An override sets handled to true to consume a message, and its return value
        /// then becomes the message result.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        private IntPtr WndProcInternal(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // This private adapter matches the HwndSourceHook signature and dispatches to the
            // virtual WndProc, so overrides are reached through one delegate.
            return WndProc(hwnd, msg, wParam, lParam, ref handled);
        }
        #endregion // Events

        #region Methods

        public void EnableCloseBox(bool enable)
        {
            // This needs a window handle, so it has an effect only after the source is
            // initialized. Before that, the handle is zero.
            var helper = new WindowInteropHelper(this);
            var hSysMenu = WindowsAPI.GetSystemMenu(helper.Handle, false);
            // Graying the Close item in the system menu also disables the caption close button;
            // passing true enables it again.
            WindowsAPI.EnableMenuItem(hSysMenu, WindowsAPI.SC_CLOSE, enable ? WindowsAPI.MF_ENABLED : WindowsAPI.MF_GRAYED);
        }

        public void SetFullScreenMode(bool fullScreen)
        {
            // Full screen means WindowStyle None plus Maximized. Leaving full screen restores
            // SingleBorderWindow and Normal and does not remember the window's earlier state.
            if (fullScreen) {
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;
            }
            else {
                this.WindowStyle = WindowStyle.SingleBorderWindow;
                this.WindowState = WindowState.Normal;
            }
        }


        /// <summary>
        /// イベント・ハンドラを設定します。
        /// </summary>
        private void SetEventHandler()
        {
            // Every constructor calls this method once, so each event forwards to its virtual
            // method exactly once per window.
            this.Loaded += (sender, e) => { this.OnLoaded(sender, e); };
            this.Unloaded += (sender, e) => { this.OnUnloaded(sender, e); };
            this.DataContextChanged += (sender, e) => { this.OnDataContextChanged(sender, e); };
        }

        /// <summary>
        /// ソース処理をフックまたはフック解除します。
        /// </summary>
        /// <param name="hook">trueの場合はフック、falseの場合はフック解除</param>
        private void HookWndProc(bool hook)
        {
            var helper = new WindowInteropHelper(this);
            // HwndSource.FromHwnd needs a live handle. This method is called only from
            // OnSourceInitialized and OnClosing, when the handle exists.
            var source = HwndSource.FromHwnd(helper.Handle);

            if (hook) {
                // The null checks make adding and removing idempotent, so a repeated call cannot
                // add a second hook or remove one that is absent.
                if (_wndProc == null) {
                    _wndProc = new HwndSourceHook(this.WndProcInternal);
                    source.AddHook(_wndProc);
                }
            }
            else {
                if (_wndProc != null) {
                    source.RemoveHook(_wndProc);
                    _wndProc = null;
                }
            }
        }


        #endregion // Methods
    }
}
