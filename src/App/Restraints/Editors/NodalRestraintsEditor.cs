/*
 * A restraints editor fixed to Nodal mode, so it edits only node supports and springs.
 */
using EditorSupport;

namespace App.Restraints.Editors;

internal sealed class NodalRestraintsEditor : RestraintsEditorBase, IRestraintsEditor, RestraintsEditorContext
{
	public NodalRestraintsEditor(IWallProjectContext projectContext, EditorService editorService)
		: base(projectContext, editorService, EditorMode.Nodal)
	{
	}
}
