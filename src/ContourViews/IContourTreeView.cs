using System.ComponentModel;
using App.Diagrams;
using EditorContracts;
using MeldaZa.Products.Wall.Editor.Results.Contours;
using WallInfrastructure;

namespace ContourViews
{
    /// <summary>
    /// Contour tree panel view model.
    /// </summary>
    internal interface IContourTreeView : INotifyPropertyChanged, IScopeViewModel<IContoursPanelView>, IViewHost<IContoursPanelView>, IPanelViewModel
    {
        bool IsViewCreated { get; }

        bool IsActive { get; }

        void RefreshTree();

        /// <summary>
        /// Updates the deformation scale range of the item from the contours just drawn.
        /// </summary>
        void UpdateMinMaxScale(object view, ContourTreeItem item);
    }
}
