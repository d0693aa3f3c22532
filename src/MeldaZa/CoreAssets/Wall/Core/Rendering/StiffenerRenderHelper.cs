/*
 * Builds the stiffener (linear object) entities on the stiffeners layer and keeps their materials
 * and edge colors in line with settings, definitions and selection. UpdateRendering first sets up
 * the three colors, their materials and the layer. It then makes one StiffenerEntity per linear
 * object, styled by whether a definition resolves and optionally given mesh-line positions, and
 * restyles the list through OnRenderRefreshed before adding it to the layer. BuildAssignmentLines
 * appends thin highlight lines for temporarily assigned objects to the same list. Definitions
 * resolve through GetStiffenerDefinition, where a temporary assignment wins over the stored label.
 */
namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using devDept.Eyeshot.Entities;
    using Palettes;
    using PointComparison;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
    using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
    using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Basic;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;

    public sealed class StiffenerRenderHelper : RenderHelperBase
    {
        public const string StiffenersMaterialName = "StiffenersMaterial";

        public const string NullStiffenersMaterialName = "NullStiffenersMaterial";

        public const string SelectedStiffenersMaterialName = "SelectedStiffenersMaterial";

        private Color stiffenersColor;

        private Color nullStiffenersColor;

        private Color selectedStiffenersColor;

        /// <summary>
        /// Entities owned by this helper: filled by UpdateRendering and BuildAssignmentLines and
        /// emptied by ClearRenderEntities. OnRenderRefreshed matches a position in this list
        /// against the selection's LinearObjects.
        /// </summary>
        private readonly List<Entity> stiffenerEntities = new List<Entity>();

        public StiffenerRenderHelper(RenderContext2 context)
            : base(context)
        {
        }

        public override void ClearRenderEntities()
        {
            // Removal is by layer name, so every entity on the stiffeners layer goes, whether or
            // not this list holds it.
            Editor.Entities.RemoveWhere(x => x.LayerName == LayerNames.StiffenersLayer);
            stiffenerEntities.Clear();
        }

        public override void UpdateRendering()
        {
            // Must come first: it sets the color fields used below and makes sure the materials
            // and the layer exist.
            PrepareColorsAndMaterials();

            ObjectsSettings objectSettings = Context.ObjectsSettings;
            var stiffenersBorderColor = objectSettings.StiffenersBorderColor.ToDrawingColor();
            bool showStiffenerBorder = objectSettings.ShowStiffenerBorder;

            var analyticalModel = Context.AnalyticalModel;
            int stiffenerWidth = LoadRenderExtensions.StiffenerPixelWidth(Context);
            // Mesh steps are only needed when the mesh or diagrams are shown.
            bool showGenerateMesh = Options.ShowMesh || Options.ShowDiagrams;

            foreach (ILinearObject linearObject in Context.WallRenderData.LinearObjects)
            {
                IStiffenerDefinition definition = GetStiffenerDefinition(linearObject);
                // The same value is both the depth passed to ConvertD3D and the VisualOrder, so
                // stiffeners with a definition sit at LabelOffsetLarge and those without one sit
                // at LabelOffsetSmall.
                double visualOrder = definition == null ? DrawingConstants.LabelOffsetSmall : DrawingConstants.LabelOffsetLarge;
                string materialName = definition == null ? NullStiffenersMaterialName : StiffenersMaterialName;

                var entity = new StiffenerEntity(
                    Editor,
                    Converter.ConvertD3D(linearObject.StartPoint, visualOrder),
                    Converter.ConvertD3D(linearObject.EndPoint, visualOrder),
                    stiffenerWidth)
                {
                    MaterialName = materialName,
                    EdgesColor = showStiffenerBorder ? stiffenersBorderColor : (definition == null ? nullStiffenersColor : stiffenersColor),
                    WireframeColor = showStiffenerBorder ? stiffenersBorderColor : (definition == null ? nullStiffenersColor : stiffenersColor),
                    VisualOrder = visualOrder,
                    EntityData = linearObject,
                    ColorMethod = colorMethodType.byLayer,
                    EdgeStyle = devDept.Geometry.Entities.GMesh.edgeStyleType.Free
                };

                if (showGenerateMesh && analyticalModel != null)
                {
                    // Vertical objects run along Y, so they are cut by the Y lines; all others use
                    // the X lines and X coordinates.
                    IList<double> list =
                        (linearObject.IsVertical()
                            ? analyticalModel.Lines.LinesY
                            : analyticalModel.Lines.LinesX);
                    var startPoint = (linearObject.IsVertical()
                            ? linearObject.GetMinPoint().Y
                            : linearObject.GetMinPoint().X);
                    var endPoint = (linearObject.IsVertical()
                            ? linearObject.GetMaxPoint().Y
                            : linearObject.GetMaxPoint().X);
                    
                    // Only lines strictly inside the span are kept. For a span from 0 to 4 and
                    // lines {0, 2, 4, 6}, MeshSteps gets {2}.
                    entity.MeshSteps.AddRange(list.Where(x => x > startPoint && x < endPoint));
                }

                stiffenerEntities.Add(entity);
            }

            // Runs before the entities reach the layer, so selected stiffeners already carry the
            // selected material when first shown.
            OnRenderRefreshed();
            AddNewEntitiesToLayer(stiffenerEntities, LayerNames.StiffenersLayer);
        }

        public override void OnRenderRefreshed()
        {
            Color border = Context.ObjectsSettings.StiffenersBorderColor.ToDrawingColor();
            bool showBorder = Context.ObjectsSettings.ShowStiffenerBorder;

            // The index i is compared with selection indices, so it relies on the list keeping the
            // order in which UpdateRendering added the entities.
            for (int i = 0; i < stiffenerEntities.Count; i++)
            {
                var entity = stiffenerEntities[i];

                var linearObject = entity.EntityData as ILinearObject;

                if (linearObject == null)
                    continue;

                IStiffenerDefinition definition = GetStiffenerDefinition(linearObject);

                var stiffenerEntity = entity as StiffenerEntity;

                // Highlight lines from BuildAssignmentLines also live in this list; they are not
                // StiffenerEntity and keep their own styling.
                if (stiffenerEntity == null)
                    continue;

                if (Context.Selection.LinearObjects.Contains(i))
                {
                    stiffenerEntity.MaterialName = SelectedStiffenersMaterialName;
                }
                else
                {
                    stiffenerEntity.MaterialName = definition == null ? NullStiffenersMaterialName : StiffenersMaterialName;
                }

                // With the border option on, edges and wireframe use the border color; otherwise
                // they take the fill color chosen by whether a definition resolves.
                stiffenerEntity.EdgesColor = showBorder ? border : (definition == null ? nullStiffenersColor : stiffenersColor);
                stiffenerEntity.WireframeColor = showBorder ? border : (definition == null ? nullStiffenersColor : stiffenersColor);
            }
        }

        /// <summary>
        /// Adds one line per model linear object that has a temporary stiffener assignment. Each
        /// line is drawn in the selection color at LabelOffsetLarge plus ArrowOffset, which is
        /// deeper than any stiffener body.
        /// </summary>
        public void BuildAssignmentLines()
        {
            foreach (LinearObject linearObject in Context.Model.LinearObjects)
            {
                Context.TemporaryAssignments.StiffenerAssignments.TryGetValue(linearObject, out IStiffenerDefinition temporaryDefinition);

                // TryGetValue leaves the value null when there is no entry, so objects without a
                // temporary assignment are skipped.
                if (temporaryDefinition == null)
                    continue;

                double visualOrder = DrawingConstants.LabelOffsetLarge;
                visualOrder += DrawingConstants.ArrowOffset;

                var entity = new CustomLineEntity(Converter.ConvertD3D(linearObject.StartPoint, visualOrder), Converter.ConvertD3D(linearObject.EndPoint, visualOrder))
                {
                    Color = DrawingConstants.SelectionColor,
                    VisualOrder = visualOrder,
                    EntityData = linearObject,
                    ColorMethod = colorMethodType.byLayer,
                    LineWeight = 1f,
                    LineWeightMethod = colorMethodType.byLayer,
                };

                stiffenerEntities.Add(entity);
            }
            
            AddNewEntitiesToLayer(stiffenerEntities, LayerNames.StiffenersLayer);
        }

        public void PrepareColorsAndMaterials()
        {
            // Alpha is capped at 254, so a fully opaque setting of 255 becomes 254. Both stiffener
            // colors are treated the same way.
            stiffenersColor = Context.ObjectsSettings.StiffenersColor.ToDrawingColor(Math.Min((byte)254, Context.ObjectsSettings.StiffenersColor.A));
            nullStiffenersColor = Context.ObjectsSettings.NullStiffenersColor.ToDrawingColor(Math.Min((byte)254, Context.ObjectsSettings.NullStiffenersColor.A));
            // The selected color has fixed RGB components but shares the alpha of the regular
            // stiffener color.
            selectedStiffenersColor = Color.FromArgb(stiffenersColor.A, 192, 186, 167);
            
            GetOrCreateMaterial(StiffenersMaterialName, stiffenersColor);
            GetOrCreateMaterial(NullStiffenersMaterialName, nullStiffenersColor);
            GetOrCreateMaterial(SelectedStiffenersMaterialName, selectedStiffenersColor);

            if (!HasLayer(LayerNames.StiffenersLayer))
            {
                EnsureLayer(LayerNames.StiffenersLayer);
            }
        }

        /// <summary>
        /// Resolution order: a temporary assignment first, then a lookup of the object's
        /// StiffenerLabel in the definitions. It returns null when the label is null or blank, or
        /// when no definition matches it. A null argument throws.
        /// </summary>
        private IStiffenerDefinition GetStiffenerDefinition(ILinearObject linearObject)
        {
            if (linearObject == null)
                throw new ArgumentNullException(nameof(linearObject));

            Context.TemporaryAssignments.StiffenerAssignments.TryGetValue(linearObject, out IStiffenerDefinition temporaryDefinition);

            if (temporaryDefinition != null)
                return temporaryDefinition;
            
            if (string.IsNullOrWhiteSpace(linearObject.Assignments?.StiffenerLabel))
                return null;

            Context.Definitions.Stiffeners.TryGetValue(linearObject.Assignments.StiffenerLabel, out IStiffenerDefinition definition);

            return definition;
        }
    }
}
