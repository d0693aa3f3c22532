namespace VisualTree
{
    /// <summary>
    /// A view that can be placed in the docking layout of the main window.
    /// </summary>
    public interface IDockLayoutHost
    {
    }
}
