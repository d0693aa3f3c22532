// Stand-in for devDept Eyeshot: the parameter objects passed to entity Regen/Compile/Draw and traversal.
using devDept.Graphics;

namespace devDept.Eyeshot
{
    // The workspace is kept in an object field: a field of the WPF control's type would make the class
    // fail to load where WPF is absent (Mono), and entities regenerate on compute paths too.
    public class RegenParams
    {
        private readonly object workspace;

        public RegenParams(double chordalErr, Workspace workspace)
        {
            this.workspace = workspace;
        }

        /// <summary>Without a workspace (a signature naming the WPF control could not be compiled under Mono).</summary>
        internal RegenParams()
        {
        }

        public Workspace Workspace => (Workspace)workspace;
    }

    public class CompileParams
    {
        private readonly object workspace;

        public CompileParams(Workspace workspace)
        {
            this.workspace = workspace;
        }

        public Workspace Workspace => (Workspace)workspace;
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
