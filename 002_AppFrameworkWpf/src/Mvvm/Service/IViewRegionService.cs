/*
 * Declares a service that switches to a named view, optionally with an animation.
 */
namespace AppFramework.Wpf.Mvvm.Service
{
    public interface IViewRegionService
    {        
        void TransitionView(string name, IViewTransitionAnimation animation = null);
    }
}
