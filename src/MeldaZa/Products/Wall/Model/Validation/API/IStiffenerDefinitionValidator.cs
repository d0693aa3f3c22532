/*
 * Declares a validator for stiffener definitions that also holds every stiffener definition and,
 * under ToataStiffenerDesignCriterias, every stiffener design criterion.
 */
using System.Collections.Generic;

using MeldaZa.Products.Wall.Model.Validation.Core;

namespace MeldaZa.Products.Wall.Model.Validation.API
{
    internal interface IStiffenerDefinitionValidator : IEntityValidator<IStiffenerDefinitionItem>, IValidatable
    {
        IEnumerable<IStiffenerDefinitionItem> TotalStiffenerDefinitions { get; set; }
        IEnumerable<IStiffenerDesignCriteriaItem> ToataStiffenerDesignCriterias { get; set; }
    }
}
