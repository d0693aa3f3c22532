/*
 * A restraints editor fixed to Linear mode, so it edits only linear objects' support definitions.
 */
using EditorSupport;

namespace App.Restraints.Editors;

internal sealed class LinearRestraintsEditor : RestraintsEditorBase, IRestraintsEditor, ILinearRestraintsEditor, RestraintsEditionService
{
	public LinearRestraintsEditor(IWallProjectContext projectContext, EditorService editorService)
		: base(projectContext, editorService, EditorMode.Linear)
	{
	}
}
