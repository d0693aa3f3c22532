namespace SelectScopeViewModels
{
    /// <summary>
    /// The tools of the select scope: what to select, and what to do with the selection.
    /// </summary>
    internal enum ProjectSettings
    {
        Select,
        All,
        Nodes,
        Openings,
        Plates,
        Restraints,
        PointLoads,
        LineLoads,
        Pressures,
        AreaLoads,
        Delete,
        Move,
        Copy,
        Mirror,
        Offset,
        Merge,
        Split,
        AlignHorizontally,
        AlignVertically,
    }
}
