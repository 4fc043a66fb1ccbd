/*
 * A behavior on a Canvas that swaps the view shown in it by name. TransitionView looks up a
 * ViewEntry, creates the view, sizes it to the canvas and sets its DataContext. It then replaces
 * the canvas's first child, either directly or through an animation. The view model reaches it as
 * IViewRegionService through ServiceBase registration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AppFramework.Wpf.Application;

namespace AppFramework.Wpf.Mvvm.Service
{
    [System.Windows.Markup.ContentProperty(nameof(ViewEntries))]
    public sealed class ViewRegionService : ServiceBase<Canvas, IViewRegionService>, IViewRegionService
    {
        /// <summary>
        /// Filled from XAML element content through the ContentProperty attribute.
        /// </summary>
        public ViewEntryCollection ViewEntries { get; set; } = new ViewEntryCollection();

        public ViewRegionService()
        {
        }

        public void TransitionView(string name, IViewTransitionAnimation animation = null)
        {
            if (!ViewEntries.Contains(name))
            {
                throw new ArgumentException("Not found view. -> " + name, nameof(name));
            }
            ViewEntry viewEntry = ViewEntries[name];

            FrameworkElement view = null;
            UIElement existsView = null;

            // Checked again here because the ViewEntry callbacks never ran for an entry whose
            // ViewType was left unset.
            if (viewEntry.ViewType == null)
            {
                throw new ArgumentException("View type cannot be null.");
            }
            if (!typeof(FrameworkElement).IsAssignableFrom(viewEntry.ViewType))
            {
                throw new ArgumentException("View type is not a subclass of System.Windows.FrameworkElement.");
            }
            view = ApplicationBase.ServiceContainer.CreateInstance<FrameworkElement>(viewEntry.ViewType);

            // Binding to ActualWidth and ActualHeight makes the view follow the canvas size, since
            // a Canvas does not stretch its children.
            view.SetBinding(FrameworkElement.WidthProperty, new System.Windows.Data.Binding("ActualWidth") { Source = AssociatedObject });
            view.SetBinding(FrameworkElement.HeightProperty, new System.Windows.Data.Binding("ActualHeight") { Source = AssociatedObject });

            // ViewModel takes precedence over ViewModelType. An instance is shared across
            // transitions, while a type yields a new view model each time.
            if (viewEntry.ViewModel != null)
            {
                view.DataContext = viewEntry.ViewModel;
            }
            else if (viewEntry.ViewModelType != null)
            {
                view.DataContext = ApplicationBase.ServiceContainer.CreateInstance<object>(viewEntry.ViewModelType);
            }

            // Only the first child is treated as the current view.
            if (AssociatedObject.Children.Count > 0)
            {
                existsView = AssociatedObject.Children[0];
            }

            if (animation != null)
            {
                // Adding the new view and removing the old one is left to the animation.
                animation.BeginAnimation(AssociatedObject, view, existsView);
            }
            else
            {
                // Index 0 places the new view first in child order, beneath the old view, before
                // the old view is removed.
                AssociatedObject.Children.Insert(0, view);
                if (existsView != null)
                {
                    AssociatedObject.Children.Remove(existsView);
                }
            }
        }
    }
}
