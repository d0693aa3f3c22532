namespace CustomEntities
{
    /// <summary>
    /// Four lifecycle members. Prepare and Refresh are separate calls, so an implementation can tell
    /// them apart.
    /// </summary>
    internal interface IStiffenersRenderer
    {
        void Render();
        void Unrender();
        void Prepare();
        void Refresh();
    }
}
