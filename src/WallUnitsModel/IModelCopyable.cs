namespace WallUnitsModel
{
    /// <summary>
    /// An edited item that can give a copy of itself (kept to undo an edit, e.g. on cancel).
    /// </summary>
    public interface IModelCopyable
    {
        object ModelCopy();
    }
}
