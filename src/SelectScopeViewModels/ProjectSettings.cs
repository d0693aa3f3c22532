namespace SelectScopeViewModels
{
    /// <summary>
    /// What the select scope acts on: the kind of objects a selection takes (All, Nodes, Plates,
    /// ...) or the editing tool to activate on the selection (Move, Copy, Mirror, ...).
    /// </summary>
    internal enum ProjectSettings
    {
        Select,
        All,
        Nodes,
        Plates,
        Openings,
        Restraints,
        PointLoads,
        LineLoads,
        AreaLoads,
        Pressures,
        Move,
        Copy,
        Mirror,
        Merge,
        Split,
        Offset,
        Delete,
        AlignHorizontally,
        AlignVertically
    }
}
