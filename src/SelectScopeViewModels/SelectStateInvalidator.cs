namespace SelectScopeViewModels
{
    /// <summary>
    /// Brings the load panels in line with the selection of an editor context after it changed
    /// (implemented by SelectionSynchronizer).
    /// </summary>
    internal interface SelectStateInvalidator
    {
        void SynchronizeSelection(App.Diagrams.EditorContext2 editorContext, bool force = false, bool notify = true);
    }
}
