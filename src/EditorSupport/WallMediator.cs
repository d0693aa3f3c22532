/*
 * Builds wall storage models for new projects and runs editing actions as undoable steps. The
 * factory first tries the default project template when settings enable it, stamping the result as
 * an untitled project. Otherwise it builds a default model from the startup design code and unit
 * system and passes it through the storage transformer. Failures on the default-template path are
 * logged and published as warnings, while the explicit unit-system overload falls back to a
 * default model without reporting. The runner applies pending definition changes, runs the action
 * through the undo manager, and undoes it on a RevertActionException. It sends other exceptions to
 * a geometry error dialog or the general error handler, and on success resets geometry state
 * against the viewport renderer.
 */
namespace EditorSupport
{
    using Failures;
    using WallStorage;
    using App.UnitDisplay;
    using ViewportState;
    using LegacyImport;
    using MeldaZa.CoreAssets.GUI.Framework.Tools;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
    using MeldaZa.CoreAssets.GUI.Framework.Services;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Logger;
    using MeldaZa.CoreAssets.AppManager.Wall.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.Storage;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.Products.Wall.Model;
    using MeldaZa.Products.Wall.Services;
    using MeldaZa.CoreAssets.Localizer;
    using MeldaZa.CoreAssets.Units;
    using MeldaZa.CoreAssets.GUI.Framework.UndoRedo;
    using MeldaZa.CoreAssets.GUI.Framework;
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Supplies new-project storage models, preferring a template stream over a generated default,
    /// with the unit system and design code taken from startup settings or from the caller.
    /// </summary>
    internal sealed class WallModelFactory : IStorageModelFactory
    {
        private readonly IUndoManager undoManager;
        private readonly ISettingsManager settingsManager;
        private readonly TemplateLocatorBase templateLocator;
        private readonly INotificationService notificationService;
        private readonly ILogger logger;
        private readonly IWallStorageTransformer storageTransformer;
        /// <summary>
        /// Created with the factory rather than injected; its localization facade supplies the
        /// display names of design codes and unit systems used in warning text.
        /// </summary>
        private readonly ApplicationFacade applicationFacade = new LocalizationProvider();
        public WallModelFactory(IUndoManager undoManager, ISettingsManager settingsManager, TemplateLocatorBase templateLocator, INotificationService notificationService, ILogger logger, IWallStorageTransformer storageTransformer)
        {
            this.undoManager = undoManager;
            this.settingsManager = settingsManager;
            this.templateLocator = templateLocator;
            this.notificationService = notificationService;
            this.logger = logger;
            this.storageTransformer = storageTransformer;
        }

        /// <summary>
        /// The undo manager is disabled only around the template branch; the fallback below runs
        /// after the using block has ended. A returned model passes through the storage transformer
        /// once, either inside LoadDefaultTemplate or just before returning.
        /// </summary>
        public WallStorageModel CreateStorageModel()
        {
            WallStorageModel model;
            using (undoManager.Disable())
            {
                if (settingsManager.StartupDefaultLoadDefinitionsFromTemplates)
                {
                    WallStorageModel templateModel;
                    if ((templateModel = LoadDefaultTemplate()) != null)
                    {
                        // Metadata is reset so the template's own date, description and project
                        // name do not appear in the new project.
                        templateModel.ModelInfo.Date = DateTime.Now;
                        templateModel.ModelInfo.Description = string.Empty;
                        templateModel.ModelInfo.Project = Strings.StringUntitled;
                        return templateModel;
                    }
                }
            }

            // Reached when templates are switched off or LoadDefaultTemplate returned null; note
            // the argument order here is design code first, then unit system.
            model = global::App.UnitDisplay.WallModelFactory.CreateDefaultModel(settingsManager.StartupDefaultDesignCode, settingsManager.StartupDefaultUnitSystem);
            storageTransformer.TransformStorageModel(model);
            return model;
        }
        /// <summary>
        /// Unlike the parameterless overload, this path neither applies the storage transformer nor
        /// publishes warnings.
        /// </summary>
        public WallStorageModel CreateStorageModel(UnitSystem unitSystem, DesignCode designCode)
        {
            return LoadModelFromTemplate(unitSystem, designCode);
        }

