/*
 * A memento with no data, returned by EmptyMementoOwner.SaveState.
 */
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Empty
{
    internal sealed class EmptyMemento : IMemento
    {
    }
}
