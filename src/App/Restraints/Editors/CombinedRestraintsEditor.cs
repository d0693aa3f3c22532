/*
 * A restraints editor fixed to Combined mode, so it edits both nodes and linear objects.
 */
using EditorContracts;
using EditorSupport;

namespace App.Restraints.Editors;

internal sealed class CombinedRestraintsEditor : RestraintsEditorBase, IEditorContext, IRestraintsEditor, IRestraintModel
{
	public CombinedRestraintsEditor(EditorService editorService, IWallProjectContext projectContext)
		: base(projectContext, editorService, EditorMode.Combined)
	{
	}
}
