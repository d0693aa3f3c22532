namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API
{
    /// <summary>
    /// A saved state of an <see cref="IMementoOwner"/>.
    /// </summary>
    public interface IMemento
    {
    }
}
