/*
 * Declares FluentValidation rules for solver analysis options on any type implementing the
 * analysis-options interface. Each rule tags its failure with item metadata carrying a matching
 * error code, so a failure can be traced to its field. The segment count must be positive, three
 * values must fall within solver-option boundary ranges, and the user-defined deflection limit is
 * checked only when that deflection type is selected.
 */
using System.Linq.Expressions;
using App.WallModelValidation;
using FluentValidation;
using FluentValidation.Results;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using ValidationMetadata;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions
{
	public class SolverOptionsValidator<T> : PanelValidatorBase<T> where T : IWallAnalysisOptions
	{
		public SolverOptionsValidator(ValidationContext2 context) : base(context)
		{
			// A count of zero fails, as does any negative count; one passes.
			RuleFor(item => item.NumberOfSegmentsInCircle)
				.Must(value => value > 0)
				.WithMessage(Strings.StringTheValueShallBeGreaterThanX.FormatString(0).ToMessageTemplate())
				.WithItemMetadata(MetadataFactory.CreateItemType20Metadata(ValidationErrorCode.NumberOfSegmentsInCircle));

			RuleFor(item => item.MaxAllowedAspectRatio).MustBeInRange(Boundaries.SolverOptions.MaxAllowedAspectRatio)
				.WithItemMetadata(MetadataFactory.CreateItemType20Metadata(ValidationErrorCode.MaxAllowedAspectRatio));

			RuleFor(item => item.MaximumMeshSize).MustBeInRange(Boundaries.SolverOptions.MeshSize)
				.WithItemMetadata(MetadataFactory.CreateItemType20Metadata(ValidationErrorCode.MaximumMeshSize));

			// With any other deflection type, the stored user-defined value is not checked at all,
			// even if it is out of range.
			RuleFor(item => item.UserDefinedMaxAllowedOutOfPlaneDeflection).MustBeInRange(Boundaries.SolverOptions.UserDefinedAllowedDeflection).When(item => item.MaxAllowedOutOfPlaneDeflectionType == MaxAllowedOutOfPlaneDeflectionType.UserDefined)
				.WithItemMetadata(MetadataFactory.CreateItemType20Metadata(ValidationErrorCode.UserDefinedMaxAllowedOutOfPlaneDeflection));
		}
	}
}
