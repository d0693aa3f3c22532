using EditorContracts;

namespace App.Diagrams;

/// <summary>
/// Commits and checks the edits of the active scope's panel.
/// </summary>
internal interface ILeftPanelErrorChecker
{
    /// <summary>
    /// Gets or sets the scopes whose panels are checked (set by the scopes manager).
    /// </summary>
    IScopesManager ScopesManager { get; set; }

    /// <summary>
    /// Commits the active panel's edits; true when a panel was committed.
    /// </summary>
    bool CommitActiveScope();

    /// <summary>
    /// Gets whether the selected panels hold errors.
    /// </summary>
    bool HasScopeErrors(bool validate, bool checkProject = true, bool checkGrid = true, bool checkPlates = true, bool checkStiffeners = true, bool checkNodes = true, bool checkRestraints = true, bool checkLoads = true, bool checkExecute = true);
}
