namespace Palettes
{
    /// <summary>
    /// The display options a scope can force on or off in a viewport.
    /// </summary>
    public enum RenderContextKey
    {
        ShowGrid,
        ShowNodes,
        ShowPlates,
        ShowStiffeners,
        ShowSupports,
        ShowSprings,
        ShowPointLoads,
        ShowUniformLinearLoads,
        ShowUniformAreaLoads,
        ShowLinearAreaLoads,
        ShowContours,
        ShowDiagrams,
    }
}
