/*
 * Declares the vertical grid-lines editor view model as a thin subclass that passes a localized
 * vertical caption, the lazy view, services, toolbar, wall limits, definitions context and a true
 * flag to GridLinesEditorViewModelBase.
 */
using System.ComponentModel;
using EditorServices;
using MeldaZa.Products.Wall.Editor.Grid;
using MeldaZa.Products.Wall.ViewModels.Core.API;
using MeldaZa.Products.Wall.ViewModels.Definitions;
using WallInfrastructure;

namespace GridLinesEditorViewModels
{
    /// <summary>
    /// The class is typed on the horizontal view interface and implements
    /// IGridLinesEditorHorizontalViewModel, even though it is the vertical editor.
    /// </summary>
    internal sealed class GridLinesEditorVerticalViewModel : GridLinesEditorViewModelBase<IGridLinesEditorHorizontalView>, INotifyPropertyChanged, IGridLinesEditorHorizontalViewModel, IViewHost<IGridLinesEditorHorizontalView>, IProjectDataPanel, IDefinitionPanel
    {
        public GridLinesEditorVerticalViewModel(System.Lazy<IGridLinesEditorHorizontalView> lazyView, IServiceContainer services, App.GridLines.IGridLineRibbonViewModel toolbarManager, MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation.IWallLimits wallLimits, MeldaZa.Products.Wall.ViewModels.Definitions.IDefinitionsContext definitionsContext) : base(MeldaZa.CoreAssets.Localizer.Strings.StringVertical_UPPER, lazyView, services, true, toolbarManager, wallLimits, definitionsContext)
        {
        }

        /// <summary>
        /// This explicit implementation exposes the base class IsValid to callers that hold the
        /// class through IGridLinesEditorHorizontalViewModel.
        /// </summary>
        bool IGridLinesEditorHorizontalViewModel.IsValid
        {
            get
            {
                return IsValid;
            }
        }
    }
}
