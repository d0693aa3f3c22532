using System.Linq;
using App.WallModelValidation;
using EditorSupport;
using FluentValidation.Results;
using MeldaZa.Products.Wall.Model.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.Definitions;

namespace ConcreteValidation;

/// <summary>
/// Validates one grid line against the grid lines of the current model.
/// </summary>
internal sealed class GridLineValidator : ScopeValidatorBase<IGridLine>, GridLineRules
{
	private readonly IWallProjectContext _context;

	public GridLineValidator(IWallProjectContext context)
	{
		_context = context;
	}

	public override ValidationResult Validate(IGridLine item)
	{
		ValidationContext2 validationContext = _context.Model.CreateReportContext();
		GridLineValidatorCore validator = new GridLineValidatorCore(validationContext, _context.Model.GridLines.Cast<IGridLine>().ToList());
		return validator.Validate(item);
	}

	public override IValidatable Clone()
	{
		return new GridLineValidator(_context);
	}

	/// <summary>
	/// Gets the smallest spacing allowed between grid lines.
	/// </summary>
	public double MinSpacing => SpacingRange.Min ?? 0d;

	/// <summary>
	/// Gets the largest spacing allowed between grid lines.
	/// </summary>
	public double MaxSpacing => SpacingRange.Max ?? double.MaxValue;

	/// <summary>
	/// True when the spacing lies in the allowed range of grid line spacings.
	/// </summary>
	public bool IsValidSpacing(double spacing) => SpacingRange.IsWithinRange(spacing);

	private ValidationMetadata.ValueRange SpacingRange =>
		PlateDesign.DesignDefaults.CreateBoundaries(_context.Model.CreateReportContext()).Grid.NonFirstSpacing;
}
