// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): the visual-tree walk extension
// methods ParentOfType, GetParents, ChildrenOfType and GetChildrenOfType.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
	/// <summary>
	/// Walks up from an element through its visual parent, falling back to its logical or templated
	/// parent, and walks down through visual children only, depth first; both walks keep only the
	/// requested type.
	/// </summary>
	public static class ParentOfTypeExtensions
	{
		public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
			=> element == null ? null : element.GetParents().OfType<T>().FirstOrDefault();

		public static IEnumerable<DependencyObject> GetParents(this DependencyObject element)
		{
			var parent = GetParent(element);
			while (parent != null)
			{
				yield return parent;
				parent = GetParent(parent);
			}
		}

		private static DependencyObject GetParent(DependencyObject element)
		{
			if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
			{
				var visualParent = VisualTreeHelper.GetParent(element);
				if (visualParent != null)
					return visualParent;
			}
			if (element is FrameworkElement fe)
				return fe.Parent ?? fe.TemplatedParent;
			if (element is FrameworkContentElement fce)
				return fce.Parent ?? fce.TemplatedParent;
			return LogicalTreeHelper.GetParent(element);
		}
	}

	public static class ChildrenOfTypeExtensions
	{
		public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
			=> GetChildrenRecursive(element).OfType<T>();

		public static IEnumerable<T> GetChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
			=> element.ChildrenOfType<T>();

		private static IEnumerable<DependencyObject> GetChildrenRecursive(DependencyObject element)
		{
			if (element == null || !(element is Visual || element is System.Windows.Media.Media3D.Visual3D))
				yield break;
			var count = VisualTreeHelper.GetChildrenCount(element);
			for (var i = 0; i < count; i++)
			{
				var child = VisualTreeHelper.GetChild(element, i);
				yield return child;
				foreach (var descendant in GetChildrenRecursive(child))
					yield return descendant;
			}
		}
	}
}
