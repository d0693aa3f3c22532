/*
 * A FluentValidation base validator that builds design boundaries from the ValidationContext2 at
 * construction and, before each synchronous or asynchronous validation runs its rules, records the
 * instance being validated so derived rules can reach the whole object.
 */
using FluentValidation;
using FluentValidation.Results;
using PlateDesign;
using System.Threading;
using System.Threading.Tasks;

namespace App.WallModelValidation
{
    public abstract class PanelValidatorBase<T> : AbstractValidator<T>
    {
        protected PanelValidatorBase(ValidationContext2 context)
        {
            Context = context;
            Boundaries = DesignDefaults.CreateBoundaries(context);
        }

        protected ValidationContext2 Context { get; set; }

        protected DesignSettings Boundaries { get; set; }

        protected T OriginalInstance { get; set; }

        public override ValidationResult Validate(ValidationContext<T> context)
        {
            // Set before the base runs the rules so they see this call's instance; the property
            // holds only the most recent one.
            OriginalInstance = context.InstanceToValidate;
            return base.Validate(context);
        }

        public override Task<ValidationResult> ValidateAsync(ValidationContext<T> context, CancellationToken cancellation = default)
        {
            OriginalInstance = context.InstanceToValidate;
            return base.ValidateAsync(context, cancellation);
        }
    }
}
