// Stand-in for devDept Eyeshot: the parameter objects passed to entity Regen/Compile/Draw and traversal.
using devDept.Graphics;

namespace devDept.Eyeshot
{
    public class RegenParams
    {
        public RegenParams(double chordalErr, Workspace workspace)
        {
            ChordalErr = chordalErr;
            Workspace = workspace;
        }

        public double ChordalErr { get; }
        public Workspace Workspace { get; }
    }

    public class CompileParams
    {
        public CompileParams(Workspace workspace)
        {
            Workspace = workspace;
        }

        public Workspace Workspace { get; }
    }

    public class DrawParams
    {
        public DrawParams(RenderContextBase renderContext, Viewport viewport)
        {
            RenderContext = renderContext;
            Viewport = viewport;
        }

        public RenderContextBase RenderContext { get; }
        public Viewport Viewport { get; }
    }

    public class TraversalParams
    {
    }
}
