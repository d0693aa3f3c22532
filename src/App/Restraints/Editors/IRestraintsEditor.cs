namespace App.Restraints.Editors;

/// <summary>
/// A restraints editor (nodal, linear or combined), as RestraintsEditorBase implements it.
/// </summary>
internal interface IRestraintsEditor
{
	EditorMode Mode { get; }
}
