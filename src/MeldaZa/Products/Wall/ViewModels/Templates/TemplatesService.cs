using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.DTO;
using MeldaZa.CoreAssets.GUI.Framework.IO;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Logger;
using WallDefinitions;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
    /// <summary>
    /// Defines a Template service used for loading templates from file packages.
    /// </summary>
    public sealed class TemplatesService : ITemplatesService
    {
        /// <summary>
        /// Not referenced by the code in this class.
        /// </summary>
        private const string DefaultCultureInfo = "en-US";

        private readonly ILogger logger;

        private readonly IFileSystemService fileSystemService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesService" /> class.
        /// </summary>
        /// <param name="logger">Service used for logging error and warning messages.</param>
        /// <param name="fileSystemService">Service used to get the installed templates paths.</param>
        public TemplatesService(ILogger logger, IFileSystemService fileSystemService)
        {
            this.logger = logger;
            this.fileSystemService = fileSystemService;
        }

        /// <summary>
        /// Load the templates from a specified location.
        /// </summary>
        /// <returns>List of loaded templates.</returns>
        public IList<TemplatePackageGroupViewModel> LoadTemplateGroups()
        {
            // The templates folder is resolved relative to the application, not the current
            // working directory.
            var templatesFolderPath = this.fileSystemService.ResolveApplicationRelativePath(".\\Templates");
            var templateReader = new TemplatePackageReader(this.logger, this.fileSystemService);
            // The reader receives this service's ToString() value as its second argument.
            var templateGroups = templateReader.ReadGroups(templatesFolderPath, this.ToString());
            // Each package group becomes a view model whose templates keep their definition and
            // display name; the display settings are copied unchanged.
            return templateGroups.Select(x => new TemplatePackageGroupViewModel(x.TemplateDefinitions.Select(y => new TemplateViewModel(y.Definition, y.Name)).ToList())
                                              {
                                                  Name = x.Name,
                                                  DisplayColumnsCount = x.DisplayColumnsCount,
                                                  TemplatesGroup = x.TemplatesGroup
                                              }).ToList();
        }
    }
}
