/*
 * Finds template files for a unit system and design code, using a file name built from both inside
 * a templates folder that is resolved against the current directory. OpenTemplate falls back to
 * the ACI11 template for the same unit system and returns null when neither file exists;
 * GetTemplatePath only builds the path and doesn't check the disk.
 */
using System;
using System.IO;
using App.UnitDisplay;
using ProjectFileTypes;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Units;
using File = Alphaleonis.Win32.Filesystem.File;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace LegacyImport
{
    internal sealed class TemplatePathResolver : TemplateLocatorBase
    {
        private readonly string rootPath;

        public TemplatePathResolver(string legacyTemplatesDirectoryPath)
        {
            // A null or blank folder becomes empty, so templates are then looked up directly in
            // the current directory.
            if (string.IsNullOrWhiteSpace(legacyTemplatesDirectoryPath))
            {
                legacyTemplatesDirectoryPath = string.Empty;
            }

            rootPath = legacyTemplatesDirectoryPath;
        }

        public override Stream OpenTemplate(UnitSystem unitSystem, DesignCode designCode)
        {
            var templatePath = ResolveTemplatePath(unitSystem, designCode);
            if (File.Exists(templatePath))
            {
                return File.OpenRead(templatePath);
            }

            // The fallback keeps the requested unit system; when that file is missing too the
            // result is null, so callers must handle a null stream.
            var fallbackPath = ResolveTemplatePath(unitSystem, DesignCode.ACI11);
            return File.Exists(fallbackPath) 
                ? File.OpenRead(fallbackPath) 
                : (Stream) null;
        }

        public override string GetTemplatePath(UnitSystem unitSystem, DesignCode designCode)
        {
            return ResolveTemplatePath(unitSystem, designCode);
        }

        public static string BuildTemplateFileName(UnitSystem unitSystem, DesignCode designCode)
        {
            // Any unit system other than SIMetric is labelled US.
            var unitSystemLabel = unitSystem == UnitSystem.SIMetric ? "SI" : "US";
            var designCodeLabel = new DefaultLocalization().AvailableDesignCodes.GetValueOrThrow(designCode);
            // For example, SIMetric with a code labelled L gives "L SI Template." followed by the
            // input-file extension.
            return string.Format("{0} {1} Template.{2}", designCodeLabel, unitSystemLabel, FileExtensionInfo.InputFileExtension);
        }

        private string ResolveTemplatePath(UnitSystem unitSystem, DesignCode designCode)
        {
            var templateFileName = BuildTemplateFileName(unitSystem, designCode);
            var designCodeTemplateFilePath = Path.Combine(rootPath, templateFileName);
            return Path.Combine(Environment.CurrentDirectory, designCodeTemplateFilePath);
        }
    }
}
