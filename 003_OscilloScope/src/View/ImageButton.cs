/*
 * Button that carries four image properties for the normal, disabled, hover and pressed states,
 * and works around a touch leaving the control looking hovered. After a touch ends, it records the
 * mouse position and posts CheckIsMouseOver at input priority. While the pointer still sits at
 * that point over the button, the check moves the system cursor to the window's top-left screen
 * corner and checks again; otherwise it clears the stored point.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace OscilloScope.View
{
	/// <summary>
	/// イメージボタンコントロール
	/// </summary>
	public class ImageButton : Button
	{
		#region DependencyProperty
		/// 通常画像リソース
		public static readonly DependencyProperty NormalImageProperty;

		/// 非活性画像リソース
		public static readonly DependencyProperty DisableImageProperty;
		/// カーソルが重なっている時の画像リソース
		public static readonly DependencyProperty HoverImageProperty;

		// 押された時の画像リソース
		public static readonly DependencyProperty PressImageProperty;

		/// カーソルの移動だけで再描画が入らないためのDP
		public bool IsRemoveTouchOver { get; set; } = true;

		// static
		static ImageButton()
		{
			NormalImageProperty = DependencyProperty.Register("NormalImage", typeof(ImageSource),
				typeof(ImageButton), new UIPropertyMetadata(null));

			DisableImageProperty = DependencyProperty.Register("DisableImage", typeof(ImageSource),
				typeof(ImageButton), new UIPropertyMetadata(null));

			HoverImageProperty = DependencyProperty.Register("HoverImage", typeof(ImageSource),
				typeof(ImageButton), new UIPropertyMetadata(null));

			PressImageProperty = DependencyProperty.Register("PressImage", typeof(ImageSource),
				typeof(ImageButton), new UIPropertyMetadata(null));

			// Makes the control use a style keyed to ImageButton rather than Button's default
			// style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton),
				new FrameworkPropertyMetadata(typeof(ImageButton)));
		}
		#endregion

		/// <summary>
		/// Infinity marks that no touch is pending, since no real mouse position can equal it.
		/// </summary>
		Point _touchupPoint = new Point(double.PositiveInfinity, double.PositiveInfinity);

		public ImageButton()
		{
			Loaded += (sender, e) =>
			{
				// The flag is read once at Loaded, so it must be set before the control loads to
				// have any effect.
				if (IsRemoveTouchOver)
				{
					TouchUp += (sender2, e2) =>
					{
						_touchupPoint = Mouse.GetPosition(this); // マウス座標だけとれない場合があるためタッチ時の座標だけとっておく

						// 一回だけでは大体マウス座標がとれないため、マウス座標がとれるまでタッチしていると扱う
						Dispatcher.BeginInvoke(CheckIsMouseOver, DispatcherPriority.Input);
					};

				}
			};
		}

		// --------------------------------------------------------------
		#region プロパティ宣言
		// --------------------------------------------------------------
		/// <summary> 通常画像 </summary>
		public ImageSource NormalImage
		{
			get { return (ImageSource)this.GetValue(NormalImageProperty); }
			set { this.SetValue(NormalImageProperty, value); }
		}

		/// <summary> 非活性画像 </summary>
		public ImageSource DisableImage
		{
			get { return (ImageSource)this.GetValue(DisableImageProperty); }
			set { this.SetValue(DisableImageProperty, value); }
		}

		/// <summary> Hover画像 </summary>
		public ImageSource HoverImage
		{
			get { return (ImageSource)this.GetValue(HoverImageProperty); }
			set { this.SetValue(HoverImageProperty, value); }
		}

		/// <summary> Press画像 </summary>
		public ImageSource PressImage
		{
			get { return (ImageSource)this.GetValue(PressImageProperty); }
			set { this.SetValue(PressImageProperty, value); }
		}
		#endregion

		private void CheckIsMouseOver()
		{
			if (Mouse.GetPosition(this) == _touchupPoint && IsMouseOver) //Mouseがボタン上にいるか判定
			{
				// Screen coordinates of the owning window's origin, taken from PointToScreen of
				// (0,0).
				Point point = Window.GetWindow(this).PointToScreen(new Point(0, 0)); //ウィンドウの左上の座標

				// 0,0にカーソルを移動状態になる
				WindowsAPI.SetCursorPos((int)point.X, (int)point.Y);
				// Re-queued at input priority until the cursor has moved off the touch point or
				// left the button.
				Dispatcher.BeginInvoke(CheckIsMouseOver, DispatcherPriority.Input);
			}
			else
			{
				_touchupPoint = new Point(double.PositiveInfinity, double.PositiveInfinity);
			}
		}

		/// <summary> Windows API関係 </summary>
		static class WindowsAPI
		{
			/// <summary>
			/// カーソルの移動
			/// </summary>
			/// <param name="x">ｘ座標</param>
			/// <param name="y">ｙ座標</param>
			/// <returns>true:成功 false:失敗</returns>
			[DllImport("user32.dll")]
			public extern static bool SetCursorPos(int x, int y);
		}
	}
}