        private string GetDefaultDesignCodeName()
        {
            // The name is looked up from the startup design code setting, so warnings always
            // describe the default template, not one requested through the explicit overload.
            return applicationFacade.LocalizationFacade.AvailableDesignCodes[settingsManager.StartupDefaultDesignCode];
        }

        private string GetDefaultUnitSystemName()
        {
            return applicationFacade.LocalizationFacade.AvailableUnitSystems[settingsManager.StartupDefaultUnitSystem];
        }

        private void PublishTemplateWarning(string format, Exception exception)
        {
            // The format's two placeholders are filled as unit system first, then design code.
            string projectTemplate = format.FormatWith(GetDefaultUnitSystemName(), GetDefaultDesignCodeName()).ToDisplayText();
            logger.Log(LoggingLevel.Warning, () => projectTemplate, exception);
            // The warning's source carries the expected template path, which is computed even when
            // the template was not found.
            OperationSourceInfo source = new OperationSourceInfo(WallGlobalInfo.ShortName.ToDisplayPrefix() + Strings.StringProjectTemplate, templateLocator.GetTemplatePath(settingsManager.StartupDefaultUnitSystem, settingsManager.StartupDefaultDesignCode));
            notificationService.PublishWarning(source, projectTemplate, exception);
        }

        private WallStorageModel LoadModelFromTemplate(UnitSystem unitSystem, DesignCode designCode)
        {
            // Stays null when the stream is null, the file fails validation, or opening or parsing
            // throws.
            WallStorageModel model = null;
            try
            {
                using (Stream stream = templateLocator.OpenTemplate(unitSystem, designCode))
                {
                    if (stream != null)
                    {
                        StorageProvider provider = new StorageProvider();
                        ValidationResult2 result = provider.OpenFileInput(stream);

                        if (result.IsValid)
                        {
                            model = result.Model;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // Every failure above ends here, so callers always receive a model.
            if (model == null)
            {
                model = global::App.UnitDisplay.WallModelFactory.CreateDefaultModel(designCode, unitSystem);
            }

            return model;
        }

        /// <summary>
        /// Split into two try blocks so the warning can tell apart a missing template (null
        /// stream), a failure to open it, and a failure while parsing or transforming it.
        /// </summary>
        private WallStorageModel LoadDefaultTemplate()
        {
            Stream stream;
            try
            {
                stream = templateLocator.OpenTemplate(settingsManager.StartupDefaultUnitSystem, settingsManager.StartupDefaultDesignCode);
                if (stream == null)
                {
                    PublishTemplateWarning(Strings.StringCouldNotFindTheDefaultProjectTemplateForUnitSystemXAndDesignCodeY, null);
                    return null;
                }
            }
            catch (Exception openException)
            {
                PublishTemplateWarning(Strings.StringCouldNotOpenTheDefaultProjectTemplateForUnitSystemXAndDesignCodeY, openException);
                return null;
            }

            try
            {
                // Taking ownership of the already opened stream here disposes it even when parsing
                // or transforming throws.
                using (stream)
                {
                    StorageProvider provider = new StorageProvider();
                    ValidationResult2 result = provider.OpenFileInput(stream);

                    if (result.IsValid)
                    {
                        return storageTransformer.TransformStorageModel(result.Model);
                    }

                    // A template that opens but fails validation returns null without any warning,
                    // and the caller falls back to the default model.
                    return null;
                }
            }
            catch (Exception loadException)
            {
                PublishTemplateWarning(Strings.StringCouldNotLoadTheDefaultProjectTemplateForUnitSystemXAndDesignCodeY, loadException);
            }

            return null;
        }
    }

    /// <summary>
    /// Wraps editor actions so each runs through the undo manager and any failure is turned into a
    /// false result plus user feedback instead of propagating.
    /// </summary>
    internal sealed class UndoableOperationRunner : EditorService
    {
        private readonly IUndoManager undoManager;
        private readonly IErrorsHandlingService errorsHandlingService;
        private readonly ILogger logger;
        private readonly IDialogService dialogService;
        private readonly IApplicationInfoProvider applicationInfoProvider;
        private readonly IWallProjectContext projectContext;
        private readonly ViewportManager viewportManager;

        public UndoableOperationRunner(IUndoManager undoManager, IErrorsHandlingService errorsHandlingService, ILogger logger, IDialogService dialogService, IApplicationInfoProvider applicationInfoProvider, IWallProjectContext projectContext, ViewportManager viewportManager)
        {
            this.undoManager = undoManager;
            this.errorsHandlingService = errorsHandlingService;
            this.logger = logger;
            this.dialogService = dialogService;
            this.applicationInfoProvider = applicationInfoProvider;
            this.projectContext = projectContext;
            this.viewportManager = viewportManager;
        }

        /// <summary>
        /// Returns true only when no exception escapes; a null action throws before any definition
        /// changes are applied.
        /// </summary>
        public bool RunUndoableAction(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            try
            {
                // Definition changes are applied inside the try, so an exception they raise is
                // handled the same way as one from the action.
                WallModelHelper.ApplyDefinitionChanges(projectContext);
                UndoAction.Run(undoManager, action);
            }
            catch (RevertActionException)
            {
                // A RevertActionException cancels the operation: the undo manager is asked to undo
                // and the method returns false without showing an error.
                undoManager.Undo(false);
                return false;
            }
            catch (Exception exception)
            {
                HandleException(exception);
                return false;
            }

            // Reached only on success; both failure paths return before geometry state is reset.
            WallModelHelper.ResetGeometryState(projectContext.Model, viewportManager.Renderer);
            return true;
        }

        /// <summary>
        /// Same flow as the Action overload; this method's result does not read the delegate's
        /// bool, so it is true whenever no exception escapes.
        /// </summary>
        public bool RunUndoableAction(Func<bool> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            try
            {
                WallModelHelper.ApplyDefinitionChanges(projectContext);
                UndoAction.Run(undoManager, action);
            }
            catch (RevertActionException)
            {
                undoManager.Undo(false);
                return false;
            }
            catch (Exception exception)
            {
                HandleException(exception);
                return false;
            }

            WallModelHelper.ResetGeometryState(projectContext.Model, viewportManager.Renderer);
            return true;
        }

        /// <summary>
        /// Public so other editor code can route exceptions through the same geometry check and
        /// fallback.
        /// </summary>
        public void HandleException(Exception exception)
        {
            if (!TryHandleGeometryException(exception))
            {
                errorsHandlingService.HandleUnexpectedException(exception, "{7FD197DD-4C58-4FA1-A270-31E30E66B6D8}", new OperationSourceInfo(applicationInfoProvider.ApplicationName));
            }
        }

        private bool TryHandleGeometryException(Exception exception)
        {
            // The exception itself is checked first, then its inner exceptions, taking the first
            // GeometryOperationException; for example, a wrapper whose inner exception is one
            // shows the geometry dialog instead of the unexpected-error handling.
            GeometryOperationException geometryException = exception as GeometryOperationException ?? ExceptionFormatter.GetInnerExceptions(exception).OfType<GeometryOperationException>().FirstOrDefault();
            if (geometryException != null)
            {
                ShowGeometryError(geometryException);
                return true;
            }

            return false;
        }

        private void ShowGeometryError(GeometryOperationException exception)
        {
            // The error is logged before the modal dialog, whose text joins a localized
            // description of the invalid result with a cancellation notice.
            logger.Log(MeldaZa.CoreAssets.Logger.LoggingLevel.Error, exception);
            string message = dialogService.PrepareMessage(Strings.StringTheGeometryOperationResultIsNotValid.ToDisplayText(), Strings.StringOperationHasBeenCanceled.ToDisplayText());
            dialogService.Show(dialogService.ActiveWindow, message, applicationInfoProvider.ApplicationName, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, MessageBoxOptions.None);
        }
    }
}
