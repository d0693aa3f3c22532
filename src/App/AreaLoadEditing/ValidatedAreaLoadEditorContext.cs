/*
 * Reuses the uniform area load editor context as it is, and lets callers that hold the
 * AreaLoadEditorContext interface read the inherited IsValid.
 */
using LoadCaseSelection;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using App.Diagrams;
using EditorSupport;
using ViewportState;

namespace App.AreaLoadEditing
{
    internal sealed class ValidatedAreaLoadEditorContext : MeldaZa.Products.Wall.Editor.Loads.UniformAreaLoad.UniformAreaLoadEditorContext, UniformAreaLoadSettings, AreaLoadEditorContext
    {
        public ValidatedAreaLoadEditorContext(IUndoManager undoManager, IWallProjectContext project, ViewportManager viewports, LoadsContext2 loads) : base(undoManager, project, viewports, loads)
        {
        }
        /// <summary>
        /// This is an explicit interface member, so it is reachable only through
        /// AreaLoadEditorContext, and it forwards to the base class's IsValid.
        /// </summary>
        bool AreaLoadEditorContext.IsValid => IsValid;
    }
}
