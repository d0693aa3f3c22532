/*
 * Renders an axis-aligned segment as a flat two-triangle strip whose width stays constant on
 * screen, plus optional cross lines at the positions held in MeshSteps. Update converts Thickness
 * into world units with the editor's screen-to-world factor at the segment midpoint, rebuilds the
 * four corner vertices, then regenerates and compiles the mesh, so Editor must be set before it
 * runs. The property setters only flag the entity for compilation. DrawEdges recomputes the same
 * width on every draw for the cross lines. VisualOrder is written into every vertex as its Z value
 * to layer the strip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Geometry;
using devDept.Serialization;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Graphics;
using CoreUtilities;
using Surrogates;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Entities
{
    public sealed class StiffenerEntity : CustomMeshEntity, IVisuallyOrderedEntity, IInvariantScreenSizeEntityWithRealPosition, IUpdatableMeshEntity
    {
        #region Variables

        private Point3D startPoint;
        private Point3D endPoint;
        private float thickness;
        /// <summary>
        /// Coordinates along the segment's axis where DrawEdges adds a cross line: Y values for a
        /// vertical segment, X values for a horizontal one. The list is exposed through MeshSteps
        /// and is not filled anywhere in this class.
        /// </summary>
        private readonly List<double> meshSteps = new List<double>();
        private EyeshotEditor editor;

        #endregion

        #region Properties

        public Point3D StartPoint
        {
            get => startPoint;
            set
            {
                startPoint = value;
                // Setting a point or the thickness only flags the entity for compilation; the
                // corner vertices are recomputed only when Update is called.
                RegenMode = regenType.CompileOnly;
            }
        }

        public Point3D EndPoint
        {
            get => endPoint;
            set
            {
                endPoint = value;
                RegenMode = regenType.CompileOnly;
            }
        }

        public float Thickness
        {
            get => thickness;
            set
            {
                thickness = value;
                RegenMode = regenType.CompileOnly;
            }
        }

        public List<double> MeshSteps => meshSteps;

        public EyeshotEditor Editor
        {
            get => editor;
            set => editor = value;
        }

        #endregion

        public StiffenerEntity(EyeshotEditor editor,
                               Point3D startPoint, Point3D endPoint, float thickness)
        {
            // Editor and both arrays must exist before Update runs, because Update reads the
            // editor's scale and writes into Vertices. The triangles 2-1-0 and 0-3-2 split the
            // quad along its 0-2 diagonal.
            Editor = editor;
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            Thickness = thickness;
            Vertices = new Point3D[4];
            Triangles = new IndexTriangle[2];
            Triangles[0] = new IndexTriangle(2, 1, 0);
            Triangles[1] = new IndexTriangle(0, 3, 2);
            // Mesh for rendering
            Update();
        }

        public StiffenerEntity(CustomMeshEntity another) : base(another)
        {
            if (another is StiffenerEntity stiffenerAnother)
            {
                StartPoint = stiffenerAnother.StartPoint;
                EndPoint = stiffenerAnother.EndPoint;
                Thickness = stiffenerAnother.Thickness;
                MaterialName = stiffenerAnother.MaterialName;
                EdgesColor = stiffenerAnother.EdgesColor;
                Editor = stiffenerAnother.Editor;
                // Vertices gets its own array while Triangles is assigned from the source; the
                // values set through properties also flag the copy for compilation.
                Vertices = (Point3D[])another.Vertices?.Clone();
                Triangles = another.Triangles;
                VisualOrder = stiffenerAnother.VisualOrder;
            }
        }

        public StiffenerEntity(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        #region Overrides

        /// <summary>
        /// The box is estimated from the two endpoints alone.
        /// </summary>
        public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blocks, LayerKeyedCollection layers) => new[] { StartPoint, endPoint };

        protected override void DrawEdges(DrawParams data)
        {
            // Return in case there are no mesh steps
            if (!MeshSteps.Any())
            {
                base.DrawEdges(data);
                return;
            }
            // Initialize points for mesh steps
            Point3D[] points = new Point3D[MeshSteps.Count * 2];
            // The width is recomputed here just as in Update, so the cross lines follow the
            // current zoom. Example: Thickness 10 at 0.5 world units per pixel gives a
            // halfThickness of 2.5.
            double visualScale = Editor.ComputePreciseScreenToWorld((startPoint + endPoint) / 2.0);
            double halfThickness = Thickness / 2.0f * visualScale;
            Point3D p2 = endPoint;
            Point3D p1 = startPoint;
            // If points are along y-axis, readjust them.
            if (Math.Abs(p2.X - p1.X) < 0.001)
            {
                // Readjust points so p1 always comes first.
                if (p1.X > p2.X) MiscExtensions.Swap(ref p1, ref p2);
                // Each step yields a pair of points, and DrawLines draws each consecutive pair as
                // its own segment. Example: on a vertical segment at X 100 with halfThickness 2.5,
                // step 40 draws from (97.5, 40) to (102.5, 40).
                for (int i = 0; i < MeshSteps.Count; i++)
                {
                    var c2M = MeshSteps[i];
                    var left = new Point3D(p1.X - halfThickness, c2M, VisualOrder);
                    var right = new Point3D(p1.X + halfThickness, c2M, VisualOrder);
                    points[i * 2] = left;
                    points[i * 2 + 1] = right;
                }
            }
            // If it's along c1 axis
            else if (Math.Abs(p2.Y - p1.Y) < 0.001)
            {
                // Readjust points so p1 always comes first.
                if (p1.Y > p2.Y) MiscExtensions.Swap(ref p1, ref p2);
                for (int i = 0; i < MeshSteps.Count; i++)
                {
                    var c1M = MeshSteps[i];
                    var top = new Point3D(c1M, p1.Y - halfThickness, VisualOrder);
                    var bottom = new Point3D(c1M, p1.Y + halfThickness, VisualOrder);
                    points[i * 2] = top;
                    points[i * 2 + 1] = bottom;
                }
            }
            // The base edges are drawn first, then the cross lines in the wireframe color or
            // black. The previous wire color is restored afterwards so later drawing is
            // unaffected.
            base.DrawEdges(data);
            var originalColor = data.RenderContext.CurrentWireColor;
            data.RenderContext.SetColorWireframe(WireframeColor ?? System.Drawing.Color.Black, false); // Render is happening from mesh
            data.RenderContext.DrawLines(points);
            data.RenderContext.SetColorWireframe(originalColor, false);
        }

        #endregion
        #region Serialization

        public override EntitySurrogate ConvertToSurrogate() => new StiffenerSurrogate(this);

        public override object CreateCopy()
        {
            var another = new StiffenerEntity(this);
            return another;
        }

        #endregion
        #region IVisualOrder

        public double VisualOrder { get; set; }

        #endregion
        #region IInvariantScreenSizeEntityWithRealPosition

        public IList<Entity> GetRealEntities()
        {
            // The real-position counterpart is a plain line between the endpoints, regenerated
            // with the editor before it is returned.
            var line = new Line(StartPoint, EndPoint) { RegenMode = regenType.CompileOnly };
            line.Regen(new RegenParams(0, Editor));
            return new List<Entity> { line };
        }

        #endregion

        #region IUpdatableMeshEntity

        public void Update()
        {
            double visualScale = Editor.ComputePreciseScreenToWorld((startPoint + endPoint) / 2.0);
            double halfThickness = Thickness / 2.0f * visualScale;
            Point3D p2 = endPoint;
            Point3D p1 = startPoint;
            // If points are along y-axis, readjust them.
            if (Math.Abs(p2.X - p1.X) < 0.001)
            {
                if (p1.X > p2.X) MiscExtensions.Swap(ref p1, ref p2);
                this.Vertices[0] = new Point3D(p1.X - halfThickness, p1.Y, VisualOrder);
                this.Vertices[1] = new Point3D(p1.X + halfThickness, p1.Y, VisualOrder);
                this.Vertices[2] = new Point3D(p2.X + halfThickness, p2.Y, VisualOrder);
                this.Vertices[3] = new Point3D(p2.X - halfThickness, p2.Y, VisualOrder);
            }
            // If it's along x-axis
            else if (Math.Abs(p2.Y - p1.Y) < 0.001)
            {
                // Horizontal example: from (0, 5) to (10, 5) with halfThickness 2 gives the
                // corners (0, 3), (10, 3), (10, 7) and (0, 7).
                if (p1.Y > p2.Y) MiscExtensions.Swap(ref p1, ref p2);
                this.Vertices[0] = new Point3D(p1.X, p1.Y - halfThickness, VisualOrder);
                this.Vertices[1] = new Point3D(p2.X, p2.Y - halfThickness, VisualOrder);
                this.Vertices[2] = new Point3D(p2.X, p2.Y + halfThickness, VisualOrder);
                this.Vertices[3] = new Point3D(p1.X, p1.Y + halfThickness, VisualOrder);
            }
            // A segment that is neither vertical nor horizontal matches no branch and keeps its
            // previous vertices. Regenerating and compiling send the current corners to the
            // graphics.
            Regen(0);
            Compile(new CompileParams(Editor));
        }

        #endregion
    }
}
