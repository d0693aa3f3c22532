/*
 * Draws a text label for each solid plate of the model at a screen position taken from a world
 * point. Labels are drawn only when plates and plate labels are shown and the view is not an
 * extrude, mesh or results view. Render first reloads text size and color from the general
 * settings. For each plate it then picks the text for the selected text category, using the
 * plate's temporary or named definition. The label is centered on the solid's centroid when that
 * lies inside the shape, and placed at a polygon corner otherwise. The blend state pushed before
 * the plate loop is popped after it.
 */
using System;
using System.Drawing;
using System.Linq;
using devDept.Graphics;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Labels
{
	/// <summary>
	/// Render helper for plate labels.
	/// </summary>
	public sealed class PlateLabelsRenderHelper : WallLabelsRenderHelperBase
	{
		/// <summary>
		/// These are refreshed by InitializeSettings on every drawing pass, so the starting values
		/// of 10 and black only hold until the first pass that gets past the visibility check.
		/// </summary>
		private GeneralSettings _generalSettings;
		private float _textSize = 10f;
		private Color _textColor = Color.Black;

		/// <summary>
		/// Initializes a new instance of the <see cref="PlateLabelsRenderHelper"/> class.
		/// </summary>
		/// <param name="modelContext">The model's context</param>
		public PlateLabelsRenderHelper(RenderContext2 modelContext)
			: base(modelContext)
		{
		}

		/// <summary>
		/// Draws the model labels
		/// </summary>
		public override void Render()
		{
            // Leaving here happens before any blend state is pushed, so there is nothing to pop.
            if (!(Options.ShowPlates && Options.ShowPlateLabels && !IsExtrudeOrMeshOrResults))
            {
                return;
            }

            // Settings are reread on every pass, so a change to label size or color shows on the
            // next render.
            this.InitializeSettings();

			this.Context.PushBlendState();
			this.Context.SetState(blendStateType.AlphaBlendSrcAlpha_InvSrcAlpha);

			// One font for the current text size is shared by all plates in this pass.
			var font = FontsCache.GetOrCreate(DrawingConstants.DefaultDisplayFontName, _textSize);
            foreach (var plate in this.ModelContext.Model.Plates)
            {
				// Plates of any shape type other than Solid get no label.
				if (plate.Assignments.PlateType != AppManager.Wall.StorageModel.ShapeType.Solid)
				{
                    continue;
				}

                var text = this.GetTextToDisplay(plate);

                // Blank text, such as a missing definition label or an empty thickness, is skipped
                // rather than drawn.
                if (string.IsNullOrWhiteSpace(text))
                {
                    continue;
                }

                var (position, align) = this.GetPlatePointInPolygon(plate);

                // The screen coordinates are truncated to whole pixels when passed to DrawTextExt.
                var screenPosition = this.Editor.WorldToScreen(position.ConvertD3D());

                this.Editor.DrawTextExt((int)screenPosition.X, (int)screenPosition.Y, text,  font, _textColor, Color.Transparent, align, RotateFlipType.Rotate180FlipX);
            }

			this.Context.PopBlendState();
		}

        private void InitializeSettings()
		{
			_generalSettings = this.ModelContext.GeneralSettings;
			_textSize = this._generalSettings.LabelsSize;
			_textColor = _generalSettings.LabelsColor.Convert();
		}

        /// <summary>
        /// Gets the text to display for a plate.
        /// </summary>
        /// <param name="plate">Specified plate</param>
        /// <returns>Text associated with a plate</returns>
        private string GetTextToDisplay(Plate plate)
        {
            // A temporary assignment found by plate id takes precedence over the named definition.
            // The named definition is looked up only for a non-blank plate label. With neither,
            // every category except Id yields null or empty text.
            IPlateDefinition definition = ModelContext.TemporaryAssignments.PlateAssignments.GetValue(plate.Assignments.PlateId)
                                          ?? (string.IsNullOrWhiteSpace(plate.Assignments.PlateLabel)
                                              ? null
                                              : this.ModelContext.Definitions.PlateDefinitions.GetValue(plate.Assignments.PlateLabel));

            switch (this.Options.SelectedPlateTextCategory)
            {
                case TextCategory.Label:
                    return definition?.Label;
                case TextCategory.Id:
                    // The Id category needs no definition. On a development machine plate 12 with
                    // order 3 shows as "P12 (0: 3)".
                    string additionalDebugInfo = DevelopmentHelper.ExecutesOnDevelopmentMachine() ? $" (0: {plate.Assignments.Order})" : "";
                    return $"P{plate.Assignments.PlateId}" + additionalDebugInfo;
                    
                case TextCategory.Thickness:
                    if (definition != null)
                    {
                        // The formatted thickness has its unit format tokens protected before the
                        // unit symbol is appended.
                        return string.Format(this.ModelContext.Units.DimensionSectionFormatter.CreateDisplayValue(definition.Thickness).ProtectUnitFormatTokens() + this.ModelContext.Units.DimensionSectionSymbol.Symbol);
                    }
                    return string.Empty;
                case TextCategory.Concrete:
                    return definition?.ConcreteLabel;
                case TextCategory.Reinforcement:
                    return definition?.ReinforcementLabel;
                case TextCategory.DesignCriteria:
                    return definition?.DesignCriteriaLabel;
                case TextCategory.CrackingCoefficient:
                    return definition?.CrackingCoefficientsLabel;
                    
                default:
                    // Any category not handled above throws instead of drawing.
                    throw new ArgumentOutOfRangeException("SelectedPlateTextCategory");
            }
        }

        /// <summary>
        /// Finds a point inside the region made by plate's polygons and returns an align according
        /// to its position on the polygon coordinate system.
        /// </summary>
        /// <param name="plate">Specified plate</param>
        /// <returns>The point to display text on and its align.</returns>
        private (Point Position, ContentAlignment Align) GetPlatePointInPolygon(Plate plate)
        {
            var solids = this.ModelContext.Geometry.SolidsCentroids;
            var centroidInfo = solids.GetValue(plate.Assignments.PlateId);

            // A centroid can fall outside a concave outline, so it is used only when the shape
            // contains it.
            if (centroidInfo.Centroid.HasValue && centroidInfo.IsCentroidInsideShape)
            {
                return (centroidInfo.Centroid.Value, ContentAlignment.MiddleCenter);
            }

            var polygonPoints = plate.GetPolygonsPoints();

            // The polygon point closer to the origin (left, down) is selected to document outside the polygon (down left)
            var point = polygonPoints.OrderBy(p => p.X)
                                     .ThenBy(p => p.Y)
                                     .FirstOrDefault();

            // Fallback point has the smallest X, then the smallest Y. For example (2,5), (2,1),
            // (4,0) yields (2,1), and the text is anchored bottom-left.
            return (point, ContentAlignment.BottomLeft);
        }
    }
}
