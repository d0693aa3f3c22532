/*
 * Checks one template for the given unit system and collects problems as TemplateError entries
 * named after the template's DisplayName, returning an empty list when there are none. Only
 * parameters under sets and groups whose UnitSystems contain the converted unit system are
 * checked; design codes play no part.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    /// <summary>
    /// Checks that a template can run: it has a script, and every parameter used with the unit system has a key of
    /// its own.
    /// </summary>
    internal static class TemplatesValidator
    {
        public static IList<TemplateError> Validate(WallTemplateDefinition definition, UnitSystem unitSystem)
        {
            var errors = new List<TemplateError>();
            // The null-conditional call also treats a missing Geometry element as having no
            // script.
            if (string.IsNullOrWhiteSpace(definition.Geometry?.Code))
            {
                errors.Add(new TemplateError(definition.DisplayName, "The template has no script."));
            }

            var unitSpecs = SpecsConverter.ToSpecs(unitSystem);
            // Example: with keys h, w, h and a blank one, the result holds one missing-key error
            // and one duplicate error for h.
            var keys = definition.ParameterGroupSets
                .Where(s => s.UnitSystems.HasFlag(unitSpecs))
                .SelectMany(s => s.ParameterGroups)
                .Where(g => g.UnitSystems.HasFlag(unitSpecs))
                .SelectMany(g => g.Parameters)
                .Select(p => p.Key)
                .ToList();
            if (keys.Any(string.IsNullOrWhiteSpace))
            {
                errors.Add(new TemplateError(definition.DisplayName, "A parameter has no key."));
            }

            // Each duplicated key yields one error however often it repeats; blank keys are left
            // to the check above, so they are not reported as duplicates too.
            foreach (var key in keys.Where(k => !string.IsNullOrWhiteSpace(k)).GroupBy(k => k).Where(g => g.Count() > 1))
            {
                errors.Add(new TemplateError(definition.DisplayName, "The parameter key '" + key.Key + "' is used more than once."));
            }

            return errors;
        }
    }
}
