using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.Products.Wall.ViewModels.Definitions
{
    /// <summary>
    /// Helpers for the rows selected in a definitions grid.
    /// </summary>
    internal static class SelectionExtensions
    {
        /// <summary>
        /// The selected rows that are still rows of the grid, in selection order; a selection can
        /// hold rows the grid no longer shows.
        /// </summary>
        public static IEnumerable<T> WhereInCurrentCollection<T>(this IEnumerable<T> selectedItems, ICollection<T> currentCollection)
        {
            return selectedItems.Where(currentCollection.Contains);
        }
    }
}
