/*
 * Configures the vertical variant of the grid lines editor. It passes the upper-case vertical
 * caption and horizontal = false to the shared base, so its table lists only lines whose
 * IsHorizontal is false.
 */
using EditorContracts;
using EditorServices;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.Products.Wall.Editor.API;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.ViewModels.Definitions;
using System;

namespace GridLinesEditorViewModels
{
    internal sealed class VerticalGridLinesEditorViewModel : GridLinesEditorViewModelBase<IGridLinesEditorVerticalView>, IGridLinesEditorVerticalViewModel
    {
        public VerticalGridLinesEditorViewModel(
            Lazy<IGridLinesEditorVerticalView> view,
            IServiceContainer services,
            App.GridLines.IGridLineRibbonViewModel toolbar,
            IWallLimits wallLimits,
            IDefinitionsContext definitionsContext)
            : base(Strings.StringVertical_UPPER,
            view,
            services,
            false,
            toolbar,
            wallLimits,
            definitionsContext)
        {
        }

        /// <summary>
        /// Explicit interface member that reports the base IsValid unchanged.
        /// </summary>
        bool IWallGridScopeContainer<IGridLinesEditorVerticalView>.IsValid => IsValid;
    }
}
