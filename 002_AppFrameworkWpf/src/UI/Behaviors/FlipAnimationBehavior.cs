/*
 * Plays a flip-book animation on an Image by switching its Source through the bitmaps in Images.
 * When the image raises Initialized, CreateFlipAnimationStoryboard turns the list and the timing
 * properties into one keyframe storyboard and keeps it in _storyboard. When the image raises
 * Loaded, that storyboard is started. The timing properties and Images are read only while the
 * storyboard is built, so they must be set before the image initializes, and later changes have no
 * effect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Microsoft.Xaml.Behaviors;

namespace AppFramework.Wpf.UI.Behaviors
{
    /// <summary>
    /// イメージのパラパラ漫画アニメーション用のビヘイビアーです。
    /// </summary>
    public class FlipAnimationBehavior : Behavior<Image>
    {
        #region Properties

        /// <summary>
        /// FrameSpan dependency property.
        /// </summary>
        public static readonly DependencyProperty FrameSpanProperty =
            DependencyProperty.Register(nameof(FrameSpan), typeof(int), typeof(FlipAnimationBehavior),
                new UIPropertyMetadata(0));

        /// <summary>
        /// IsRepeat dependency property.
        /// </summary>
        public static readonly DependencyProperty IsRepeatProperty =
            DependencyProperty.Register(nameof(IsRepeat), typeof(bool), typeof(FlipAnimationBehavior),
                new UIPropertyMetadata(false));

        /// <summary>
        /// IsAutoReverse dependency property.
        /// </summary>
        public static readonly DependencyProperty IsAutoReverseProperty =
            DependencyProperty.Register(nameof(IsAutoReverse), typeof(bool), typeof(FlipAnimationBehavior),
                new UIPropertyMetadata(false));

        /// <summary>
        /// StartTimeOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty StartTimeOffsetProperty =
            DependencyProperty.Register(nameof(StartTimeOffset), typeof(int), typeof(FlipAnimationBehavior),
                new UIPropertyMetadata(0));

        /// <summary>
        /// パラパラ漫画で使用する画像リストを取得・設定します。
        /// </summary>
        public List<BitmapImage> Images { get; set; } = new List<BitmapImage>();

        /// <summary>
        /// フレーム間隔を取得・設定します。
        /// </summary>
        public int FrameSpan
        {
            get { return (int)base.GetValue(FrameSpanProperty); }
            set { base.SetValue(FrameSpanProperty, value); }
        }

        /// <summary>
        /// 繰り返し有無を取得・設定します。
        /// </summary>
        public bool IsRepeat
        {
            get { return (bool)base.GetValue(IsRepeatProperty); }
            set { base.SetValue(IsRepeatProperty, value); }
        }

        /// <summary>
        /// 自動反転の使用の有無を取得・設定します。
        /// </summary>
        public bool IsAutoReverse
        {
            get { return (bool)base.GetValue(IsAutoReverseProperty); }
            set { base.SetValue(IsAutoReverseProperty, value); }
        }

        /// <summary>
        /// 開始時間オフセット（ミリ秒）を取得・設定します。
        /// </summary>
        public int StartTimeOffset
        {
            get { return (int)base.GetValue(StartTimeOffsetProperty); }
            set { base.SetValue(StartTimeOffsetProperty, value); }
        }

        /// <summary>
        /// Built once in the Initialized handler. It stays null when Images is empty, and the
        /// Loaded handler allows for that.
        /// </summary>
        private Storyboard _storyboard;

        #endregion

        #region Events

        /// <summary>
        /// アタッチ時の処理を行います。
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // The storyboard is built here, not in OnAttached, so that values assigned after
            // attachment but before initialization are still picked up.
            this.AssociatedObject.Initialized += (object sender, EventArgs e) => {
                this._storyboard = this.CreateFlipAnimationStoryboard();
            };

            // The image is passed as the containing object, and it is also the storyboard's
            // target. Each Loaded event calls Begin again, which restarts the animation from its
            // first key time.
            this.AssociatedObject.Loaded += (object sender, RoutedEventArgs e) => {
                this._storyboard?.Begin(this.AssociatedObject);
            };
        }

        /// <summary>
        /// デタッチ時の処理を行います。
        /// </summary>
        protected override void OnDetaching()
        {
            base.OnDetaching();
        }
        #endregion

        private Storyboard CreateFlipAnimationStoryboard()
        {
            // With no images there is nothing to key, so no storyboard is made and the image keeps
            // whatever Source it already has.
            if (this.Images.Count == 0) {
                return null;
            }

            var objectAnimation = new ObjectAnimationUsingKeyFrames();
            // AutoReverse plays the keyframes backwards after the forward pass, so one cycle takes
            // twice the computed Duration.
            objectAnimation.AutoReverse = this.IsAutoReverse;
            // Without IsRepeat, the default repeat behavior runs a single cycle.
            if (this.IsRepeat) {
                objectAnimation.RepeatBehavior = RepeatBehavior.Forever; // 繰り返す
            }
            Storyboard.SetTarget(objectAnimation, this.AssociatedObject);
            // Each keyframe value is a BitmapImage assigned directly to Image.Source.
            Storyboard.SetTargetProperty(objectAnimation, new PropertyPath("Source"));

            // Key times start at the offset and advance by FrameSpan. For example, with
            // StartTimeOffset 100, FrameSpan 50 and three images, the frames key at 100, 150 and
            // 200 ms, and duration ends at 250 ms.
            TimeSpan duration = TimeSpan.FromMilliseconds(this.StartTimeOffset);
            foreach (var image in this.Images) {
                objectAnimation.KeyFrames.Add(
                    new DiscreteObjectKeyFrame(image, duration)
                );
                duration += TimeSpan.FromMilliseconds(this.FrameSpan);
            }

            // Duration runs one FrameSpan past the last key time, so the last image is shown as
            // long as the others. When the animation repeats, each cycle also includes the start
            // offset again. With FrameSpan 0, every frame shares one key time.
            objectAnimation.Duration = duration;

            var storyboard = new Storyboard();
            storyboard.Children.Add(objectAnimation);

            return storyboard;
        }
    }
}
