/*
 * Rescales a wall model from one unit set to another in place, then records the new units on the
 * model. ConvertWall is the entry point. It walks each collection of the model and hands every
 * item to a per-item converter, using ConvertShape for plates and ConvertSettings for the drafting
 * settings. It then stores a units view model built from Target in the slot chosen by the unit
 * system argument. ConvertShape and ConvertSettings check their argument for null and throw
 * ArgumentNullException before changing anything.
 */
namespace EditorSupport {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DraftingSettingsModel;
    using Fclp.Internals.Extensions;
    using MeldaZa.CoreAssets.AppManager.Wall.Services;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Model.Entities;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;
    using WallUnitsModel;
    /// <summary>
    /// Holds no state of its own. The from and to unit sets go straight to UnitsConverter, which
    /// supplies Target and the value converters called below.
    /// </summary>
    internal sealed class WallUnitsConverter : UnitsConverter {
        /// <summary>
        /// Initializes a new instance of the <see cref="WallUnitsConverter"/> class.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="to">To.</param>
        public WallUnitsConverter(IWallUnits from, IWallUnits to)
            : base(from, to) {
        }

        /// <summary>
        /// Converts the specified plate.
        /// </summary>
        /// <param name="plate">The plate.</param>
        /// <exception cref="System.ArgumentNullException">plate</exception>
        public void ConvertShape(ShapeModel plate) {
            // validate
            if (plate == null) {
                throw new ArgumentNullException("plate");
            }
            // conversion
            plate.SetCircleCenter(ConvertNullableDataPoint(plate.CircleCenter));
            // Circle and rectangle fields are all converted whatever kind of shape the plate is.
            // The centre and start point go through ConvertNullableDataPoint, while polygon
            // vertices below use ConvertDataPoint.
            plate.SetCircleRadius(ConvertStructureDimension(plate.CircleRadius));
            plate.SetRectHeight(ConvertStructureDimension(plate.RectHeight));
            plate.SetRectWidth(ConvertStructureDimension(plate.RectWidth));
            plate.SetRectStartPoint(ConvertNullableDataPoint(plate.RectStartPoint));
            foreach (PolygonData polygon in plate.Polygons) {
                // Vertices are converted into a new list sized to the vertex count and handed back
                // through SetPoints. The polygon's own point storage is not edited element by
                // element.
                List<Point> convertedPoints = new List<Point>(polygon.Points2DCount);
                for (int i = 0; i < polygon.Points2DCount; i++) {
                    convertedPoints.Add(ConvertDataPoint(polygon.Points2D[i]));
                }
                polygon.SetPoints(convertedPoints);
            }
            // Area load assignments belong to the plate, so they are converted in the same pass as
            // its geometry. ConvertWall has no separate step for them.
            plate.Assignments.LinearAreaLoadAssignments.ForEach(ConvertLinearAreaLoadAssignment);
            plate.Assignments.UniformAreaLoadAssignments.ForEach(ConvertUniformAreaLoadAssignment);
        }

        /// <summary>
        /// Converts the specified settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="System.ArgumentNullException">settings</exception>
        public void ConvertSettings(DraftingSettingsViewModel settings) {
            // validate
            if (settings == null) {
                throw new ArgumentNullException("settings");
            }
            // conversion
            settings.DrawingGridSettings.SpacingX = ConvertStructureDimension(settings.DrawingGridSettings.SpacingX);
            settings.DrawingGridSettings.SpacingY = ConvertStructureDimension(settings.DrawingGridSettings.SpacingY);
            settings.SnappingSettings.SnapSpacingX = ConvertStructureDimension(settings.SnappingSettings.SnapSpacingX);
            settings.SnappingSettings.SnapSpacingY = ConvertStructureDimension(settings.SnappingSettings.SnapSpacingY);
        }

        /// <summary>
        /// Converts the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="units">The units.</param>
        public void ConvertWall(WallModel model, UnitSystem units) {
            // plates
            model.Shapes.ForEach(this.ConvertShape);
            // nodes
            model.Nodes.ForEach(ConvertNode);
            // lines
            model.LinearObjects.ForEach(ConvertLinearObject);
            // plate data
            model.PlateDefinitions.ForEach(ConvertPlateDefinition);
            // stiffener data
            model.StiffenerDefinitions.ForEach(ConvertStiffenerDefinition);
            // concrete data
            model.ConcreteDefinitions.ForEach(ConvertConcreteDefinition);
            // reinforcement data
            model.ReinforcementDefinitions.ForEach(ConvertReinforcementDefinition);
            // cracking
            model.PlateCrackingCoefficientDefinitions.ForEach(ConvertPlateCrackingCoefficient);
            // Plate and stiffener coefficients are converted by separate converters, each applied
            // to its own collection.
            model.StiffenerCrackingCoefficientDefinitions.ForEach(ConvertStiffenerCrackingCoefficient);
            // supports
            model.SupportDefinitions.ForEach(ConvertSupportDefinition);
            model.SpringDefinitions.ForEach(ConvertSpringDefinition);
            // design criteria
            model.PlateDesignCriteriaDefinitions.ForEach(ConvertPlateDesignCriteria);
            model.StiffenerDesignCriteriaDefinitions.ForEach(ConvertStiffenerDesignCriteria);
            // grid
            model.GridLines.ForEach(ConvertGridLine);
            // settings
            this.ConvertSettings(model.DraftingSettings);
            // Runs after every geometric and definition collection has been converted, and before
            // the new units are stored.
            this.ConvertSolverOptions(model.SolverOptions);

            // units
            WallUnitsViewModel newUnits = new WallUnitsViewModel(this.Target);

            // SIMetric sends the converted units to MetricUnits, and any other value sends them to
            // EnglishUnits. The slot that is not chosen keeps whatever it held.
            if (units == UnitSystem.SIMetric) {
                model.MetricUnits = newUnits;
            } else {
                model.EnglishUnits = newUnits;
            }
            // The unit system is set last, after all values and the units slot have been updated.
            model.ModelInfo.UnitSystem = units;
        }
    }
}
