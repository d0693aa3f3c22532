/*
 * Loads template packages from a folder tree and returns their groups as one merged set.
 * ReadGroups calls ReadPackages, which finds every .waltp file under the path, reads each one with
 * ReadPackage and sorts the results; MergeToDefaultPackage then folds all later packages into the
 * first. Each package lists groups of template definitions stored in separate files relative to
 * the package, and names are localized for the given locale tag. Failures to discover files, read
 * a package or load one template are logged and skipped, so a partial result is returned instead
 * of an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DesignCodeSupport;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.DTO;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using Path = Alphaleonis.Win32.Filesystem.Path;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates
{
    public sealed class TemplatePackageReader
    {
        private readonly ILogger _logger;

        private readonly IFileSystemService _fileSystem;

        public TemplatePackageReader(ILogger logger, IFileSystemService fileSystem)
        {
            _logger = logger;
            _fileSystem = fileSystem;
        }

        public IList<TemplatePackageItemGroup> ReadGroups(string path, string localeTag)
        {
            var groups = new List<TemplatePackageItem>();
            groups.AddRange(ReadPackages(path, localeTag));
            // With no packages read, the merge yields null and an empty group list is returned.
            return MergeToDefaultPackage(groups)?.Groups ?? new List<TemplatePackageItemGroup>();
        }

        private string[] DiscoverTemplatePackageFiles(string path)
        {
            try
            {
                // Searches subfolders too; any error yields an empty array, which leads ReadGroups
                // to an empty list.
                return _fileSystem.GetFiles(path, "*.waltp",
                    SearchOption.AllDirectories);
            }
            catch (Exception exception)
            {
                _logger.Log(LoggingLevel.Error, () => "Could not discover template package files.", exception);
            }

            return new string[0];
        }

        private TemplatePackageItem ReadPackage(string path, string localeTag)
        {
            var x = new TemplatePackageItem();
            var templatesPackage = LocalizationService.DeserializePackage(File.ReadAllText(path));
            x.Package = templatesPackage;

            // Template paths in the package are relative to the package file's folder.
            var currentPathOfPackage = Path.GetDirectoryName(path) ?? ".\\";
            var fileName = Path.GetFileName(path);
            // Only a file with exactly this name, ignoring case, becomes the default package that
            // ReadPackages sorts first.
            x.IsDefault = string.Equals(fileName, "0 - Arrangement.waltp", System.StringComparison.OrdinalIgnoreCase);

            foreach (var group in templatesPackage.Groups)
            {
                var itemGroup = new TemplatePackageItemGroup(templatesPackage, group);
                itemGroup.Name = LocalizationService.GetLocalizedValue(group.Name, localeTag);
                foreach (var definition in group.Templates.OrderBy(t => t.Order))
                {
                    var readPath = Path.Combine(currentPathOfPackage, definition.Path);

                    try
                    {
                        var templateDefinition = LocalizationService.DeserializeToROS(_fileSystem
                            .ReadAllText(readPath));

                        // A name given in the package overrides the name stored in the template
                        // file.
                        templateDefinition.DisplayName = definition.Name ?? templateDefinition.DisplayName;

                        var templateDefinitionItem = new TemplateDefinitionItem()
                        {
                            Definition = templateDefinition,
                            Name = (definition.Name != null ? LocalizationService.GetLocalizedValue(definition.Name, localeTag) : null)
                                   ?? LocalizationService.GetLocalizedValue(templateDefinition.DisplayName, localeTag),
                            Order = definition.Order
                        };

                        itemGroup.TemplateDefinitions.Add(templateDefinitionItem);
                    }
                    catch (Exception ex)
                    {
                        // A failing template is left out, but the rest of the group still loads
                        // and the group is still added.
                        _logger.Log(
                            LoggingLevel.Error,
                            () => ("Cold not load template: '" + readPath + "'").AsLogExceptionMessage(), ex);
                    }
                }

                x.Groups.Add(itemGroup);
            }

            return x;
        }

        private TemplatePackageItem MergeToDefaultPackage(IList<TemplatePackageItem> packages)
        {
            // if there is a single package then return it
            if (packages.Count <= 1)
                return packages.FirstOrDefault();

            // convert all other packages into the default
            var defaultPackage = packages[0];
            // packages[0] is the default package when one was found, else the one with the lowest
            // Package.Order, because ReadPackages sorts that way; with three packages, items 1 and
            // 2 are merged into item 0 in sorted order.
            for (int i = 1; i < packages.Count; i++)
            {
                var add = packages[i];
                defaultPackage.MergeFrom(add);
            }

            // Same object as defaultPackage, now holding the merged content.
            return packages.FirstOrDefault();
        }

        /// <summary>
        /// Reads all package files, the default package first, then by package order.
        /// </summary>
        private List<TemplatePackageItem> ReadPackages(string path, string localeTag)
        {
            var packageFiles = new List<TemplatePackageItem>();
            var availablePackageFiles = DiscoverTemplatePackageFiles(path);
            foreach (var templatesPackageFile in availablePackageFiles)
            {
                try
                {
                    packageFiles.Add(ReadPackage(templatesPackageFile, localeTag));
                }
                catch (Exception ex)
                {
                    _logger.Log(LoggingLevel.Error, () => "Could not read template package.", ex);
                }
            }

            // true sorts before false, so the default comes first; OrderBy is stable, so packages
            // with equal Order keep discovery order.
            return packageFiles
                .OrderByDescending(x => x.IsDefault)
                .ThenBy(x => x.Package.Order)
                .ToList();
        }
    }
}
