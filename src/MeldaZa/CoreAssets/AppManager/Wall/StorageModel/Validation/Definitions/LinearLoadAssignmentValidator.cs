/*
 * Checks one uniform line load assignment. The three components Wx, Wy and Wz are checked against
 * one shared force range, and the eccentricity against its own range. When reference checking is
 * on, it also checks that the load case exists in the definitions cache. Every failure is tagged
 * with an error code, the parent object's assignments id and the item's load case, so each report
 * can be traced back to its line object and case.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
    public sealed class LinearLoadAssignmentValidator : PanelValidatorBase<IUniformLineLoadAssignment>
    {
        /// <summary>
        /// parentObject is optional; when it is null, the null-conditional access passes a null id
        /// to the metadata factory instead of throwing.
        /// </summary>
        public LinearLoadAssignmentValidator(ValidationContext2 context, ILinearObject parentObject = null)
            : base(context)
        {
            RuleFor(item => item.Wx)
                .MustBeInRange(Boundaries.Loads.LinearLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCase(ValidationErrorCode.LineLoadWx, parentObject?.Assignments.Id, item.LoadCase));

            RuleFor(item => item.Wy)
                .MustBeInRange(Boundaries.Loads.LinearLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCase(ValidationErrorCode.LineLoadWy, parentObject?.Assignments.Id, item.LoadCase));

            RuleFor(item => item.Wz)
                .MustBeInRange(Boundaries.Loads.LinearLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCase(ValidationErrorCode.LineLoadWz, parentObject?.Assignments.Id, item.LoadCase));

            RuleFor(item => item.Eccentricity)
                .MustBeInRange(Boundaries.Loads.LinearLoadForceEccentricity)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCase(ValidationErrorCode.LineLoadEccentricity, parentObject?.Assignments.Id, item.LoadCase));

            // ApplyConditionTo.AllValidators puts the condition on the dictionary check before it,
            // so with CheckDefinitionsReferences false no lookup happens at all; the flag is read
            // each time the rule runs, not when the validator is built.
            RuleFor(item => item.LoadCase)
                .MustExistInDictionary(context.DefinitionsCache?.LoadCases)
                .When(item => context.CheckDefinitionsReferences, ApplyConditionTo.AllValidators)
                .WithMessage(item => Strings.StringLineLoadLoadCase0NotDefined.StringFormat(item.LoadCase).ToMessageText())
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCase(ValidationErrorCode.LoadCase, parentObject?.Assignments.Id, item.LoadCase));
        }
    }
}
