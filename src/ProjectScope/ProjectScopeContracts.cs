namespace ProjectScope
{
    /// <summary>
    /// The contract the program registers ProjectDisplayOptionsViewModel under.
    /// </summary>
    internal interface IDisplayOptions
    {
        void SyncEditorContext();
    }
}
