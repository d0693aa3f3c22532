/*
 * Draws force and moment labels at nodes that carry point loads in the selected load case. Render
 * filters the nodes, projects all their locations to screen in one WorldToScreen call, and finds
 * the largest force and moment magnitudes for scaling. It hands shared settings, plus each visible
 * node's PointLoadRenderData, to PointLoadCoreLabelsRenderer. FormatForce and FormatMoment are
 * passed to that renderer as callbacks for the label text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot;
using devDept.Geometry;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.PointLoads;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
	public sealed class PointLoadLabelsRenderHelper:WallLabelsRenderHelperBase
	{
		PointLoadCoreLabelsRenderer labelsRenderer;
		public PointLoadLabelsRenderHelper(RenderContext2 modelContext):base(modelContext)
		{
		}
		public override void Render()
		{
			string loadCaseId=Options.NodesLoadCasePointLoadColorFilter;
			// An empty or whitespace load case id also skips drawing. This check runs before the
			// blend state is pushed.
			if(!Options.ShowNodes||!Options.ShowPointLoads||!Options.ShowPointLoadTexts||IsExtrudeOrMeshOrResults||string.IsNullOrWhiteSpace(loadCaseId))
				return;
			CreateRenderer();
			Context.PushBlendState();
			Context.SetState(blendStateType.ZeroSourceAlphaDestination);
			List<Node> list=(from node in ModelContext.Model.Nodes
									 where DefinitionsHelper.HasPointLoadForLoadCase(node,loadCaseId)
									 select node).ToList();
			// screenPoints[i] corresponds to list[i], and the loop below relies on this index
			// pairing.
			Point3D[] screenPoints=((Workspace)Editor).WorldToScreen((from node in list
																	  select Converter.ConvertD3D(node.Location)).ToArray());
			DefinitionsHelper.GetMaxPointLoads(list,loadCaseId,out double maxAbsForceValue,out double maxAbsMomentValue);
			float scale=(float)(ModelContext.GeneralSettings.GlobalLoadsAndRestraintSize/100.0*(Options.PointLoadSize/100.0));
			Color forceColor=ConvertLabelColor(ModelContext.ObjectsSettings.PointLoadsColor);
			Color momentColor=ConvertLabelColor(ModelContext.ObjectsSettings.PointLoadsMomentColor);
			int nodeSizeOffset=ModelContext.NodePixelSize();
			// This is half the diagonal of a square node, rounded down. A node size of 10 gives
			// sqrt(200) ≈ 14.14, which halves to 7.07 and floors to 7.
			float nodeSizeOffset2=(float)Math.Floor(Math.Sqrt(nodeSizeOffset*nodeSizeOffset+nodeSizeOffset*nodeSizeOffset)/2.0);
			var sharedData=new PointLoadSharedRenderData
			{
				ForceColor=forceColor,
				MomentColor=momentColor,
				Is2D=Editor.IsCameraInDefaultPosition(),
				MaxAbsForceValue=maxAbsForceValue,
				MaxAbsMomentValue=maxAbsMomentValue,
				NodeSizeOffset=nodeSizeOffset2,
				Scale=scale
			};
			for(int i=0;i<list.Count;i++)
			{
				// Nodes whose projected point falls outside the view are skipped before their
				// render data is fetched.
				if(!Editor.IsWithinView(screenPoints[i],Size.Empty))
					continue;
				PointLoadRenderData renderData=((INode)list[i]).GetPointLoadRenderData(loadCaseId);
				if(renderData!=null)
					labelsRenderer.DrawLabels(sharedData,renderData);
			}
			Context.PopBlendState();
		}
		void CreateRenderer()
		{
			GeneralSettings generalSettings=ModelContext.GeneralSettings;
			labelsRenderer=new PointLoadCoreLabelsRenderer(Editor,PointLoadGeometryFactory.Instance,FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName,(float)generalSettings.LabelsSize),FormatForce,FormatMoment);
		}
		/// <summary>
		/// Trailing zeros are trimmed only when the magnitude exceeds 1E-07, so values that close
		/// to zero keep the formatter's output unchanged. Units are appended only when load units
		/// are shown. FormatMoment follows the same steps with moment units.
		/// </summary>
		string FormatForce(double value)
		{
			string text=ModelContext.Units.ForcesForceFormatter.CreateDisplayValue(value);
			if(Math.Abs(value)>1E-07)
				text=text.TrimTrailingZeros();
			string units=(!Options.ShowLoadUnits)?string.Empty:" "+ModelContext.Units.ForcesForceSymbol.Symbol;
			return text+units;
		}
		string FormatMoment(double value)
		{
			string text=ModelContext.Units.ForcesMomentFormatter.CreateDisplayValue(value);
			if(Math.Abs(value)>1E-07)
				text=text.TrimTrailingZeros();
			string units=(!Options.ShowLoadUnits)?string.Empty:" "+ModelContext.Units.ForcesMomentSymbol.Symbol;
			return text+units;
		}
	}
}
