/*
 * Turns a TextCategory into text for stiffener properties. GetStiffenerLabel returns the value for
 * one linear object, read from its temporary stiffener assignment or from its own assignments, and
 * GetCategoryTitle returns the matching heading from the Strings members. Both switches list the
 * same nine categories, so a new TextCategory value must be added to each, or it falls to the
 * default branch and throws ArgumentOutOfRangeException.
 */
using EditorSupport;
using Palettes;
using MeldaZa.CoreAssets;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using PointComparison;

namespace CustomEntities
{
    /// <summary>
    ///     Properties helper class.
    /// </summary>
    internal static class CategoryLabelHelper
    {
        /// <summary>
        ///     Gets the category value by <see cref="TextCategory" />.
        /// </summary>
        /// <param name="projectContext">The model information.</param>
        /// <param name="linearObject">Member object.</param>
        /// <param name="category">Category enumeration.</param>
        /// <returns>The value of the <see cref="TextCategory" />.</returns>
        public static string GetStiffenerLabel(IWallProjectContext projectContext, LinearObjectModel linearObject,
            TextCategory category)
        {
            // A null object gives an empty string rather than an exception, before the project
            // context is touched.
            if (linearObject == null)
            {
                return string.Empty;
            }

            // The lookup may find no stiffener. The null-conditional reads below then return null,
            // not an empty string, for Label, Concrete, Reinforcement, DesignCriteria and
            // CrackingCoefficient.
            var stiffenerDefinition = projectContext.TemporaryAssignments.GetStiffener(linearObject);
            switch (category)
            {
                case TextCategory.Label:
                    return stiffenerDefinition?.Label;
                // Id comes from the object's own assignments, so it is returned even when no
                // stiffener definition was found.
                case TextCategory.Id:
                    return linearObject.LinearObjectAssignments.DisplayId;
                case TextCategory.Material:
                // These three categories have no stiffener value and always produce an empty
                // string.
                case TextCategory.Soils:
                case TextCategory.Thickness:
                    return string.Empty;
                case TextCategory.Concrete:
                    return stiffenerDefinition?.ConcreteLabel;
                case TextCategory.Reinforcement:
                    return stiffenerDefinition?.ReinforcementLabel;
                case TextCategory.DesignCriteria:
                    return stiffenerDefinition?.DesignCriteriaLabel;
                case TextCategory.CrackingCoefficient:
                    return stiffenerDefinition?.CrackingCoefficientsLabel;
                // An undefined enum value, such as a cast integer, ends here in an
                // ArgumentOutOfRangeException that carries the value.
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(category), category, null);
            }
        }

        /// <summary>
        ///     To display in the properties view panel.
        /// </summary>
        /// <param name="category">The type of property category.</param>
        /// <returns>Category string.</returns>
        public static string GetCategoryTitle(TextCategory category)
        {
            // Only the title text differs per case; for example, DesignCriteria maps to
            // StringDesignParam and CrackingCoefficient maps to StringCrackingCoeff.
            switch (category)
            {
                case TextCategory.Label:
                    return Strings.StringLabel;
                case TextCategory.Id:
                    return Strings.StringId;
                case TextCategory.Material:
                    return Strings.StringMaterial;
                case TextCategory.Soils:
                    return Strings.StringSoil;
                case TextCategory.Thickness:
                    return Strings.StringThickness;
                case TextCategory.Concrete:
                    return Strings.StringConcrete;
                case TextCategory.Reinforcement:
                    return Strings.StringReinforcement;
                case TextCategory.DesignCriteria:
                    return Strings.StringDesignParam;
                case TextCategory.CrackingCoefficient:
                    return Strings.StringCrackingCoeff;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(category), category, null);
            }
        }
    }
}
