/*
 * Draws the label text of each node in the wall render data's node list at the node's screen
 * position. It uses the general label size and color, which are read again on every Render call.
 */
using System.Drawing;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace NodeLabelsRendering
{
	internal sealed class NodeLabelsRenderHelper:WallLabelsRenderHelperBase
	{
		GeneralSettings generalSettings;
		float labelsSize=10f;
		Color labelsColor=Color.Black;
		public NodeLabelsRenderHelper(RenderContext2 modelContext):base(modelContext)
		{
		}
		public override void Render()
		{
			// Node labels are hidden in extruded views and when deformed contours are shown. Mesh
			// and diagram views still show them.
			if(!Options.ShowNodes||!Options.ShowNodeLabels||Options.Extrude||IsDeformedContourShown)
				return;
			LoadSettings();
			Context.PushBlendState();
			Context.SetState(blendStateType.ZeroSourceAlphaDestination);
			Font font=FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName,labelsSize);
			int nodeSize=ModelContext.NodePixelSize();
			foreach(INode item in ModelContext.WallRenderData.SnappingCacheNodePoints)
			{
				string label=DefinitionsHelper.GetNodeLabel(item);
				if(!string.IsNullOrWhiteSpace(label))
				{
					Point3D p=Converter.ConvertD3D(item.Location);
					p=((Workspace)Editor).WorldToScreen(p);
					// The text is anchored bottom-center at the node's projected point, moved by
					// half the node pixel size using integer division; a node size of 9 moves it
					// by 4 pixels. Nodes whose label is null or whitespace are skipped.
					Editor.DrawTextExt((int)p.X,(int)(p.Y+nodeSize/2),label,font,labelsColor,Color.Transparent,ContentAlignment.BottomCenter,RotateFlipType.Rotate180FlipX,showDuplicateLabelsOverlay:false);
				}
			}
			Context.PopBlendState();
		}
		/// <summary>
		/// Overwrites the 10-point black defaults before each draw, so Render never uses those
		/// initial values.
		/// </summary>
		void LoadSettings()
		{
			generalSettings=ModelContext.GeneralSettings;
			labelsSize=generalSettings.LabelsSize;
			labelsColor=EyeshotHelper.Convert(generalSettings.LabelsColor);
		}
	}
}
