/*
 * Shared base for the wall label render helpers. It wraps the RenderContext2 it is given and
 * exposes that context's editor, render context, options and settings, so subclasses only
 * implement Render. The Is... flags combine option switches that subclasses use to skip label
 * drawing in extruded, mesh or result views.
 */
using devDept.Graphics;
using PointComparison;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
	public class WallLabelsRenderHelperBase:LabelsRenderHelperBase<EyeshotEditor>
	{
		readonly RenderContext2 modelContext;
		public WallLabelsRenderHelperBase(RenderContext2 modelContext)
		{
			this.modelContext=modelContext;
		}
		public RenderContext2 ModelContext=>modelContext;
		public override EyeshotEditor Editor=>ModelContext.Editor;
		public RenderContextBase Context=>ModelContext.Editor.renderContext;
		public WallRenderOptions Options=>ModelContext.Options;
		protected bool IsExtrudeOrMeshOrResults=>Options.Extrude||Options.ShowMesh||Options.ShowContours||Options.ShowDiagrams;
		protected bool IsExtrudeOrMeshOrContours=>Options.Extrude||Options.ShowMesh||Options.ShowContours;
		protected bool IsDeformedContourShown=>Options.ShowContours&&Options.ContoursShowDeformed;
		/// <summary>
		/// When the general setting to use the default text color is off, the given object color is
		/// returned with alpha forced to 255, which makes it fully opaque. When the setting is on,
		/// the general labels color is returned and the argument is ignored.
		/// </summary>
		protected System.Drawing.Color ConvertLabelColor(System.Windows.Media.Color color)
		{
			if(!ModelContext.GeneralSettings.UseDefaultTextColorForLoadAndRestraintLabels)
				return EyeshotHelper.ConvertWithAlpha(color,255);
			return EyeshotHelper.Convert(ModelContext.GeneralSettings.LabelsColor);
		}
	}
}
