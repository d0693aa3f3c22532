namespace Gui.Wall.Selection
{
    /// <summary>
    /// The contract the program registers LinearAreaLoadContext under: the linear area load editor
    /// shared by the loads panel, the plate properties panel and the linear area load tool.
    /// </summary>
    internal interface IAreaLoadEditor : IValidatable
    {
    }
}
