/*
 * Cross-fades two views on a Canvas at the same time. The new view is added on top at opacity 0
 * and fades to 1, while the old view fades to 0. The old view is removed once its fade completes,
 * and both fades last Duration milliseconds, 200 by default.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppFramework.Wpf.Mvvm.Service.Animation
{
    public sealed class CrossFadeViewTransitionAnimation : ViewTransitionAnimationBase
    {
        public CrossFadeViewTransitionAnimation() : base()
        {
            this.Duration = 200;
        }

        protected override void OnBeginAnimation(Canvas canvas, UIElement newView, UIElement oldView)
        {
            // クロスフェード
            DoubleAnimation fadeInAnimation = new DoubleAnimation() { To = 1.0 };
            // Duration is read when the transition starts, so changing it affects only later
            // transitions.
            fadeInAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(this.Duration));

            newView.Opacity = 0;

            // Inserting at Count appends the view, putting it above the old view in z-order while
            // it fades in.
            canvas.Children.Insert(canvas.Children.Count, newView);
            newView.BeginAnimation(FrameworkElement.OpacityProperty, fadeInAnimation);

            if (oldView != null)
            {
                DoubleAnimation fadeOutAnimation = new DoubleAnimation() { To = 0 };
                fadeOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(this.Duration));
                fadeOutAnimation.Completed += (sender, e) =>
                {
                    // The old view stays on the canvas until its fade ends; otherwise it would
                    // vanish instead of fading out.
                    canvas.Children.Remove(oldView);
                };

                oldView.BeginAnimation(FrameworkElement.OpacityProperty, fadeOutAnimation);
            }
        }
    }
}
