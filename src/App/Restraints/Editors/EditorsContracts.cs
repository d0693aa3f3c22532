namespace App.Restraints.Editors
{
    /// <summary>
    /// The contract the program registers CombinedRestraintsEditor under.
    /// </summary>
    internal interface IRestraintModel
    {
    }

    /// <summary>
    /// The contract the program registers LinearRestraintsEditor under.
    /// </summary>
    internal interface ILinearRestraintsEditor
    {
    }

    /// <summary>
    /// The contract the program registers NodalRestraintsEditor under.
    /// </summary>
    internal interface RestraintsEditorContext
    {
    }

    /// <summary>
    /// The contract the program registers RestraintsPanelViewModel under.
    /// </summary>
    internal interface IRestraintsPanelViewModel
    {
    }

    /// <summary>
    /// The contract the program registers RestraintsEditorScope under.
    /// </summary>
    internal interface RestraintsScope
    {
    }
}
