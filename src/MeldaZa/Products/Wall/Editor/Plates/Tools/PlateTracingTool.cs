namespace MeldaZa.Products.Wall.Editor.Plates.Tools
{
    /// <summary>
    /// The plate tracing tool of the plates scope.
    /// </summary>
    internal interface IPlateTracingTool
    {
    }

    /// <summary>
    /// Holds nothing of its own: no scope resolves it.
    /// </summary>
    internal sealed class PlateTracingTool : IPlateTracingTool
    {
    }
}
