/*
 * Validates one uniform area load assignment. When reference checks are enabled, its load case
 * must name an entry in the cached load-case definitions. Each of the components Wx, Wy and Wz
 * must lie within the same uniform-area-load force range. Every failure carries metadata built
 * from the optional plate's id and the assignment's load case.
 */
using FluentValidation;

using App.WallModelValidation;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;

using ValidationMetadata;


namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;


public sealed
class UniformAreaLoadAssignmentValidator
    : PanelValidatorBase<IUniformAreaLoadAssignment> {
  public
  UniformAreaLoadAssignmentValidator(
    ValidationContext2 context,
    Plate plate = null) : base(context) {

    // The load-case dictionary is read from the context once, when the validator is constructed;
    // the When condition only decides whether this rule runs.
    RuleFor(item => item.LoadCase)
      .MustExistInDictionary(context.DefinitionsCache?.LoadCases)
      .When(_ => context.CheckDefinitionsReferences)
      .WithMessage(_ => Strings.StringUniformAreaLoadLoadCase0NotDefined.FormatWith(_.LoadCase)
                          .CapitalizeFirstCharacter())
      .WithItemMetadata(_ => MetadataFactory.CreateItemType15WithCase(
                          ValidationErrorCode.UniformAreaLoadLoadCase, plate?.Assignments.PlateId, _.LoadCase));

    // Without a plate, the plate id in the metadata is null; the load case is still included so
    // the failing component can be traced to its case.
    RuleFor(item => item.Wx)
      .MustBeInRange(Boundaries.Loads.UniformAreaLoadForce)
      .WithItemMetadata(_ => MetadataFactory.CreateItemType15WithCase(
                          ValidationErrorCode.UniformAreaLoadWx, plate?.Assignments.PlateId, _.LoadCase));

    RuleFor(item => item.Wy)
      .MustBeInRange(Boundaries.Loads.UniformAreaLoadForce)
      .WithItemMetadata(_ => MetadataFactory.CreateItemType15WithCase(
                          ValidationErrorCode.UniformAreaLoadWy, plate?.Assignments.PlateId, _.LoadCase));

    RuleFor(item => item.Wz)
      .MustBeInRange(Boundaries.Loads.UniformAreaLoadForce)
      .WithItemMetadata(_ => MetadataFactory.CreateItemType15WithCase(
                          ValidationErrorCode.UniformAreaLoadWz, plate?.Assignments.PlateId, _.LoadCase));
  }
}
