/*
 * Assembles the wall reporting model and publishes it into ApplicationContext2. Both public save
 * methods go through UpdateReportAvailability. That method wraps a storage model with the solver's
 * current results, license and file information, a cover-page diagram and a screenshot list, then
 * replaces the context's Model and its UpdateOnly flag. SaveCurrentModel converts the project's
 * live model and always includes generated background diagrams. SaveModel takes a given storage
 * model and always clears UpdateOnly.
 */
using System.Linq;
using MeldaZa.Products.Wall.Editor.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.Misc;
using MeldaZa.Products.Wall.Services;
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using System;
using Records;
using EditorSupport;
using App.WallReports;
using MeldaZa.CoreAssets.AppManager.Wall.Core;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.Localizer;
using App.Diagrams;

namespace MeldaZa.Products.Wall.ViewModels.Reporting
{
    internal sealed class ReporterDataProvider : ReporterDataProvider2
    {
        private readonly ISettingsManager settingsManager;
        private readonly ApplicationContext2 reporterApplicationContext;
        private readonly IWallProjectContext projectContext;
        private readonly ISolverController solverResultsService;
        /// <summary>
        /// Extra images added by callers, appended after any generated ones on every save; nothing
        /// here clears the list, so its entries recur in each later model.
        /// </summary>
        private readonly IList<ReporterImageData> screenshots = new List<ReporterImageData>();

        public ReporterDataProvider(ApplicationContext2 reporterApplicationContext,
                                    IWallProjectContext projectContext,
                                    ISolverController solverResultsService,
                                    ISettingsManager settingsManager) {
            // Only the application context and project context are null-checked, and a missing one
            // throws ArgumentNullException here.
            this.reporterApplicationContext = reporterApplicationContext ?? throw new ArgumentNullException(nameof(reporterApplicationContext));
            this.projectContext = projectContext ?? throw new ArgumentNullException(nameof(projectContext));
            this.solverResultsService = solverResultsService;
            this.settingsManager = settingsManager;
        }

        public IList<ReporterImageData> Screenshots => this.screenshots;

        public void SaveModel(WallStorageModel storageModel, bool includeScreenshots) {
            this.UpdateReportAvailability(false, storageModel, includeScreenshots);
        }

        public void SaveCurrentModel(bool updateOnly) {
            var wallModel = this.projectContext.Model.ToStorageModel();
            this.UpdateReportAvailability(updateOnly, wallModel, true);
        }

        private void UpdateReportAvailability(bool updateOnly, WallStorageModel storageModel, bool includeScreenshots) {
            var model = new WallReportingModel(storageModel) {
                Results = this.solverResultsService.Results,
                GeneralInfo = this.CreateGeneralInfo()
            };

            // Generated background diagrams are added first, so they come ahead of the
            // cover-page-free caller screenshots.
            if (includeScreenshots) {
                var backgroundDiagramsGenerator = new BackgroundDiagramsGenerator();
                var backgroundImages = backgroundDiagramsGenerator.GenerateReporterImages(this.settingsManager, this.projectContext, this.solverResultsService, this.settingsManager.ReporterSettings);
                model.Screenshots.AddRange(backgroundImages);
            }

            model.CoverPageImage = this.CreateCoverPageScreenshot();
            model.Screenshots.AddRange(this.Screenshots);
            // Exactly one image ends up flagged as last: with 3 generated and 2 caller images only
            // the fifth is flagged, and an empty list flags none.
            model.Screenshots.ForEach(m => m.IsLastOnList = false);

            if (model.Screenshots.Any())
            {
                model.Screenshots.Last().IsLastOnList = true;
            }

            // The new model replaces whatever the context held before, and UpdateOnly is then set
            // on the context's existing DisplayOptions.
            this.reporterApplicationContext.Model = model;
            this.reporterApplicationContext.DisplayOptions.UpdateOnly = updateOnly;
        }

		private ReporterImageData CreateCoverPageScreenshot() {
            // The cover page is a diagram titled with the model string, showing plates and
            // stiffeners extruded and the grid hidden.
            var coverPageCameraSource = new DiagramImageData(solverResultsService, projectContext, settingsManager) {
                Title = Strings.StringModel,
                ViewType = devDept.Eyeshot.viewType.Lat3Dy,
                NullForEmptyModel = true
            };
            coverPageCameraSource.Options.ShowGrid = false;
            coverPageCameraSource.Options.ShowStiffeners = true;
            coverPageCameraSource.Options.ShowPlates = true;
            coverPageCameraSource.Options.Extrude = true;

            return coverPageCameraSource;
        }

        private string GetVersion() {
            return string.Empty;
        }

		public LicenseInfo CreateGeneralInfo() {
            var licenseData = this.reporterApplicationContext.ApplicationLicenseData;

            // The file name falls back from the loaded path to the imported path, then to the
            // untitled string; with no loaded file and an imported file, the imported path is
            // used.
            var fileName = this.projectContext.CurrentlyLoadedFilePath;
            if (string.IsNullOrWhiteSpace(fileName) && !string.IsNullOrWhiteSpace(this.projectContext.CurrentlyImportedFilePath)) {
                fileName = this.projectContext.CurrentlyImportedFilePath;
            }

            if (string.IsNullOrWhiteSpace(fileName)) {
                fileName = Strings.StringUntitled;
            }

            // License fields come straight from the application license data, and the product text
            // is the wall product's long name followed by GetVersion().
            return new LicenseInfo() {
                LicenseeName = licenseData.LicensedTo,
                LockingCode = licenseData.LockingCode,
                ProductAndVersion = WallGlobalInfo.LongName + GetVersion(),
                LicenseId = licenseData.LicenseId,
                FileName = fileName,
                IsTrial = licenseData.IsTrial
            };
		}
	}
}
