using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using devDept.Graphics;
using devDept.Serialization;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using SymbolGeometry;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Entities
{
	/// <summary>
	/// Represents the wall's restraints around the borders of the model.
	/// </summary>
	public sealed class RestraintEntity : Entity, IVisuallyOrderedEntity, IInvariantScreenSizeEntity
	{
		private LinearSupportCrossSize _crossSize;
		private RenderType _bearingCrossType;
		private Point3D _position;
		private readonly EyeshotEditor _editor;
		private readonly List<RenderType> _renderTypes = new List<RenderType>();

		/// <summary>
		/// Initializes a new instance of the <see cref="RestraintEntity"/> class.
		/// </summary>
		/// <param name="editor">Editor this entity is being drawn on</param>
		/// <param name="start">The beginning of the line.</param>
		/// <param name="end">The end of the line.</param>
		public RestraintEntity(EyeshotEditor editor, Point3D start, Point3D end)
			: base(Color.Black, entityNatureType.Wireframe)
		{
			this._editor = editor;
            this.Start = start;
            this.End = end;
            // Position is the midpoint; for start (0,0) and end (4,2) it is (2,1).
            this.Position = this.Start + Vector3D.Subtract(end, start) * 0.5;
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="RestraintEntity"/> class.
        /// </summary>
        /// <param name="info">A <see cref="System.Runtime.Serialization.SerializationInfo"></see> containing the data to deserialize the entity</param>
        /// <param name="context">A <see cref="System.Runtime.Serialization.StreamingContext"></see> containing the source of the serialized stream associated with the entity</param>
        public RestraintEntity(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }

        /// <summary>
        /// Gets or sets position in world coordinates.
        /// </summary>
        public Point3D Position
        {
            get { return this._position; }
            set
            {
                this._position = value;
            }
        }

        /// <summary>
		/// Gets the editor this entity is being drawn on
		/// </summary>
		public EyeshotEditor Editor => this._editor;

		/// <summary>
		/// Gets or sets the offset. Set by the parent restraints.
		/// </summary>
		public float Offset { get; set; }

        /// <summary>
        /// Gets the render types.
        /// </summary>
        public List<RenderType> RenderTypes => this._renderTypes;

		/// <summary>
		/// Gets or sets the visualization order of the entity.
		/// </summary>
		/// <remarks>
		/// Semantics of entity sorting order is totally controlled by derived
		/// classes.
		/// </remarks>
		public double VisualOrder { get; set; }

        /// <summary>
        /// Gets or sets color of the spring support visualization.
        /// </summary>
        public Color SpringColor { get; set; }

        /// <summary>
		/// Gets or sets beginning of the line.
		/// </summary>
		public Point3D Start { get; set; }

		/// <summary>
		/// Gets or sets end of the line.
		/// </summary>
		public Point3D End { get; set; }

        /// <summary>
        /// Gets or sets the custom scale of the entity.
        /// </summary>
        public float CustomScale { get; set; } = 1f;

        /// <summary>
		/// Gets or sets the number of crosses per group (for different distributions, show specific
        /// amount of crosses).
		/// </summary>
		public LinearSupportNumberOfCrosses NumberOfCrosses { get; set; }

        /// <summary>
		/// Gets or sets the size of the restraint entity.
		/// </summary>
		public LinearSupportCrossSize CrossSize
        {
            get => this._crossSize;
            set
            {
                this._crossSize = value;
                // The bearing render type is recomputed whenever the size changes, so an
                // unsupported size throws here rather than during drawing.
                this._bearingCrossType = this.GetBearingAsCrossType(value);
            }
        }


        /// <summary>
        /// Method used to regenerate entity data relative to rendering. Must be
        /// called whenever a significant property change is made.
        /// </summary>
        /// <param name="prm">
        /// Provides reference to rendering pipes. Also makes useful caching
        /// information available.
        /// </param>
        public override void Regen(RegenParams prm)
        {
	        base.Regen(prm);
            // A degenerate line with Start equal to End takes its vertices from symbol extents
            // around Position; if no render types give points, Vertices is left unchanged.
            if (this.Start != this.End)
            {
                Vertices = new[] { this.Start, this.End };
            }
            else if (this.ComputeRestraintPositionsFromPosition(this.Position, out var min, out var max))
            {
                Vertices = new[] { min, max };
            }
        }

        /// <summary>
        /// Computes entity's bounding box.
        /// </summary>
        /// <param name="prms">
        /// Provides useful caching data to optimize extraction of
        /// bounding box information from entities collections.
        /// </param>
        /// <param name="min">Minimum X, Y and Z coordinate of extents.</param>
        /// <param name="max">Maximum X, Y and Z coordinate of extents.</param>
        protected override bool ComputeBoundingBox(TraversalParams prms, out Point3D min, out Point3D max)
        {
            if (this.Start != this.End)
            {
                // Start and End are sorted per component so min never holds larger coordinates than max.
                min = new Point3D(Math.Min(this.Start.X, this.End.X), Math.Min(this.Start.Y, this.End.Y), Math.Min(this.Start.Z, this.End.Z));
                max = new Point3D(Math.Max(this.Start.X, this.End.X), Math.Max(this.Start.Y, this.End.Y), Math.Max(this.Start.Z, this.End.Z));
            }
            else
            {
                min = (Point3D)this.Position.Clone();
                max = (Point3D)this.Position.Clone();
            }
			
            return true;
        }

        /// <summary>
        /// Provides a quick estimate of entity's bounding box.
        /// </summary>
        /// <param name="blockList">Available block lists</param>
        /// <param name="layers">Available layer lists</param>
        /// <returns>An approximation of entity's bounding box.</returns>
        public override Point3D[] EstimateBoundingBox(BlockKeyedCollection blockList, LayerKeyedCollection layers)
        {
            return new[] { this.Start, this.End };
        }

        /// <summary>
        /// Makes information needed by serialization available.
        /// </summary>
        public override EntitySurrogate ConvertToSurrogate()
        {
            return new EntitySurrogate(this);
        }

        /// <summary>
        /// Creates a new object that is copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Editor, start, end, render types, colors, offset, scale, order and cross settings
            // are copied to the clone.
            var clone = new RestraintEntity(this.Editor, this.Start, this.End)
            {
                Position = (Point3D)this.Position?.Clone(),
                Offset = this.Offset,
                VisualOrder = this.VisualOrder,
                SpringColor = this.SpringColor,
                CustomScale = this.CustomScale,
                NumberOfCrosses = this.NumberOfCrosses,
                Color = this.Color,
                ColorMethod = this.ColorMethod
            };
            clone._crossSize = this._crossSize;
            clone._bearingCrossType = this._bearingCrossType;
            clone._renderTypes.AddRange(this._renderTypes);
            return clone;
        }

        /// <summary>
		/// Performs actual draw operations. Usually not called directly from an
		/// application, as it is invoked as needed during shape's draw pipe
		/// execution.
		/// </summary>
		/// <param name="prm">
		/// As entities are drawn, rendering engine passes information down to
		/// each viewport or layout. Coordinate transformations due to viewport
		/// configuration settings take involved.
		/// </param>
		protected override void Draw(DrawParams prm)
        {
			var context = prm.RenderContext;
			// Culling and depth testing are overridden only when the camera is in its default
			// position; otherwise the scope keeps the current states.
			var noRotation = this.Editor.IsCameraInDefaultPosition();
			rasterizerStateType? cullState = noRotation ? EntityRenderHelper.RasterizerStateType : (rasterizerStateType?)null;
			depthStencilStateType? depthState = noRotation ? depthStencilStateType.ZDisabled : (depthStencilStateType?)null;

			using var renderScope = EntityRenderHelper.BeginRenderScope(context,
				shaderType.Marker,
				blendStateType.AlphaBlendSrcAlpha_InvSrcAlpha,
				cullState: cullState,
				depthState: depthState);

            context.PushModelView();

			// always follow camera
			var precision = (float)this.Editor.ComputePreciseScreenToWorld(this);
			context.ScaleMatrixModelView(precision, precision, precision);

			context.EnableXOR(true);

			context.PushBlendState();
			context.SetState(blendStateType.AlphaBlendSrcAlpha_InvSrcAlpha);

			// size of lines in screen space
			context.SetLineSize(1, true, false);

			// Scale is the inverse of precision; with precision 0.5 world units per pixel a world
			// length of 10 becomes 20 symbol units.
			var scale = 1f / precision;

			// Half the diagonal of a square with side Offset, floored; an offset of 10 gives
			// floor(14.14/2) = 7.
			float halfSize = (float)Math.Floor(Math.Sqrt(this.Offset * this.Offset + this.Offset * this.Offset) / 2);

            this.ProcessRenderTypes(scale, context, halfSize);

			base.Draw(prm);

			// Blend state and model view are popped in reverse order of pushing; the render scope
			// restores the rest on dispose.
			context.PopBlendState();
			context.EnableXOR(false);

			prm.RenderContext.PopModelView();
		}

        private bool ComputeRestraintPositionsFromPosition(Point3D position, out Point3D min, out Point3D max)
        {
            min = max = null;

            var points = this.RenderTypes.SelectMany(this.GetPointsFromCrossType)
                                         .SelectMany(point => point)
                                         .ToList();

            if (points.Any())
            {
                var eyeshotBoundingBoxDataLight = new EyeshotBoundingBoxDataLight(points);

                var worldToScreen = this.Editor.ComputePreciseScreenToWorld(this);
                // Same half size as in Draw, converted to world units so the box matches what is
                // drawn at the current zoom.
                var halfSize = Math.Floor(Math.Sqrt(this.Offset * this.Offset + this.Offset * this.Offset) / 2);

                halfSize *= worldToScreen;

                // Only X and Y are bounded; Z is left at the point's default.
                min = new Point3D(position.X + eyeshotBoundingBoxDataLight.MinX * worldToScreen - halfSize, position.Y + eyeshotBoundingBoxDataLight.MinY * worldToScreen - halfSize);
                max = new Point3D(position.X + eyeshotBoundingBoxDataLight.MaxX * worldToScreen + halfSize, position.Y + eyeshotBoundingBoxDataLight.MaxY * worldToScreen + halfSize);

                return true;
            }

            return false;
        }

        private void ProcessRenderTypes(float scale, RenderContextBase context, float halfSize)
        {
            // The line length is measured in screen units so the number of crosses depends on
            // on-screen length, not world length.
            double spaces = Point3D.Distance(this.Start, this.End) * scale;

            // Restraint lines are split into different points and spaced from each other.
            SymbolTemplates.Instance.ComputeSpacing(spaces, this.CustomScale, out int numberOfCrosses, out double spaceBetweenGroups);

            // A line with almost equal X at both ends is treated as vertical and crosses are
            // spread along Y; otherwise along X.
            bool pointsVertically = Math.Abs(this.Start.X - this.End.X) < 0.0001;
            foreach (var crossType in this.RenderTypes)
            {
                // Render the restraint as many times as it configured to
                for (int i = 0; i < numberOfCrosses; i++)
                {
                    context.SetColorWireframe(crossType == RenderType.Spring ? this.SpringColor : this.Color, true);
                    var x = this.Start.X * scale;
                    var y = this.Start.Y * scale;
                    var z = this.VisualOrder * scale;

                    if (pointsVertically)
                    {
                        // A single cross is shifted by the group spacing alone; several crosses
                        // start one and a half symbol sizes from Start and step by the spacing.
                        if (numberOfCrosses <= 1)
                        {
                            y += spaceBetweenGroups;
                        }
                        else
                        {
                            y += SymbolTemplates.Instance.RestraintSize * this.CustomScale * 1.5;
                            y += spaceBetweenGroups * i;
                        }
                    }
                    else
                    {
                        if (numberOfCrosses <= 1)
                        {
                            x += spaceBetweenGroups;
                        }
                        else
                        {
                            x += SymbolTemplates.Instance.RestraintSize * this.CustomScale * 1.5;
                            x += spaceBetweenGroups * i;
                        }
                    }

                    SymbolTemplates.ApplyOffset(crossType, halfSize, ref x, ref y, ref z);
                    // Each translation is undone right after drawing so the next cross starts from
                    // the same model view.
                    context.TranslateMatrixModelView(x, y, z);
                    foreach (var lineSegment in SymbolTemplates.Instance.GetScaledTemplates(crossType, this.CustomScale))
                    {
                        context.DrawLineStrip(lineSegment);
                    }
                    context.TranslateMatrixModelView(-x, -y, -z);
                }
            }

            if (this.NumberOfCrosses != LinearSupportNumberOfCrosses.None && this.End != null && this.Start != null)
            {
                context.SetColorWireframe(this.Color, false);
                var vector = Vector3D.Subtract(this.End, this.Start);

                if (this.NumberOfCrosses == LinearSupportNumberOfCrosses.Four)
                {
                    // Four bearings sit at 10%, 30%, 70% and 90% of the line (0.5, 1.5, 3.5 and
                    // 4.5 times 0.2).
                    double temp = .2;
                    // On a vertical line with a top or free restraint the bearing at 70% is
                    // skipped.
                    bool ignoreTop = Math.Abs(this.Start.X - this.End.X) < 0.001 && (this.RenderTypes.Contains(RenderType.Top) || this.RenderTypes.Contains(RenderType.Free));
                    var pos = this.Start + vector * .5 * temp;
                    this.RenderBearingCrossType(context, pos, scale);

                    pos = this.Start + vector * 1.5 * temp;
                    this.RenderBearingCrossType(context, pos, scale);

                    if (!ignoreTop)
                    {
                        pos = this.Start + vector * 3.5 * temp;
                        this.RenderBearingCrossType(context, pos, scale);
                    }

                    pos = this.Start + vector * 4.5 * temp;
                    this.RenderBearingCrossType(context, pos, scale);
                }
                else if (this.NumberOfCrosses == LinearSupportNumberOfCrosses.Two)
                {
                    // Two bearings sit at 20% and 80% of the line.
                    var pos = this.Start + vector * .2;
                    this.RenderBearingCrossType(context, pos, scale);

                    pos = this.Start + vector * .8;
                    this.RenderBearingCrossType(context, pos, scale);
                }
            }
        }

        private void RenderBearingCrossType(RenderContextBase renderContext, Point3D position, float scale)
        {
            double x = position.X * scale;
            double y = position.Y * scale;
            double z = this.VisualOrder * scale;

            var lines = SymbolTemplates.Instance.GetScaledTemplates(this._bearingCrossType, this.CustomScale);

            // Here the translation itself is related to the figure and screen size
            SymbolTemplates.ApplyOffset(RenderType.BearingNine, 0, ref x, ref y, ref z);

            renderContext.TranslateMatrixModelView(x, y, z);

            foreach (var lineSegment in lines)
            {
                renderContext.DrawLineStrip(lineSegment);
            }

            renderContext.TranslateMatrixModelView(-x, -y, -z);
        }

        private RenderType GetBearingAsCrossType(LinearSupportCrossSize size)
        {
            switch (size)
            {
                case LinearSupportCrossSize.Five:
                    return RenderType.BearingFive;
                case LinearSupportCrossSize.Seven:
                    return RenderType.BearingSeven;
                case LinearSupportCrossSize.Nine:
                    return RenderType.BearingNine;
                default:
                    // Only sizes five, seven and nine map to a bearing type; any other value
                    // throws from the CrossSize setter.
                    throw new ArgumentOutOfRangeException(nameof(size), size, null);
            }
        }

        private IEnumerable<Point3D[]> GetPointsFromCrossType(RenderType type)
        {
            return SymbolTemplates.Instance.GetScaledTemplates(type, this.CustomScale);
        }
    }
}
