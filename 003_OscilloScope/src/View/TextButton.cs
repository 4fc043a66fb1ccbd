/*
 * Extends Button with a CornerRadius dependency property and moves the system cursor off the
 * button after touch input, so the button does not stay in its mouse-over state. When
 * IsRemoveTouchOver is true at Loaded, each TouchUp records the mouse position and queues
 * CheckIsMouseOver at Input priority. That check moves the cursor to the window's top-left screen
 * point and requeues itself while the pointer is still where the touch ended and over the button;
 * otherwise it resets the recorded point.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace OscilloScope.View
{
    public class TextButton : Button
    {
        public static readonly DependencyProperty CornerRadiusProperty;

        static TextButton ()
        {
            // Default radius is 0; the style key override makes a theme style keyed on TextButton
            // apply instead of the plain Button style.
            CornerRadiusProperty = DependencyProperty.Register("CornerRadius",
                typeof(CornerRadius), typeof(TextButton),
                new UIPropertyMetadata(new CornerRadius(0)));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextButton),
                new FrameworkPropertyMetadata(typeof(TextButton)));
        }
        /// <summary>
        /// Infinity never equals a real mouse position, so the check in CheckIsMouseOver fails
        /// until a TouchUp has recorded one.
        /// </summary>
        private Point _touchupPoint = new Point (double.PositiveInfinity, double.PositiveInfinity); 
        /// <summary>
        /// タッチ操作でマウスオーバー状態を外すかどうか
        /// </summary>
        public bool IsRemoveTouchOver { get; set; } = true;
        // コンストラクタ
        public TextButton ()
        {
            Loaded += (sender, e) => {
                // The flag is read when Loaded fires, so setting it to false afterwards does not
                // remove a handler already attached.
                if (this.IsRemoveTouchOver) {
                    this.TouchUp += (sender2, e2) => {
                        _touchupPoint = Mouse.GetPosition (this);
                        this.Dispatcher.BeginInvoke (new Action (CheckIsMouseOver), DispatcherPriority.Input);
                    };
                }
            };
        }

        /// <summary>
        /// ボタンの角丸の大きさ(CornerRadiusで設定)
        /// </summary>
        public CornerRadius CornerRadius {        // CornerRadius値の取得
            get
            {
                return (CornerRadius)GetValue(CornerRadiusProperty);
            }
            set       // CornerRadius値の設定
            {
                SetValue(CornerRadiusProperty, value);
            }
        }

        private void CheckIsMouseOver ()
        {
            if (Mouse.GetPosition (this) == _touchupPoint && this.IsMouseOver) {
                // カーソルを移動させる
                Point p = Window.GetWindow (this).PointToScreen (new Point (0, 0));
                WindowsAPI.SetCursorPos ((int)p.X, (int)p.Y);
                this.Dispatcher.BeginInvoke (new Action (CheckIsMouseOver), DispatcherPriority.Input);
            }
            else{
                _touchupPoint = new Point (double.PositiveInfinity, double.PositiveInfinity);
            }
        }

        /// <summary>
        /// 参考 https://stackoverflow.com/questions/2416748/how-do-you-simulate-mouse-movement
        /// </summary>
        private static class WindowsAPI
        {
            [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetCursorPos")]
            public static extern bool SetCursorPos(int x, int y);
        }
    }
}
