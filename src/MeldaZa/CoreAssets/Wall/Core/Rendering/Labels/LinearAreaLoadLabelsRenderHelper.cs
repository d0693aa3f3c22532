/*
 * Draws top and bottom value labels for linear area loads on plates, for the load case chosen in
 * the options. Render filters the plates that have such assignments and evaluates each load at the
 * top and bottom of the plate's bounding box through LinearAreaLoadCalculator. It classifies each
 * end by the axis that carries the load and builds two strings, which
 * LinearAreaLoadCoreLabelsRenderer draws at the plate centroid. The renderer is rebuilt on every
 * Render call, and all drawing sits between a pushed and a popped blend state.
 */
using System;
using System.Linq;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LinearAreaLoads;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
	public sealed class LinearAreaLoadLabelsRenderHelper:WallLabelsRenderHelperBase
	{
		/// <summary>
		/// Component magnitudes below this value count as zero, both when classifying a load value
		/// and when formatting it.
		/// </summary>
		private const double Tolerance=0.0001;
		LinearAreaLoadCoreLabelsRenderer labelsRenderer;
		readonly LinearAreaLoadCalculator loadCalculator=new LinearAreaLoadCalculator();
		public LinearAreaLoadLabelsRenderHelper(RenderContext2 modelContext):base(modelContext)
		{
		}
		public override void Render()
		{
			string loadCaseId=ModelContext.Options.NodesLoadCasePointLoadColorFilter;
			// These returns happen before any blend state is pushed, so the Push/Pop pair stays
			// balanced. The loop below only uses continue, so every path past PushBlendState
			// reaches PopBlendState unless an exception is thrown.
			if(!ModelContext.Options.ShowPlates||!ModelContext.Options.ShowLinearAreaLoads||!ModelContext.Options.ShowPointLoadTexts||IsExtrudeOrMeshOrResults)
				return;
			// The renderer is recreated on every frame, so changes to the label size and color
			// settings are picked up on the next Render.
			CreateRenderer();
			Context.PushBlendState();
			Context.SetState(blendStateType.ZeroSourceAlphaDestination);
			var plates=ModelContext.Model.Plates.Where((p=>p.Assignments.LinearAreaLoadAssignments.Any()));
			bool renderLabels=Options.ShowPlates&&Options.ShowPlateLabels;
			foreach(Plate plate in plates)
			{
				ILinearAreaLoadAssignment assignment=DefinitionsHelper.FindLinearAreaLoad(plate,loadCaseId);
				IUniformAreaLoadAssignment uniformAssignment=DefinitionsHelper.FindUniformAreaLoad(plate,loadCaseId);
				if(assignment is null)
					continue;
				BoundingBoxData boundingBox=new BoundingBoxData(plate.GetPolygonsPoints());
				string[] loadValueStringParts=CreateLoadValueStrings(boundingBox,assignment.ToLinearAreaLoadData());
				if(loadValueStringParts is null)
					continue;
				// The label is shifted by one font height for each other label stacked at the
				// plate. The plate label counts when plate labels are shown, and the uniform area
				// load label counts when one exists and uniform loads are shown. With both, the
				// offset is twice the font height.
				int labelOffsetY=0;
				if(renderLabels)
					labelOffsetY+=labelsRenderer.CurrentFont.Height;
				if(uniformAssignment!=null&&Options.ShowUniformAreaLoads)
					labelOffsetY+=labelsRenderer.CurrentFont.Height;
				// If the plate has no centroid entry, TryGetValue leaves loadCentroid at its
				// default value, and that default is still passed to DrawLabels.
				ModelContext.Geometry.SolidsCentroids.TryGetValue(plate.Assignments.PlateId,out CentroidInfo loadCentroid);
				labelsRenderer.DrawLabels(loadCentroid,plate.GetPolygonsPoints(),boundingBox,loadValueStringParts,labelOffsetY);
			}
			Context.PopBlendState();
		}
		void CreateRenderer()
		{
			labelsRenderer=new LinearAreaLoadCoreLabelsRenderer(Editor,FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName,(float)ModelContext.GeneralSettings.LabelsSize),ConvertLabelColor(ModelContext.ObjectsSettings.LinearAreaLoadsColor));
		}
		/// <summary>
		/// Returns null when both ends have no load, which makes Render skip the plate. The
		/// variable named minY holds the value at the box's MaxY and feeds the _top text. The
		/// variable maxY holds the value at MinY and feeds the _bot text.
		/// </summary>
		string[] CreateLoadValueStrings(BoundingBoxData boundingBox,LinearAreaLoadData loadData)
		{
			LinearAreaLoadValue minY=loadCalculator.Calculate(loadData,boundingBox.MaxY);
			LinearAreaLoadValue maxY=loadCalculator.Calculate(loadData,boundingBox.MinY);
			LoadDirection minYValueType=GetLoadDirection(minY);
			LoadDirection maxYValueType=GetLoadDirection(maxY);
			if(minYValueType==LoadDirection.NoLoad&&maxYValueType==LoadDirection.NoLoad)
				return null;
			// This is true when the loaded ends share one axis: one end is unloaded and the other
			// is X, Y or Z, or both ends are on the same single axis. Example: top X and bottom
			// NoLoad gives true, type X and suffix "x", so the lines read "Wx_top (value)" and
			// "Wx_bot (0)". Top X and bottom Y gives false, no suffix, and all three components on
			// both lines.
			bool sameDirection=minYValueType==LoadDirection.NoLoad&&maxYValueType!=LoadDirection.Mixed||maxYValueType==LoadDirection.NoLoad&&minYValueType!=LoadDirection.Mixed||minYValueType==maxYValueType&&minYValueType!=LoadDirection.Mixed;
			LoadDirection type=minYValueType==LoadDirection.NoLoad?maxYValueType:minYValueType;
			// GetDirectionSuffix is only called when sameDirection is true, and then type is X, Y
			// or Z, because both ends being NoLoad already returned null. Its throw for NoLoad is
			// therefore not reached from here.
			string suffix=sameDirection?GetDirectionSuffix(type):"";
			string topText="W"+suffix+"_top "+FormatLoadValues(minY.Wx,minY.Wy,minY.Wz,!sameDirection,sameDirection&&minYValueType==LoadDirection.NoLoad);
			string bottomText="W"+suffix+"_bot "+FormatLoadValues(maxY.Wx,maxY.Wy,maxY.Wz,!sameDirection,sameDirection&&maxYValueType==LoadDirection.NoLoad);
			return new string[2]
			{
				topText,
				bottomText
			};
		}
		/// <summary>
		/// The flags are checked in order. showZero prints a single zero, and showAllComponents
		/// prints x, y and z. Otherwise a lone component at or above Tolerance is printed by
		/// itself. In every other case, including when all three are below Tolerance, all three are
		/// printed. Units are appended once, before the closing parenthesis.
		/// </summary>
		string FormatLoadValues(double x,double y,double z,bool showAllComponents=false,bool showZero=false)
		{
			string xText=FormatLoadValue(x);
			string yText=FormatLoadValue(y);
			string zText=FormatLoadValue(z);
			string units=Options.ShowLoadUnits?" "+ModelContext.Units.ForcesForcePerAreaSymbol.Symbol:string.Empty;
			if(showZero)
				return "("+FormatLoadValue(0.0)+units+")";
			if(showAllComponents)
				return "("+xText+", "+yText+", "+zText+units+")";
			if(Math.Abs(x)>=Tolerance&&Math.Abs(y)<Tolerance&&Math.Abs(z)<Tolerance)
				return "("+xText+units+")";
			if(Math.Abs(y)>=Tolerance&&Math.Abs(x)<Tolerance&&Math.Abs(z)<Tolerance)
				return "("+yText+units+")";
			if(Math.Abs(z)>=Tolerance&&Math.Abs(y)<Tolerance&&Math.Abs(x)<Tolerance)
				return "("+zText+units+")";
			return "("+xText+", "+yText+", "+zText+units+")";
		}
		string FormatLoadValue(double value)
		{
			return ModelContext.Units.ForcesForcePerAreaFormatter.CreateDisplayValue(value).TrimTrailingZeros();
		}
		/// <summary>
		/// A value is X, Y or Z when exactly that component is at or above Tolerance and the others
		/// are below it. It is NoLoad when all three are within Tolerance, and Mixed otherwise,
		/// meaning two or more components carry load.
		/// </summary>
		LoadDirection GetLoadDirection(LinearAreaLoadValue value)
		{
			if(Math.Abs(value.Wx)>=Tolerance&&Math.Abs(value.Wy)<Tolerance&&Math.Abs(value.Wz)<Tolerance)
				return LoadDirection.X;
			if(Math.Abs(value.Wy)>=Tolerance&&Math.Abs(value.Wx)<Tolerance&&Math.Abs(value.Wz)<Tolerance)
				return LoadDirection.Y;
			if(Math.Abs(value.Wz)>=Tolerance&&Math.Abs(value.Wy)<Tolerance&&Math.Abs(value.Wx)<Tolerance)
				return LoadDirection.Z;
			if(Math.Abs(value.Wy)<=Tolerance&&Math.Abs(value.Wx)<=Tolerance&&Math.Abs(value.Wz)<=Tolerance)
				return LoadDirection.NoLoad;
			return LoadDirection.Mixed;
		}
		string GetDirectionSuffix(LoadDirection loadType)
		{
			switch(loadType)
			{
			default:
				throw new ArgumentOutOfRangeException("loadType",loadType,null);
			case LoadDirection.X:
				return "x";
			case LoadDirection.Y:
				return "y";
			case LoadDirection.Z:
				return "z";
			case LoadDirection.Mixed:
				return "";
			}
		}
		enum LoadDirection
		{
			X,
			Y,
			Z,
			Mixed,
			NoLoad
		}
	}
}
