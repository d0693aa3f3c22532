using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing
{
    internal static class ListHelper
    {
        /// <summary>
        /// Raises the list's capacity to at least the given number of items, so filling it up to
        /// that count does not reallocate.
        /// </summary>
        internal static void EnsureTotalCapacity<T>(this List<T> list, int capacity)
        {
            if (list.Capacity < capacity)
            {
                list.Capacity = capacity;
            }
        }
    }
}
