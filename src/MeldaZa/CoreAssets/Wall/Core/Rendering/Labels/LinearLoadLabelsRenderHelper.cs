/*
 * Draws value labels for uniform line loads on the model's linear objects, for the selected load
 * case. Render collects the linear objects that have such a load and finds the largest absolute
 * line load among them for scaling. It then passes shared data, plus each object's
 * LineLoadRenderData, to LineLoadCoreLabelsRenderer. The renderer receives
 * FormatLoadValueWithUnits and FormatLoadComponents as callbacks, so the label text is built here
 * from the current unit settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.LineLoads;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
	public sealed class LinearLoadLabelsRenderHelper:WallLabelsRenderHelperBase
	{
		LineLoadCoreLabelsRenderer labelsRenderer;
		public LinearLoadLabelsRenderHelper(RenderContext2 modelContext):base(modelContext)
		{
		}
		public override void Render()
		{
			if(!Options.ShowStiffeners||!Options.ShowUniformLinearLoads||!Options.ShowPointLoadTexts||IsExtrudeOrMeshOrResults)
				return;
			string loadCaseId=ModelContext.Options.NodesLoadCasePointLoadColorFilter;
			List<LinearObject> list=(from linearObject in ModelContext.Model.LinearObjects
											 where DefinitionsHelper.FindUniformLineLoad(linearObject,loadCaseId)!=null
											 select linearObject).ToList();
			// Returning here, before the blend state is pushed, skips the max search and the
			// renderer creation when no object is loaded.
			if(!list.Any())
				return;
			double maxAbsValue;
			DefinitionsHelper.GetMaxLineLoad(list,loadCaseId,out maxAbsValue);
			CreateRenderer();
			Context.PushBlendState();
			Context.SetState(blendStateType.ZeroSourceAlphaDestination);
			// Scale multiplies two percentage settings. With a global size of 100 and a point load
			// size of 50, it is 1.0 × 0.5 = 0.5.
			LineLoadSharedRenderData sharedData=new LineLoadSharedRenderData
			{
				Is2D=Editor.IsCameraInDefaultPosition(),
				Scale=ModelContext.GeneralSettings.GlobalLoadsAndRestraintSize/100.0*(Options.PointLoadSize/100.0),
				ForceColor=ConvertLabelColor(ModelContext.ObjectsSettings.LineLoadsColor),
				MaxAbsForceValue=maxAbsValue,
				LinearObjectSizeOffset=ModelContext.StiffenerPixelWidth()
			};
			foreach(LinearObject item in list)
			{
				LineLoadRenderData renderData=item.GetLineLoadRenderData(loadCaseId);
				if(renderData!=null)
					labelsRenderer.DrawLabels(sharedData,renderData,GetLabelOffset(item));
			}
			Context.PopBlendState();
			// Calls the base render after the labels, once the blend state is popped.
			base.Render();
		}
		void CreateRenderer()
		{
			labelsRenderer=new LineLoadCoreLabelsRenderer(Editor,LineLoadGeometryFactory.Instance,FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName,(float)ModelContext.GeneralSettings.LabelsSize),FormatLoadValueWithUnits,FormatLoadComponents);
		}
		string FormatLoadValue(double loadValue,bool addLoadUnits=true)
		{
			string result=ModelContext.Units.ForcesForcePerLengthFormatter.CreateDisplayValue(loadValue).TrimTrailingZeros();
			string text=(!addLoadUnits||!Options.ShowLoadUnits)?string.Empty:" "+ModelContext.Units.ForcesForcePerLengthSymbol.Symbol;
			return result+text;
		}
		/// <summary>
		/// Keeps the load label clear of the object's other labels. A shown stiffener label
		/// contributes one font height. A shown support label contributes the diagonal of the view
		/// cube margin and size, scaled by two percentage settings. The larger of the two is used,
		/// not their sum; for example, a font height of 12 and a support offset of 8 give 12.
		/// </summary>
		double GetLabelOffset(ILinearObject linearObject)
		{
			double offset=0.0;
			if(ModelContext.Options.ShowStiffenerLabels&&!string.IsNullOrWhiteSpace(linearObject.Assignments.StiffenerLabel))
				offset+=labelsRenderer.CurrentFontHeight;
			if(ModelContext.Options.ShowSupports&&!string.IsNullOrWhiteSpace(linearObject.Assignments.SupportLabel))
			{
				double margin=DrawingConstants.ViewCubeMargin;
				double size=DrawingConstants.ViewCubeSize;
				double supportOffset=Math.Sqrt(margin*margin+size*size)*ModelContext.GeneralSettings.GlobalLoadsAndRestraintSize/100.0*ModelContext.Options.RestraintsSize/100.0;
				if(supportOffset>offset)
					offset=supportOffset;
			}
			return offset;
		}
		/// <summary>
		/// Counts the components whose magnitude exceeds 0.0001. With two or more, all three are
		/// printed, zeros included, with the units once at the end. With exactly one, only that
		/// value is printed, and with none the result is an empty string. Each value is formatted
		/// with addLoadUnits false so the units are not repeated.
		/// </summary>
		string FormatLoadComponents(double x,double y,double z)
		{
			var list=(from value in new[]
			{
				x,
				y,
				z
			}
					  where Math.Abs(value)>0.0001
					  select value).ToList();
			string units=Options.ShowLoadUnits?" "+ModelContext.Units.ForcesForcePerLengthSymbol.Symbol:string.Empty;
			string text="";
			if(list.Count>=2)
			{
				text=FormatLoadValue(x,false)+", "+FormatLoadValue(y,false)+", "+FormatLoadValue(z,false)+units;
			}
			else if(list.Count==1)
			{
				text=FormatLoadValue(list.Single(),false)+units;
			}
			return text;
		}
		string FormatLoadValueWithUnits(double value)
		{
			return FormatLoadValue(value);
		}
	}
}
