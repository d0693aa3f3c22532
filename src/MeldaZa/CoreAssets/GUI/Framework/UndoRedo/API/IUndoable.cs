namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API
{
    /// <summary>
    /// Object whose changes are recorded as undo actions.
    /// </summary>
    public interface IUndoable
    {
        /// <summary>
        /// Gets or sets whether changes are recorded; actions switch it off while they replay a change.
        /// </summary>
        bool UndoEnabled { get; set; }
    }
}
