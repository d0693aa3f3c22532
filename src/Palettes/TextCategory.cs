namespace Palettes
{
    /// <summary>
    /// What the label of a plate, stiffener or node shows.
    /// </summary>
    public enum TextCategory
    {
        Id = 0,
        Label,
        Material,
        Soils,
        Thickness,
        Concrete,
        Reinforcement,
        DesignCriteria,
        CrackingCoefficient,
        Backup1,
        Backup2,
        Backup3,
    }
}
