namespace WallUnitsModel
{
    /// <summary>
    /// An edited item (a definition row or form) that validates itself and can give a copy of
    /// itself, kept to undo an edit (e.g. on cancel).
    /// </summary>
    public interface IModelCopyable
    {
        bool HasErrors { get; }

        object ModelCopy();

        void Validate();

        /// <summary>
        /// Resets the item's error state, so the errors found by the next validation are reported
        /// afresh.
        /// </summary>
        void EnsureShouldNotifyDataErrors();
    }
}
