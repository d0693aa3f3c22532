/*
 * Defines FluentValidation rules that check a node's support and spring labels against the defined
 * items. Each rule applies only when the context asks for definition references to be checked and
 * the label is not blank. Each rule is configured with a PointLoadAssignmentValidator built from
 * the context and the node. A failure yields a localized, capitalized message and metadata tagged
 * with ItemType.Nodes.
 */
using App.WallModelValidation;
using FluentValidation;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation
{
    public sealed class NodeValidator : PanelValidatorBase<INode>
    {
        public NodeValidator(ValidationContext2 context) : base(context)
        {
            // Skipping blank labels means a node with no support assigned produces no error. The
            // metadata uses the node's own Id, not an id on its assignments.
            this.When(x => context.CheckDefinitionsReferences && !string.IsNullOrWhiteSpace(x.NodeAssignments.SupportLabel), () =>
            {
                this.RuleFor(x => x.NodeAssignments.SupportLabel)
                    .Configure(context, x => new PointLoadAssignmentValidator(context, x))
                    .CreateError(x => Strings.StringNodesSupportDefinitionWithLabel0NotDefined.FormatWith(x.NodeAssignments.SupportLabel).Capitalize(),
                        x => new ValidatedItemMetadata(ItemType.Nodes, ValidationErrorCode.SupportNotDefined, x.Id));
            });

            // Same pattern as the support rule; only the message and the SpringNotDefined code
            // differ.
            this.When(x => context.CheckDefinitionsReferences && !string.IsNullOrWhiteSpace(x.NodeAssignments.SpringLabel), () =>
            {
                this.RuleFor(x => x.NodeAssignments.SpringLabel)
                    .Configure(context, x => new PointLoadAssignmentValidator(context, x))
                    .CreateError(x => Strings.StringNodesSpringDefinitionWithLabel0NotDefined.FormatWith(x.NodeAssignments.SpringLabel).Capitalize(),
                        x => new ValidatedItemMetadata(ItemType.Nodes, ValidationErrorCode.SpringNotDefined, x.Id));
            });
        }
    }
}
