namespace App.Restraints.Editors
{
    /// <summary>
    /// The restraints properties view (RestraintsPropertiesEditor) as the views hosting it expose it.
    /// </summary>
    public interface IRestraintsPropertiesView
    {
    }
}
