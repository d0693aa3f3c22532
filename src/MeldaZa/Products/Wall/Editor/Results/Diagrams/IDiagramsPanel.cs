namespace MeldaZa.Products.Wall.Editor.Results.Diagrams
{
	using EditorContracts;
	using WallInfrastructure;

	/// <summary>The diagrams panel of the results scope.</summary>
	internal interface IDiagramsPanel : IPanelViewModel, IViewHost<IDiagramsPanelView>
	{
		bool IsViewCreated { get; }

		bool IsActive { get; }
	}

	/// <summary>The view of the diagrams panel.</summary>
	internal interface IDiagramsPanelView : IPanelView
	{
	}
}
