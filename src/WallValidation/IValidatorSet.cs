/*
 * Groups the plate, load case and grid line validators; a separate bounds validator validates with
 * notify and refresh both defaulting to true.
 */
using MeldaZa.Products.Wall.Model.Validation.Core;

namespace WallValidation
{
    internal interface IValidatorSet
    {
        IPlateValidator PlateValidator
        {
            get;
        }

        ILoadCaseValidator LoadCaseValidator
        {
            get;
        }

        GridLineRules GridLineValidator
        {
            get;
        }
    }

    internal interface IBoundsValidator
    {
        bool Validate(bool notify = true, bool refresh = true);
    }
}
