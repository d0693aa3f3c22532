/*
 * Validates a plate: exactly one polygon, a bounded point count for its first polygon, and that
 * polygon being simple. It also validates each linear and uniform area load assignment through
 * nested validators built per plate. When reference checks are enabled, a solid plate's label must
 * name a known plate definition. Every failure gets item metadata built from an error code and the
 * plate id. Guards on later rules keep them from indexing an empty polygon list.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System;
using System.Linq;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Nts;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;

public sealed class PlateValidator : PanelValidatorBase<Plate>
{
    public PlateValidator(ValidationContext2 context)
        : base(context)
    {
        RuleFor(plate => plate.Polygons.Count)
            .Must(i => i == 1)
            .WithMessage(Strings.StringPlateMustHaveOnlyOnePolygon)
            .WithItemMetadata(plate => MetadataFactory.CreateItemType18WithIndex(ValidationErrorCode.Plate, plate.Assignments.PlateId));

        // The guard avoids indexing Polygons[0] when the list is empty; with two polygons only the
        // first is range-checked while the count rule still fails.
        RuleFor(polygon => polygon.Polygons[0].Points.Count)
            .MustBeInRange(Boundaries.Plates.SectionPolygonPointsNumber)
            .When(plate => plate.Polygons.Count > 0)
            .WithItemMetadata(plate => MetadataFactory.CreateItemType18WithIndex(ValidationErrorCode.Plate, plate.Assignments.PlateId));

        // The range condition is repeated so a polygon with too few or too many points reports
        // only the range failure, not also a simplicity failure.
        RuleFor(polygon => polygon)
                .Must(ValidatePolygonOrientation)
                .When(plate => plate.Polygons.Count > 0 &&
                               ValidationExtensions.IsWithinRange(Boundaries.Plates.SectionPolygonPointsNumber, plate.Polygons[0].Points.Count))
                .WithMessage(plate => Strings.StringThePolygon0MustBeASimpleNonIntersectingPolygon.FormatString(plate.Assignments.PlateId).Localize())
                .WithItemMetadata(plate => MetadataFactory.CreateItemType18WithIndex(ValidationErrorCode.Plate, plate.Assignments.PlateId));

        RuleForEach(p => p.Assignments.LinearAreaLoadAssignments).SetValidator(plate =>
            new LinearAreaLoadAssignmentValidator(context, plate));

        RuleForEach(p => p.Assignments.UniformAreaLoadAssignments).SetValidator(plate =>
            new UniformAreaLoadAssignmentValidator(context, plate));

        // Runs only when the context enables reference checks and the plate type is Solid; other
        // plate types skip the definition lookup.
        RuleFor(item => item.Assignments.PlateLabel)
            .MustExistInDictionary(context.DefinitionsCache?.PlateDefinitions)
            .When(plate => context.CheckDefinitionsReferences && (plate.Assignments.PlateType == ShapeType.Solid))
            .WithMessage(plate => Strings.StringPlatesPlateDefinitionWithLabel0NotDefined.FormatString(plate.Assignments.PlateLabel).Localize())
            .WithItemMetadata(plate => MetadataFactory.CreateItemType18WithIndex(ValidationErrorCode.PlateDefinition, plate.Assignments.PlateId));
    }

    /// <summary>
    /// Points are converted to Point3D from X and Y only, so the check is planar. Any exception
    /// from the geometry check counts as invalid, yielding the simplicity message instead of
    /// aborting validation.
    /// </summary>
    private bool ValidatePolygonOrientation(Plate plate)
    {
        try
        {
            return PolygonValidator.ValidatePolygon(plate.Polygons[0].Points.Select(point=>new Point3D(point.X,point.Y)).ToList());
        }
        catch (Exception e)
        {
            return false;
        }
    }
}
