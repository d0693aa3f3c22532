/*
 * Dispatches import and export requests for grids, loads, and load cases with combinations to
 * import/export objects made by the factory. A successful grid or loads import switches the editor
 * to the matching scope, and a load-case import opens the load-case definitions panel. Each
 * successful import then rebuilds the active viewport's scene geometry. Successful grid and loads
 * exports switch scope only, and load-case export just returns its result. Unknown types return
 * false.
 */
using System;
using MeldaZa.Products.Wall.Viewports.API;
using MeldaZa.Products.Wall.Core.Services;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.Editor.Loads;
using MeldaZa.CoreAssets.GUI.Framework.Tools;
using App.Diagrams;
using CustomEntities;
using EditorSupport;
using EditorServices;

namespace ImportExportCommands
{
    internal sealed class ImportExportHandler : CommandBase
    {
        private readonly IWallEditorEvents messageBus;
        private readonly ImportExportFactory importExportFactory;
        private readonly DefinitionsViewModel definitionsMainViewModel;
        /// <summary>
        /// Supplies viewports, project context, renderer and error handler. These are read on each
        /// use, so they follow whichever viewport is active at that moment.
        /// </summary>
        private readonly IServiceContainer services;

        public ImportExportHandler(
            IWallEditorEvents messageBus,
            ImportExportFactory importExportFactory,
            DefinitionsViewModel definitionsMainViewModel,
            IServiceContainer services)
        {
            // Every dependency is required, and a null argument makes construction throw
            // ArgumentNullException.
            this.messageBus = messageBus ?? throw new ArgumentNullException(nameof(messageBus));
            this.importExportFactory = importExportFactory ?? throw new ArgumentNullException(nameof(importExportFactory));
            this.definitionsMainViewModel = definitionsMainViewModel ?? throw new ArgumentNullException(nameof(definitionsMainViewModel));
            this.services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// Null when the active viewport is not a model-editor viewport, and EditorContext below is
        /// then null too.
        /// </summary>
        protected IModelEditorViewport ActiveViewport 
            => services.Viewports.ActiveViewport as IModelEditorViewport;

        protected EditorContext2 EditorContext 
            => ActiveViewport?.EditorContext;

        public override bool ImportByType( ImportType importType ) {

            // The import result is returned as is, so false covers both an unknown type and an
            // unsuccessful import.
            switch ( importType ) {
                case ImportType.Grids:
                    return ImportGids();
                case ImportType.Loads:
                    return ImportLoads();
                case ImportType.LoadCasesAndCombinations:
                    return ImportLoadCases();
                default:
                    return false;
            }

        }

        public override bool ExportByType( ExportType exportType ) {

            switch ( exportType ) {
                case ExportType.Grids:
                    return ExportGrids();
                case ExportType.Loads:
                    return ExportLoads();
                case ExportType.LoadCasesAndCombinations:
                    return ExportLoadCases();
                default:
                    return false;
            }

        }

        private bool ImportGids() {
            
            var importExport = importExportFactory.CreatePresentationGridDefinitionImportExport();

            var successfullyImported = importExport.Import();

            if ( successfullyImported ) {
                
                // activate grid scope
                messageBus.HandleSlabSelection( new GridScopeActivationParameters() );

                RefreshSceneGeometry();
            }

            return successfullyImported;
        }

        private bool ImportLoads() {

            var importExport = importExportFactory.CreatePresentationLoadsImportExport();

            // Loads is the only import here that sets SkipConfirmation. Grid and load-case imports
            // leave it as created.
            importExport.SkipConfirmation = true;

            var successfullyImported = importExport.Import();

            if ( successfullyImported ) {
                
                // activate loads scope
                messageBus.HandleSlabSelection( new LoadsScopeActivationParameters() );

                RefreshSceneGeometry();
            }

            return successfullyImported;
        }

        private bool ImportLoadCases() {

            var importExport = importExportFactory.CreatePresentationLoadCasesCombinationsImportExport();
                        
            var successfullyImported = importExport.Import();

            if ( successfullyImported ) {
                // Load cases get no slab scope. Instead the load-case definitions panel opens,
                // with null passed as the second argument.
                definitionsMainViewModel.ShowPanel( DefinitionKind.LoadCase, null );
                
                RefreshSceneGeometry();
            }

            return successfullyImported;
        }

        private bool ExportGrids() {

            var importExport = importExportFactory.CreatePresentationGridDefinitionImportExport();

            // Exports do not refresh scene geometry. Only imports call RefreshSceneGeometry.
            var successfullyExported = importExport.Export();

            if ( successfullyExported ) {

                // activate grid scope
                messageBus.HandleSlabSelection( new GridScopeActivationParameters() );
            }

            return successfullyExported;
        }

        private bool ExportLoads() {

            var importExport = importExportFactory.CreatePresentationLoadsImportExport();

            var successfullyExported = importExport.Export();

            if ( successfullyExported ) {

                // activate loads scope
                messageBus.HandleSlabSelection( new LoadsScopeActivationParameters() );
            }

            return successfullyExported;

        }

        private bool ExportLoadCases() {

            var importExport = importExportFactory.CreatePresentationLoadCasesCombinationsImportExport();

            return importExport.Export();

        }

        /// <summary>
        /// The order matters: the snapping cache is updated from the project context first, then
        /// geometry is refreshed and the model's shapes are added back, and rendering comes last.
        /// </summary>
        private void RefreshSceneGeometry() {
            try {
                //clear the snapping cache to reload updated values during renderer's creation of tempSoildObjects
                var projectContext = services.ProjectContext;

                // Reads the active viewport's context. If no model-editor viewport is active,
                // EditorContext is null, and the resulting exception is caught below.
                EditorContext.SnappingCache.UpdateFromModelArgs( projectContext );

                // refresh temp objects
                EditorContext.ModelContext.Geometry.Refresh();
                EditorContext.ModelContext.Geometry.AddShape( projectContext.Model.Shapes, null );

                ( (ViewportRenderer)services.Renderer ).RenderView( false, false, true );
                services.Renderer.UpdateAll();
                             
            }
            catch ( Exception ex ) {
                // Errors are reported with the import string as the operation source and are not
                // rethrown, so the calling import still returns true.
                services.ErrorsHandler.HandleUnexpectedException( ex, 
                    new OperationSourceInfo( MeldaZa.CoreAssets.Localizer.Strings.StringImport ) );
            }
        }
    }
}
