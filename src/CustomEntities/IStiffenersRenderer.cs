namespace CustomEntities
{
    /// <summary>
    /// Four lifecycle members. Reset and Refresh are separate calls, so an implementation can tell
    /// them apart.
    /// </summary>
    internal interface IStiffenersRenderer
    {
        void Start();
        void Stop();
        void Reset();
        void Refresh();
    }
}
