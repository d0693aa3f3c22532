namespace App.Restraints.Editors;

/// <summary>
/// What a restraints editor assigns to: nodes, linear objects or both.
/// </summary>
internal enum EditorMode
{
	Nodal,
	Linear,
	Combined
}
