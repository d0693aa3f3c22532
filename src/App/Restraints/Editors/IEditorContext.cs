using App.Restraints.Editors;

namespace EditorContracts
{
    /// <summary>
    /// The restraints editor the restraints panel edits through (CombinedRestraintsEditor).
    /// </summary>
    internal interface IEditorContext : IRestraintModelWriter
    {
    }
}
