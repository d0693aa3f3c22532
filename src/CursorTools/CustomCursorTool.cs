/*
 * Gives an editor tool a fixed black-arrow cursor. Each mouse move runs the base handling first,
 * then reapplies the cursor unless the tools context reports tools blocked by left-panel errors.
 */
namespace CursorTools
{
    internal class CustomCursorTool : MeldaZa.Products.Wall.Editor.Core.Tools.BaseToolWithCustomCursor, EditorContracts.IEditorTool, ICursorProvider
	{
		public CustomCursorTool(EditorContracts.ToolServices iToolInfo) : base(iToolInfo)
        {

		}

		public override void HandleMouseMove(System.Windows.Input.MouseEventArgs args, System.Drawing.Point screenPosition, devDept.Geometry.Point3D planePosition)
        {
            base.HandleMouseMove(args, screenPosition, planePosition);

			// While tools are blocked, the cursor is left as the base handling set it.
			if (!Services.ToolsContext.ToolsBlockedByErrorsInLeftPanel)
			{
				UpdateCursor();
			}
		}
        
		protected override void UpdateCursor()
		{
			SetCustomCursorData(MeldaZa.Products.Wall.Resources.WallResources.Black_Arrow_CursorData);
		}
	}
}
