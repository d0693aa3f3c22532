/*
 * Holds the plate, load-case and grid-line validators given at construction and exposes them
 * read-only, so a single object can hand all three to the code that needs them. None of them is
 * checked for null.
 */
using MeldaZa.Products.Wall.Model.Validation.Core;

namespace WallValidation;

internal sealed class ValidatorSet : IValidatorSet
{
	private readonly IPlateValidator _plateValidator;

	private readonly ILoadCaseValidator _loadCaseValidator;

	private readonly GridLineRules _gridLineValidator;

	public IPlateValidator PlateValidator => _plateValidator;

	public ILoadCaseValidator LoadCaseValidator => _loadCaseValidator;

	public GridLineRules GridLineValidator => _gridLineValidator;

	public ValidatorSet(IPlateValidator plateValidator, ILoadCaseValidator loadCaseValidator, GridLineRules gridLineValidator)
	{
		_plateValidator = plateValidator;
		_loadCaseValidator = loadCaseValidator;
		_gridLineValidator = gridLineValidator;
	}
}
