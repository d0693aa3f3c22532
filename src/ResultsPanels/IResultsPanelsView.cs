using EditorContracts;
using ContourViews;
using MeldaZa.Products.Wall.Editor.Results.Diagrams;
using MeldaZa.Products.Wall.Viewports.API;
using WallInfrastructure;

namespace ResultsPanels
{
    /// <summary>The results scope's panel: the contours and diagrams panels and their toolbar.</summary>
    internal interface IResultsPanelsView : IPanelViewModel, IViewHost<ResultsScope2>
    {
        bool IsViewCreated { get; }

        IContourTreeView ContoursPanel { get; }

        IDiagramsPanel DiagramsPanel { get; }

        void Initialize();

        string GetActiveViewportLabel(IViewport viewport);
    }

    /// <summary>The view of the results scope's panel.</summary>
    internal interface ResultsScope2 : IPanelView
    {
    }
}
