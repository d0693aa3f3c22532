/*
 * Validates a reinforcement definition with FluentValidation rules registered in the constructor.
 * The rules require a label that is unique among the supplied reinforcements and keep yield
 * strength and Young's modulus inside their boundaries. A yield-strain relation links the two:
 * yield strength is converted into the modulus unit and divided by the modulus. That relation
 * applies only under an ACI design code, and during a pre-solve check only to reinforcements whose
 * label is among the assigned reinforcements.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FluentValidation;

using App.WallModelValidation;

using Conversions;

using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units;

using UnitConversion;

using ValidationMetadata;


namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;


public sealed
class ReinforcementValidator
    : PanelValidatorBase<IReinforcementDefinition> {
  /// <summary>
  /// Error code shared by both relation rules, so a failing strain ratio can be told apart from
  /// plain range failures on the same two properties.
  /// </summary>
  public const string
      RelationErrorCode = "FyEsRelationError";


  /// <summary>
  /// The lookup supplies the reinforcements the label is compared against for uniqueness. The
  /// context supplies the design code, units and assignments used by the relation rules.
  /// </summary>
  public
  ReinforcementValidator(
    ValidationContext2                          context,
    Func<IEnumerable<IReinforcementDefinition>> totalReinforcementsLookup)
    : base(context) {

    RuleFor(reinforcement => reinforcement.Label)
        .RequireValue()
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementLabel))
        ;

    RuleFor(reinforcement => reinforcement.Label)
        .MustHaveUniqueLabel(totalReinforcementsLookup)
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementLabel))

      ;

    RuleFor(reinforcement => reinforcement.YieldStrength)
        .MustBeInRange(Boundaries.Reinforcement.YieldStrength)
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementYieldStrength))

      ;

    RuleFor(reinforcement => reinforcement.YoungModulus)
        .MustBeInRange(Boundaries.Reinforcement.YoungModulus)
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementYoungModulus))

      ;

    // The strain rule is attached to YieldStrength here and to YoungModulus below, so a failing
    // pair reports an error against each field. Example: fy 420 and Es 200000 in the same units
    // give 0.0021, which passes; fy 1200 gives 0.006, which fails.
    RuleFor(reinforcement => reinforcement.YieldStrength)
        .Must((a, b)
              => IsYieldStrainWithinLimit(b, a.YoungModulus))
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementYieldStrength))
        .WithMessage(Strings.StringfyEsValueShallBeLessThanOrEqualTo0005.CapitalizeFirstCharacter())
        .WithErrorCode(RelationErrorCode)
        .When(_ => context.DesignCode.IsAciDesignCode() &&
                   (!context.IsPreSolveCheck
                    || context.Assignments
                        .Reinforcement.Contains(_.Label)))
      ;

    // Same check with the property roles swapped, so the modulus field carries the same message
    // and error code.
    RuleFor(reinforcement => reinforcement.YoungModulus)
        .Must((a, b)
              => IsYieldStrainWithinLimit(a.YieldStrength, b))
        .WithItemMetadata(MetadataFactory.CreateItemType1Metadata(ValidationErrorCode.ReinforcementYoungModulus))
        .WithMessage(Strings.StringfyEsValueShallBeLessThanOrEqualTo0005.CapitalizeFirstCharacter())
        .WithErrorCode(RelationErrorCode)
        .When(_ => context.DesignCode.IsAciDesignCode() &&
                   (!context.IsPreSolveCheck
                    || context.Assignments
                        .Reinforcement.Contains(_.Label)))
      ;
  }


  /// <summary>
  /// Converts fy from the material-strength unit into the Young's modulus unit before dividing, so
  /// the ratio is dimensionless whatever units the context holds. With Es of zero and a positive fy
  /// the ratio is infinite and the check fails.
  /// </summary>
  bool
  IsYieldStrainWithinLimit(double fy,
                           double Es)
      => ((IUnitConverter<ForcePerAreaUnit>)UnitConverter2.Instance)
             .Convert(Context.Units.MaterialStrength,
                      Context.Units.MaterialYoungModulus,
                      fy)
         / Es
         <= 0.005;
}
