/*
 * Checks one point load assignment at a node. It checks the load case reference, the eccentricity
 * Ez, the forces Px, Py and Pz, and the moments Mx, My and Mz. The forces share one range from
 * Boundaries.Loads and the moments share another. Every failure is tagged with an error code, the
 * node id and the item's load case through the Alt metadata factory, while line loads use the
 * parent's assignments id instead.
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
    public sealed class PointLoadAssignmentValidator : PanelValidatorBase<IPointLoadAssignment>
    {
        /// <summary>
        /// node is optional; when it is null, node?.Id passes null to the metadata factory instead
        /// of throwing.
        /// </summary>
        public PointLoadAssignmentValidator(ValidationContext2 context, INode node = null)
            : base(context)
        {
            // The condition covers the dictionary check before it, so this rule runs only while
            // the context's CheckDefinitionsReferences flag is set; the message is formatted with
            // the missing load case value.
            RuleFor(item => item.LoadCase)
                .MustExistInDictionary(context.DefinitionsCache?.LoadCases)
                .When(item => context.CheckDefinitionsReferences, ApplyConditionTo.AllValidators)
                .WithMessage(item => Strings.StringPointLoadLoadCase0NotDefined.StringFormat(item.LoadCase).ToMessageText())
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.LoadCase, node?.Id, item.LoadCase));

            // Each metadata lambda runs for the failing item, so the load case recorded is the one
            // on the assignment being validated.
            RuleFor(item => item.Ez)
                .MustBeInRange(Boundaries.Loads.PointLoadForceEccentricity)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadEz, node?.Id, item.LoadCase));

            RuleFor(item => item.Px)
                .MustBeInRange(Boundaries.Loads.PointLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadPx, node?.Id, item.LoadCase));

            RuleFor(item => item.Py)
                .MustBeInRange(Boundaries.Loads.PointLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadPy, node?.Id, item.LoadCase));

            RuleFor(item => item.Pz)
                .MustBeInRange(Boundaries.Loads.PointLoadForce)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadPz, node?.Id, item.LoadCase));

            RuleFor(item => item.Mx)
                .MustBeInRange(Boundaries.Loads.PointLoadMoment)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadMx, node?.Id, item.LoadCase));

            RuleFor(item => item.My)
                .MustBeInRange(Boundaries.Loads.PointLoadMoment)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadMy, node?.Id, item.LoadCase));

            RuleFor(item => item.Mz)
                .MustBeInRange(Boundaries.Loads.PointLoadMoment)
                .WithItemMetadata(item => MetadataFactory.CreateItemType13WithCaseAlt(ValidationErrorCode.PointLoadMz, node?.Id, item.LoadCase));
        }
    }
}
