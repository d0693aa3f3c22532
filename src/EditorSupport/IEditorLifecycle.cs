namespace EditorSupport
{
    /// <summary>
    /// Editor activation pair; calls are expected to alternate.
    /// </summary>
    internal interface IEditorLifecycle
    {
        void Activate();

        void Deactivate();
    }
}
