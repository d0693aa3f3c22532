namespace WallUnitsModel
{
    /// <summary>
    /// Marks the bindable edit model of a project's units.
    /// </summary>
    internal interface IWallUnitsViewModel
    {
    }
}
