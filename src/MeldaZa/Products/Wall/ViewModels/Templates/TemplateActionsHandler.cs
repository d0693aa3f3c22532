/*
 * Carries out the backstage template commands: refreshing the project from the active template
 * viewport, starting a new blank project, and opening a template picked in the selector dialog.
 * Refresh validates the template parameters, evaluates the viewport's engine, merges coincident
 * nodes and checks capacity limits before handing a unit-transformed storage model to the message
 * bus. Opening builds a TemplateEngine from the selector's definition, group, unit system and
 * design code, evaluates it, resets the project state, then loads the model into the default
 * viewport through nested dispatcher calls. All three commands set the status bar's design code
 * from the model they work with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Jint.Runtime;
using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.Framework.Core;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine;
using MeldaZa.CoreAssets.AppManager.Wall.Templates.Storage;
using MeldaZa.CoreAssets.Units;
using MeldaZa.CoreAssets.Wall.Core.ViewModels.Templates;
using FluentValidation.Results;
using WallDefinitions;
using EditorSupport;
using App.WallReports;
using EditorServices;
using TemplatesScope;
using TemplateResults;
using TemplateEngineSupport;
using App.WallModelValidation;
using App.UnitDisplay;
using WallInfrastructure;
using ViewportState;

namespace MeldaZa.Products.Wall.ViewModels.Templates
{
   
    /// <summary>
    /// Implements the template commands of TemplateActionsBase, reaching the GUI, viewports,
    /// message bus and undo history through the injected service container.
    /// </summary>
    internal sealed class TemplateActionsHandler : TemplateActionsBase
   {
      private readonly ITemplateSelector _templateSelector;
      private readonly IWallStorageTransformer _unitsChangeHelper;
      private readonly IBaseTemplateModelProvider _baseTemplateModelProvider;
      private readonly IChangeTracker _changesTracker;
      private readonly IReporterRunner _reporterRunner;
      private readonly IServiceContainer _services;
      private readonly ITemplatesEditorScope _templatesEditorScope;

      #region Constructor

      public TemplateActionsHandler(IServiceContainer services, ITemplatesEditorScope templatesEditorScope,
         ITemplateSelector templateSelector, IWallStorageTransformer unitsChangeHelper,
         IBaseTemplateModelProvider baseTemplateModelProvider, IChangeTracker changesTracker,
         IReporterRunner reporterRunner)
      {
         _templateSelector = templateSelector;
         _unitsChangeHelper = unitsChangeHelper;
         _baseTemplateModelProvider = baseTemplateModelProvider;
         _changesTracker = changesTracker;
         _reporterRunner = reporterRunner;
         _services = services;
         _templatesEditorScope = templatesEditorScope;
      }

      #endregion

      /// <summary>
      /// Acts only when the active viewport is a FixedViewport and its evaluated model passes
      /// ValidateModel; otherwise it returns quietly and leaves the current project as it is.
      /// </summary>
      public override void RefreshActiveTemplate()
      {
         var viewport = _services.Viewports.ActiveViewport as FixedViewport;
         if (viewport == null)
            return;

         WallModel previewedModel;
         if (!ValidateModel(viewport, out previewedModel))
            return;

         _services.GuiController.CloseBackstage();
         // The status bar update and the refresh from storage are deferred to the application
         // thread and run after the backstage has closed; undo is switched on before
         // RefreshFromStorage runs.
         LayoutHelper.BeginInvokeOnApplicationThread
         (
            () =>
            {
               UpdateStatusBar(previewedModel);

               WallStorageModel storageModel = previewedModel.ToStorageModel();

               // The units transform is applied to the storage model before the message bus sees
               // it.
               _unitsChangeHelper.TransformStorageModel(storageModel);
               
               _services.UndoManager.IsEnabled = true;
               _services.MessageBus.RefreshFromStorage(storageModel, true);
            }
         );
      }

      /// <summary>
      /// The status bar takes its design code from the current project model before the backstage
      /// closes and the standard New command runs.
      /// </summary>
      public override void CreateNewTemplate()
      {
         UpdateStatusBar(_services.ProjectContext.Model);
         
         _services.GuiController.CloseBackstage();
         _services.Commands.New.Execute();
      }

      /// <summary>
      /// Returns with nothing changed if the dialog is cancelled or the save prompt is not
      /// confirmed; a null confirmation counts as not confirmed because of GetValueOrDefault.
      /// </summary>
      public override void HandleOpenTemplatesSelector()
      {
         try
         {
            if (!_templateSelector.ShowDialog(_services.WindowLocator.GetOwnerWindow() as IPanelView))
               return;

            if (!_services.MessageBus.IsSaveConfirmed().GetValueOrDefault())
               return;

            var templateDefinition = _templateSelector.SelectedTemplate.Definition;

            TemplateEngine templateEngine = CrateTemplateEngineFor(templateDefinition, _templateSelector.SelectedGroup.TemplatesGroup,
               _templateSelector.SelectedUnitSystem.Value, _templateSelector.SelectedDesignCode.Value);

            // Effective values are applied to the engine before its first evaluation.
            templateEngine.ApplyEffectiveValues();

            TemplateRunResult result = templateEngine.Evaluate(false);

            // Coincident nodes are merged on the converted model before display, in the same way
            // as in ValidateModel.
            var selectedModel = _services.StorageModelConverter.ToWallModel(result.Model);

            WallModelHelper.MergeCoincidentNodes(selectedModel);

            _reporterRunner.ResetReporter();

            _services.GuiController.IsBackstageOpen = false;

            _services.GuiController.IsStartupPageOpen = false;

            _services.GuiController.RefreshStatus();

            // Clearing both file paths, the tracked changes and the undo history turns the
            // template result into an untitled project, which matches the title set below.
            _services.ProjectContext.CurrentlyLoadedFilePath = null;

            _services.ProjectContext.CurrentlyImportedFilePath = null;

            _changesTracker.DiscardChanges();

            _services.UndoManager.Clear();
            
            _services.GuiController.ApplicationTitle = "{0} - {1}".FormatWith(_services.ApplicationInfo.ApplicationName,
               Strings.StringUntitled);
            UpdateStatusBar(selectedModel);

            // Deferred viewport setup waits for the Eyeshot initializers, attaches the engine and
            // a runtime view model, replaces the model, rebuilds geometry and switches to the
            // templates editor scope.
            LayoutHelper.BeginInvokeOnApplicationThread(
               () =>
               {
                  EyeshotInitializer.Instance.WaitForInitializers();
                  var viewport = _services.Viewports.GetOrCreateDefaultViewport();
                  viewport.Engine = templateEngine;
                  viewport.RuntimeViewModel = new TemplateRuntimeViewModel(templateEngine);

                  viewport.Project.TryReplaceModel(selectedModel, false);

                  viewport.RenderingContext.Geometry.RebuildGeometries();
                  viewport.ScopeSettings.ActiveScope = _templatesEditorScope;

                  var renderOptions = viewport.EditorContext.RenderOptions;
                  // The point-load colour filter uses the first load case definition, or null when
                  // the model has none.
                  renderOptions.NodesLoadCasePointLoadColorFilter = selectedModel.LoadCaseDefinitions.FirstOrDefault()?.Case;
                  renderOptions.ShowPlateLabels = false;

                  // A second deferred step clears the loading flag, activates and fits the
                  // viewport and renders it; a third, at ApplicationIdle priority, invalidates the
                  // editor once pending dispatcher work has run.
                  LayoutHelper.BeginInvokeOnApplicationThread(
                     () =>
                     {
                        _services.GuiController.IsLoading = false;

                        _services.Viewports.ActivatePane(viewport.Host.Pane);
                        viewport.FitAll();
                        viewport.Renderer.RenderView(true, false, true);

                        LayoutHelper.BeginInvokeOnApplicationThread(
                           () => viewport.Renderer.InvalidateEditor(), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                     }
                  );
               }
            );
         }
         catch (Esprima.ParserException ex)
         {
            // Parse errors, script runtime errors and any other exception all report the same
            // failed-to-initialize message and close the backstage; only a JavaScriptException
            // adds its stack trace, and only on a development machine.
            var errorMesage = Strings.StringFailedToInitializeTemplate.FormatWith();
            _services.ErrorsHandler.HandleUnexpectedException(errorMesage, ex, _services.ApplicationInfo.AppInfo());
            _services.GuiController.IsBackstageOpen = false;
         }
         catch (JavaScriptException ex)
         {
            var errorMesage = Strings.StringFailedToInitializeTemplate.FormatWith();
            if (DevelopmentHelper.ExecutesOnDevelopmentMachine())
            {
               errorMesage += Environment.NewLine + ex.StackTrace;
            }
            _services.ErrorsHandler.HandleUnexpectedException(errorMesage, ex, 
               _services.ApplicationInfo.AppInfo());
            _services.GuiController.IsBackstageOpen = false;
         }
         catch (Exception ex)
         {
            _services.ErrorsHandler.HandleUnexpectedException(Strings.StringFailedToInitializeTemplate.FormatWith(), ex,
               _services.ApplicationInfo.AppInfo());
            _services.GuiController.IsBackstageOpen = false;
         }
      }

      #region Support Methods

      /// <summary>
      /// Looks up the display value for the model's design code among the available design codes of
      /// a new DefaultLocalization.
      /// </summary>
      private void UpdateStatusBar(WallModel model)
      {
         var capacityChecker = new DefaultLocalization();
         _services.GuiController.StatusBar.DesignCode.Value =
            capacityChecker.AvailableDesignCodes.GetValue(model.ModelInfo.DesignCode);
      }

      /// <summary>
      /// Returns true only when the template parameters are valid, evaluation gives no errors and
      /// the storage model fits within WallLimits; previewedModel is null after a parameter or
      /// evaluation failure but is already assigned after a capacity failure, so callers use it
      /// only on true.
      /// </summary>
      private bool ValidateModel(FixedViewport viewport, out WallModel previewedModel)
      {
         previewedModel = default(WallModel);
         try
         {
            // Validate template parameters if any
            var isMessageHandled = new ValidationEventArgs2();
            _services.MessageBus.ValidateTemplateParameters(isMessageHandled);
            previewedModel = null;
            // When the message bus reports invalid parameters, an error dialog is shown and
            // evaluation is skipped.
            if (!isMessageHandled.IsValid==true)
            {
               _services.DialogService.Show(_services.WindowLocator.GetOwnerWindow(), Strings.StringPleaseCorrectErrorsInTemplateParameters.FormatWith(), Strings.StringError,
                   MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);
               return false;
            }

            var result = viewport.Engine.Evaluate(true);
            // Evaluation errors fail here without any dialog.
            if (result.Errors.Any())
               return false;

            previewedModel = new WallModel(result.Model);
            WallModelHelper.MergeCoincidentNodes(previewedModel);

            WallStorageModel storageModel = _services.StorageModelConverter.ToStorageModel(previewedModel);

            // Capacity is checked on the storage form; each validation error message goes on its
            // own line under the capacity-exceeded heading.
            var capacityValidator = new WallCapacityValidator(new WallLimits());

            var validationResult = capacityValidator.Validate(storageModel);

            if (!validationResult.IsValid)
            {
               var errorMessage = Strings.StringModelCapacityExceeded.FormatWith() + Environment.NewLine +
                  string.Join(Environment.NewLine, validationResult.Errors.Select(e => e.ErrorMessage));

               _services.DialogService.Show(_services.WindowLocator.GetOwnerWindow(), errorMessage, Strings.StringError,
                  MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);
               return false;
            }
            return true;
         }
         catch (Exception ex)
         {
            // Any exception is reported with the could-not-save message and counts as a failed
            // validation.
            _services.ErrorsHandler.HandleException(Strings.StringCouldNotSaveTemplateResult.FormatWith(), ex);
            return false;
         }
      }

      /// <summary>
      /// The base model is passed as a local function, so the engine gets a factory for the chosen
      /// unit system and design code rather than a ready model; the engine model is always built
      /// with the en-US culture.
      /// </summary>
      private TemplateEngine CrateTemplateEngineFor(WallTemplateDefinition templateDefinition,
         TemplatesGroup templatesGroup, UnitSystem unitSystem, DesignCode designCode)
      {
         WallStorageModel BaseModel() => _baseTemplateModelProvider.CreateWallStorageModel(unitSystem, designCode);

         var templateEngineModel = TemplateEngineModel.CreateForDefinition(templateDefinition, templatesGroup,
            unitSystem, designCode, "en-US");

         return new TemplateEngine(templateEngineModel, BaseModel, new EngineConfiguration() { Logger = _services.Logger });
      }

      #endregion

   }
}
