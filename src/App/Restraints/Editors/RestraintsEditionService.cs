namespace App.Restraints.Editors
{
    /// <summary>
    /// The restraints editor of the selected stiffeners' supports (LinearRestraintsEditor).
    /// </summary>
    internal interface RestraintsEditionService : IRestraintModelWriter
    {
    }
}
