/*
 * Returns the out-of-plane deflection limit for a wall model according to its solver option: zero
 * when disabled, the stored user value as is when user defined, or a value derived from the height
 * of the bounding box around every plate polygon point.
 */
using System;
using System.Linq;
using Conversions;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver
{
    /// <summary>
    /// Helper class to calculate the max allowed deflection for given the structure height.
    /// </summary>
    public static class MaxAllowedDisplacementHelper
    {
        public static double GetMaxAllowedDisplacement(WallStorageModel model)
        {
            switch (model.SolverOptions.MaxAllowedOutOfPlaneDeflectionType)
            {
                case MaxAllowedOutOfPlaneDeflectionType.Disabled:
                    return 0.0;
                case MaxAllowedOutOfPlaneDeflectionType.CalculatedPermissable:
                    var points = model.Plates.SelectMany(plate => plate.Polygons.SelectMany(polygon => polygon.Points)).ToList();
                    // With no points, a default bounding box is used instead of one built from an
                    // empty list.
                    var bb = points.Any() ? new BoundingBoxData(points) : new BoundingBoxData();
                    // ACI-alt design codes allow height/150 and all others height/100. For
                    // example, a height of 3.0 gives 0.02 or 0.03 in structure units, which is
                    // then converted to displacement units.
                    var limit = DesignCodeExtensions.IsAciDesignCodeAlt(model.ModelInfo.DesignCode) ? bb.Height / 150.0d : bb.Height / 100.0d;
                    var converter = new LengthConverter();
                    return converter.Convert(model.Units.DimensionStructure, model.Units.DisplacementTranslation, limit);
                case MaxAllowedOutOfPlaneDeflectionType.UserDefined:
                    return model.SolverOptions.UserDefinedMaxAllowedOutOfPlaneDeflection;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
