/*
 * Returns the single object or the objects a drawing displays.
 */
using System.Collections.Generic;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Data
{
    internal interface IDrawingObject
    {
        object RetrieveDisplayedObject();

        IEnumerable<object> RetrieveDisplayedObjects();
    }
}
