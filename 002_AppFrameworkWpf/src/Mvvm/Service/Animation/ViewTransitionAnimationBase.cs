/*
 * Template for view transitions. BeginAnimation forwards the canvas, the new view and the optional
 * old view to the subclass, and Duration holds milliseconds; it defaults to 0 unless a subclass
 * constructor sets it.
 */
using System.Windows;
using System.Windows.Controls;

namespace AppFramework.Wpf.Mvvm.Service.Animation
{
    public abstract class ViewTransitionAnimationBase : IViewTransitionAnimation
    {
        protected abstract void OnBeginAnimation(Canvas canvas, UIElement newView, UIElement oldView);

        public ViewTransitionAnimationBase()
        {
        }

        public void BeginAnimation(Canvas canvas, UIElement newView, UIElement oldView)
        {
            this.OnBeginAnimation(canvas, newView, oldView);
        }

        public int Duration { get; set; }
    }
}
