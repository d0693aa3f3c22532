/*
 * Runs a wrapped FluentValidation validator, synchronously or asynchronously, then rewrites every
 * failure message with the stored format through FormatString before returning that same result.
 * Both entry points delegate fully to the inner validator, so this wrapper adds no rules of its
 * own.
 */
using FluentValidation;
using FluentValidation.Results;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace App.WallModelValidation;

internal sealed class LocalizedValidator<T> : AbstractValidator<T>
{
    private readonly AbstractValidator<T> innerValidator;
    private readonly string messageFormat;

    public LocalizedValidator(AbstractValidator<T> validator, string format)
    {
        innerValidator = validator;
        messageFormat = format;
    }

    public override ValidationResult Validate(ValidationContext<T> context)
    {
        ValidationResult result = innerValidator.Validate(context);
        LocalizeErrors(result.Errors);
        return result;
    }

    public override async Task<ValidationResult> ValidateAsync(ValidationContext<T> context,
        CancellationToken cancellationToken = default(CancellationToken))
    {
        ValidationResult result = await innerValidator.ValidateAsync(context, cancellationToken);
        LocalizeErrors(result.Errors);
        return result;
    }

    private void LocalizeErrors(IEnumerable<ValidationFailure> failures)
    {
        foreach (var failure in failures)
        {
            // Messages are changed in place on the inner validator's failures, so the returned
            // result carries the rewritten messages.
            failure.ErrorMessage = messageFormat.FormatString(failure.ErrorMessage);
        }
    }
}
