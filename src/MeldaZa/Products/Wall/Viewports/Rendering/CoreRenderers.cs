namespace MeldaZa.Products.Wall.Viewports.Rendering
{
    // The core renderers the wall editor lists besides the grid, load, legend, selection and
    // diagram renderers. They take the editor context, grid, analysis and solver results like every
    // core renderer and add no overlay of their own (the base RenderOverlay draws nothing).

    internal sealed class WallRenderer : BaseCoreRenderer
    {
    }

    internal sealed class SlabCoreRenderer : BaseCoreRenderer
    {
    }

    internal sealed class OpeningRenderer : BaseCoreRenderer
    {
    }

    internal sealed class ColumnCoreRenderer : BaseCoreRenderer
    {
    }

    internal sealed class InternalDistributionRenderer : BaseCoreRenderer
    {
    }

    internal sealed class AnalysisMethodRenderer : BaseCoreRenderer
    {
    }
}
