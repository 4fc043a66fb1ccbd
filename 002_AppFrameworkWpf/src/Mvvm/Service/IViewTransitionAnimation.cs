/*
 * Declares an animation that receives a Canvas plus the new and old views.
 */
using System.Windows;
using System.Windows.Controls;

namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IViewTransitionAnimation
    {
        void BeginAnimation(Canvas canvas, UIElement newView, UIElement oldView);
    }
}
