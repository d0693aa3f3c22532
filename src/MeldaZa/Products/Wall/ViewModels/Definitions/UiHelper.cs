using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    internal static class UiHelper
    {
        /// <summary>
        /// Removes the sorting of every grid inside the view (the view itself included), so the
        /// rows show again in the order of their items.
        /// </summary>
        public static void ClearGridSorting(DependencyObject view)
        {
            if (view == null)
            {
                return;
            }

            foreach (RadGridView grid in view.ChildrenOfType<RadGridView>().Concat(new[] { view as RadGridView }).Where(g => g != null))
            {
                grid.Items.SortDescriptions.Clear();
            }
        }
    }
}
