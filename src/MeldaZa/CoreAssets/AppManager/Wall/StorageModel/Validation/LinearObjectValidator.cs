/*
 * Defines FluentValidation rules that check a linear object's stiffener and support labels against
 * the defined items. Each rule applies only when the context asks for definition references to be
 * checked and the label is not blank. Each rule is configured with a LinearLoadAssignmentValidator
 * built from the context and the object. A failure yields a localized, capitalized message and
 * metadata tagged with ItemType.Stiffeners and the assignments' Id.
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
    public sealed class LinearObjectValidator : PanelValidatorBase<ILinearObject>
    {
        public LinearObjectValidator(ValidationContext2 context) : base(context)
        {
            // The condition is evaluated for each object, so a blank or unset label is never
            // reported as undefined.
            this.When(x => context.CheckDefinitionsReferences && !string.IsNullOrWhiteSpace(x.Assignments.StiffenerLabel), () =>
            {
                this.RuleFor(x => x.Assignments.StiffenerLabel)
                    .Configure(context, x => new LinearLoadAssignmentValidator(context, x))
                    .CreateError(x => Strings.StringStiffenersStiffenerDefinitionWithLabel0NotDefined.FormatWith(x.Assignments.StiffenerLabel).Capitalize(), x => new ValidatedItemMetadata(ItemType.Stiffeners,
                        ValidationErrorCode.StiffenerNotDefined, x.Assignments.Id));
            });

            // This rule is also tagged ItemType.Stiffeners, so only
            // ValidationErrorCode.SupportNotDefined tells it apart from the stiffener error. Its
            // message is built with string.Format rather than FormatWith.
            this.When(x => context.CheckDefinitionsReferences && !string.IsNullOrWhiteSpace(x.Assignments.SupportLabel), () =>
            {
                this.RuleFor(x => x.Assignments.SupportLabel)
                    .Configure(context, x => new LinearLoadAssignmentValidator(context, x))
                    .CreateError(x => string.Format(Strings.StringStiffenersSupportDefinitionWithLabel0NotDefined, x.Assignments.SupportLabel).Capitalize(), x => new ValidatedItemMetadata(ItemType.Stiffeners,
                        ValidationErrorCode.SupportNotDefined, x.Assignments.Id));
            });
        }
    }
}
