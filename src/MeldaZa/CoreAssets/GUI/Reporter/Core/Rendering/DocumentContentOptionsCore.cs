/*
 * Gives option sets a base whose virtual hooks return false or null until a subclass overrides
 * them. GetOptions uses reflection to gather every public instance property of the runtime type
 * whose declared type is exactly Option. HasOptions then checks whether any of those values is
 * set.
 */
using MeldaZa.CoreAssets.GUI.Reporter.Core.Data;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering
{
    public class DocumentContentOptionsCore
    {
        public virtual bool IsOptionIncluded(Option option)
        {
            return false;
        }

        public virtual Option AutomatedPageBreaksOption()
        {
            return null;
        }

        public virtual Option GetSecondaryOption()
        {
            return null;
        }

        public virtual Option GetCoverOption()
        {
            return null;
        }

        public IReadOnlyList<Option> GetOptions()
        {
            // Properties declared as a subclass of Option are not matched. Null values stay in the
            // list, and the order is whatever reflection returns.
            return GetType()
                .GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(Option))
                .ToList()
                .Select(p => (Option)p.GetValue(this))
                .ToList();
        }

        public bool HasOptions()
        {
            // Skips null properties, so a subclass with no Option properties, or only null ones,
            // returns false.
            return GetOptions().Any(o => o != null && o.IsSet());
        }
    }
}
