/*
 * Base behavior that gives a view model access to a view-side service. When attached to an element
 * whose DataContext implements IServiceContainerHolder, it registers itself in that holder's
 * container under type TService and key Name. It follows DataContext changes, unregistering from
 * the old container before registering in the new one, and it unregisters on detach.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;

namespace AppFramework.Wpf.Mvvm.Service
{
    public abstract class ServiceBase<TAssociatedObject, TService> : Behavior<TAssociatedObject> where TAssociatedObject : FrameworkElement where TService : class
    {
        /// <summary>
        /// The DataContext this instance was last registered in successfully; null after a context
        /// change that did not register.
        /// </summary>
        private object _dataContext;

        public ServiceBase()
        {
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (RegisterService(AssociatedObject.DataContext))
            {
                _dataContext = AssociatedObject.DataContext;
            }
            AssociatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        }

        protected override void OnDetaching()
        {
            UnregisterService(_dataContext);
            AssociatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
            base.OnDetaching();
        }

        private void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Cleared first, so that if the new context is not a holder or the key is taken, no
            // stale context is left to unregister from later.
            UnregisterService(_dataContext);
            _dataContext = null;
            if (RegisterService(e.NewValue))
            {
                _dataContext = e.NewValue;
            }
        }

        /// <summary>
        /// Key in the container. Null is stored as the empty-string key, so all unnamed services of
        /// one TService compete for a single slot.
        /// </summary>
        public string Name { get; set; }

        private bool RegisterService(object obj)
        {
            IServiceContainerHolder scHolder = obj as IServiceContainerHolder;
            if (scHolder == null)
            {
                return false;
            }
            ServiceContainer container = scHolder.GetContainer();
            // False when another instance already holds TService under this key; that one is kept
            // and _dataContext is not pointed at this context.
            if (!container.RegisterService<TService>(this, Name))
            {
                return false;
            }
            return true;
        }

        private bool UnregisterService(object obj)
        {
            IServiceContainerHolder scHolder = obj as IServiceContainerHolder;
            if (scHolder == null)
            {
                return false;
            }
            return scHolder.GetContainer().UnregisterService<TService>(Name);
        }
    }
}
