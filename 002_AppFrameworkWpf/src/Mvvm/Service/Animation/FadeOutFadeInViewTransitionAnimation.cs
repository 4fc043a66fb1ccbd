/*
 * Runs a transition in sequence: the old view fades out and is removed, and only then is the new
 * view added and faded in. With the default 200 ms Duration, a full transition takes 400 ms. When
 * there is no old view, the new view simply fades in.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppFramework.Wpf.Mvvm.Service.Animation
{
    public sealed class FadeOutFadeInViewTransitionAnimation : ViewTransitionAnimationBase
    {
        public FadeOutFadeInViewTransitionAnimation() : base()
        {
            this.Duration = 200;
        }

        protected override void OnBeginAnimation(Canvas canvas, UIElement newView, UIElement oldView)
        {
            DoubleAnimation fadeInAnimation = new DoubleAnimation() { To = 1.0 };
            fadeInAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(this.Duration));

            if (oldView != null)
            {
                DoubleAnimation fadeOutAnimation = new DoubleAnimation() { To = 0 };
                fadeOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(this.Duration));
                // The new view waits in this handler, so it is not on the canvas while the old
                // view is fading.
                fadeOutAnimation.Completed += (sender, e) =>
                {
                    canvas.Children.Remove(oldView);

                    newView.Opacity = 0;
                    // Index 0 places the view at the back, which is fine because the old view has
                    // already been removed.
                    canvas.Children.Insert(0, newView);

                    newView.BeginAnimation(FrameworkElement.OpacityProperty, fadeInAnimation);
                };

                oldView.BeginAnimation(FrameworkElement.OpacityProperty, fadeOutAnimation);
            }
            else
            {
                // Without an old view, only the fade-in runs, taking Duration milliseconds.
                newView.Opacity = 0;
                canvas.Children.Insert(0, newView);
                newView.BeginAnimation(FrameworkElement.OpacityProperty, fadeInAnimation);
            }
        }
    }
}
