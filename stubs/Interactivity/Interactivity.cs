// Stand-in for System.Windows.Interactivity (Blend behaviours): Behavior / Behavior<T> with
// AssociatedObject, Attach/Detach and the OnAttached/OnDetaching hooks, and the attached
// Interaction.Behaviors collection that attaches each behaviour added to it.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;

namespace System.Windows.Interactivity
{
	public abstract class Behavior : DependencyObject
	{
		private readonly Type associatedType;

		protected Behavior(Type associatedType)
		{
			this.associatedType = associatedType;
		}

		protected DependencyObject AssociatedObject { get; private set; }

		/// <summary>
		/// Unlike the library's Attach, which returns at once for the object already attached and
		/// throws when the behaviour is attached elsewhere, this stub sets the new object and runs
		/// OnAttached on every call.
		/// </summary>
		public void Attach(DependencyObject dependencyObject)
		{
			if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
				throw new InvalidOperationException($"{GetType().Name} cannot be attached to {dependencyObject.GetType().Name}.");
			AssociatedObject = dependencyObject;
			OnAttached();
		}

		public void Detach()
		{
			OnDetaching();
			AssociatedObject = null;
		}

		protected virtual void OnAttached()
		{
		}

		protected virtual void OnDetaching()
		{
		}
	}

	public abstract class Behavior<T> : Behavior where T : DependencyObject
	{
		protected Behavior() : base(typeof(T))
		{
		}

		protected new T AssociatedObject => (T)base.AssociatedObject;
	}

	public sealed class BehaviorCollection : ObservableCollection<Behavior>
	{
		internal DependencyObject Owner { get; set; }

		protected override void InsertItem(int index, Behavior item)
		{
			base.InsertItem(index, item);
			if (Owner != null)
				item.Attach(Owner);
		}

		protected override void RemoveItem(int index)
		{
			if (Owner != null)
				this[index].Detach();
			base.RemoveItem(index);
		}
	}

	public static class Interaction
	{
		private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
			"ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection { Owner = obj };
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}
	}
}
