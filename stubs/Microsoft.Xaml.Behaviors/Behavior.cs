// Stand-in for the package Microsoft.Xaml.Behaviors.Wpf, which is not served here: a small
// working replacement with only what this program calls (Behavior, Behavior<T>, and the
// attached collection Interaction.Behaviors that XAML fills).
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// A piece of behavior attached to one element. A Freezable, so that its bindings see the
    /// element's data context once it stands in the element's collection.
    /// </summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type _associatedType;

        protected Behavior(Type associatedType)
        {
            _associatedType = associatedType;
        }

        protected DependencyObject AssociatedObjectBase { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObjectBase)
                return;

            if (AssociatedObjectBase != null)
                throw new InvalidOperationException("The behavior is already attached to another element.");

            if (dependencyObject != null && !_associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"The behavior can't be attached to {dependencyObject.GetType().Name}.");

            AssociatedObjectBase = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObjectBase == null)
                return;

            OnDetaching();
            AssociatedObjectBase = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    /// <summary>
    /// A behavior attached to an element of type <typeparamref name="T"/>.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior() : base(typeof(T)) { }

        protected T AssociatedObject => (T)AssociatedObjectBase;
    }

    /// <summary>
    /// The behaviors of one element: each one added is attached to it, each one removed detached.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (Behavior behavior in this)
                behavior.Attach(dependencyObject);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (AssociatedObject == null)
                return;

            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                    behavior.Detach();
            }

            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                    behavior.Attach(AssociatedObject);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }
    }

    /// <summary>
    /// Holds the attached collection of behaviors; XAML fills it through <see cref="GetBehaviors"/>.
    /// </summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));

            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}
