/*
 * Declares a validator for stiffener design criteria items that also holds the whole list of them.
 */
using System.Collections.Generic;

using MeldaZa.Products.Wall.Model.Validation.Core;

namespace MeldaZa.Products.Wall.Model.Validation.API
{
    internal interface IStiffenerDesignCriteriaValidator : IEntityValidator<IStiffenerDesignCriteriaItem>, IValidatable
    {
        IEnumerable<IStiffenerDesignCriteriaItem> ToataStiffenerDesignCriterias { get; set; }
    }
}
