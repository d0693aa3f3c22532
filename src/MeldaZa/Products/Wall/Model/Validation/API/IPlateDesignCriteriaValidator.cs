/*
 * Declares a validator for plate design criteria items that also holds the full set of definitions
 * in TotalDefinitions.
 */
using System.Collections.Generic;

using MeldaZa.Products.Wall.Model.Validation.Core;

namespace MeldaZa.Products.Wall.Model.Validation.API
{
    internal interface IPlateDesignCriteriaValidator : IEntityValidator<IPlateDesignCriteriaViewItem>, IValidatable
    {

        IEnumerable<IPlateDesignCriteriaViewItem> TotalDefinitions { get; set; }
    }
}
