using System.IO;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Units;

namespace LegacyImport
{
    /// <summary>
    /// Finds the template model a new project starts from, by unit system and design code.
    /// </summary>
    internal abstract class TemplateLocatorBase
    {
        /// <summary>
        /// Null when no template file exists.
        /// </summary>
        public abstract Stream OpenTemplate(UnitSystem unitSystem, DesignCode designCode);

        public abstract string GetTemplatePath(UnitSystem unitSystem, DesignCode designCode);
    }
}
