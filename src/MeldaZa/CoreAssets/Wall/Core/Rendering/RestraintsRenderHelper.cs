/*
 * Draws supports and springs as RestraintEntity glyphs on the restraints layer, for both nodes and
 * linear objects. UpdateRendering captures whether settings changed, clears the layer, and
 * rebuilds when restraints are shown and either the settings changed or some node or linear object
 * has a restraint. A support is looked up first among the temporary assignments and then among the
 * definitions by label, so a temporary assignment takes precedence. GetSupportRenderType turns a
 * support's displacement and rotation flags into at most one render type per axis.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using devDept.Eyeshot.Entities;
using devDept.Geometry;
using Palettes;
using PointComparison;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Wall.Core.Core.Settings;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Core;
using MeldaZa.CoreAssets.Wall.Core.Rendering.Entities;
using SymbolGeometry;
using Color = System.Drawing.Color;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering
{
    public sealed class RestraintsRenderHelper : RenderHelperBase
    {
        private const string LinearSupportsMaterial = "LinearSupportsMaterial";
        private const string NodalSupportsMaterial = "NodalSupportsMaterial";
        private const string SlavedRestraintMaterial = "SlavedRestraintMaterial";

        /// <summary>
        /// Last applied settings; UpdateMaterials compares new values against these and then
        /// overwrites them on every call.
        /// </summary>
        private Color _supportsColor;
        private Color _springsColor;
        private Color _nodalSupportsColor;
        private LinearSupportNumberOfCrosses _numberOfLinearSupportCrosses;
        private LinearSupportCrossSize _linearSupportCrossSize;
        private float _scale;
        /// <summary>
        /// Entities built in one BuildEntities pass before being handed to the restraints layer.
        /// </summary>
        private readonly List<Entity> _newEntities = new List<Entity>();

        public RestraintsRenderHelper(RenderContext2 context)
            : base(context)
        {
        }

        /// <summary>
        /// Restraints need nodes or stiffeners shown, springs or supports shown, and none of the
        /// extrude, mesh or results modes.
        /// </summary>
        private bool ShowRestraints => 
            (Options.ShowNodes || Options.ShowStiffeners) && (Options.ShowSprings || Options.ShowSupports) && !IsExtrudeOrMeshOrResults;

        public override void ClearRenderEntities()
        {
            base.ClearRenderEntities();

            // Recreates the layer if it is missing, so later additions have a target.
            UpdateMaterials();

            ListExtensions.RemoveWhere(Editor.Entities, ent => ent.LayerName == LayerNames.RestraintsLayer);

            _newEntities.Clear();
        }

        public override void UpdateRendering()
        {
            // The result must be captured before ClearRenderEntities, whose own UpdateMaterials
            // call returns false once the caches already hold the new values.
            var materialsUpdated = UpdateMaterials();

            ClearRenderEntities();

            if (!ShowRestraints)
                return;

            // This check covers linear objects as well as nodes.
            var nodesWithRestraintsPresent =
                Context.Model.Nodes.Any(HasRestraints) ||
                Context.Model.LinearObjects.Any(HasRestraints);

            if (materialsUpdated || nodesWithRestraintsPresent)
            {
                BuildEntities();

                Editor.AdjustNearAndFarPlanes();
            }
        }

        /// <summary>
        /// A node counts as restrained by a support or spring label, or by a temporary support or
        /// spring assignment keyed by node Id.
        /// </summary>
        private bool HasRestraints(INode node) =>
            DefinitionsHelper.HasSupportOrSpringLabel(node) ||
            Context.TemporaryAssignments.NodeSupportAssignments.GetValue(node.Id) != null ||
            Context.TemporaryAssignments.NodeSpringsAssignments.GetValue(node.Id) != null;

        /// <summary>
        /// Linear objects only carry supports, and their temporary assignment is keyed by
        /// Assignments.Id, not by the object's own Id.
        /// </summary>
        private bool HasRestraints(ILinearObject linearObject) =>
            DefinitionsHelper.HasSupportLabel(linearObject) ||
            Context.TemporaryAssignments.StiffenerSupportAssignments.GetValue(linearObject.Assignments.Id) != null;

        private void BuildEntities()
        {
            _newEntities.Clear();

            // Each kind is built only when its object type is visible, even though ShowRestraints
            // accepts either.
            if (Options.ShowNodes)
                BuildNodalRestraints();

            if (Options.ShowStiffeners)
                BuildLinearObjectRestraints();

            AddNewEntitiesToLayer(_newEntities, LayerNames.RestraintsLayer);
        }

        /// <summary>
        /// For each axis, displacement with rotation gives a Fixed type, rotation alone a Rotation
        /// type, displacement alone a Displacement type, and neither adds nothing. For example, Dx
        /// only with Dy and Ry set gives [DisplacementX, Fixed1], while a support with no flags
        /// gives an empty list.
        /// </summary>
        private List<RenderType> GetSupportRenderType(ISupportDefinition support)
        {
            var types = new List<RenderType>();

            if (support.Dx && support.Rx)
                types.Add(RenderType.Fixed);
            else if (support.Rx)
                types.Add(RenderType.RotationX);
            else if (support.Dx)
                types.Add(RenderType.DisplacementX);

            if (support.Dy && support.Ry)
                types.Add(RenderType.Fixed1);
            else if (support.Ry)
                types.Add(RenderType.RotationY);
            else if (support.Dy)
                types.Add(RenderType.DisplacementY);

            if (support.Dz && support.Rz)
                types.Add(RenderType.Fixed2);
            else if (support.Rz)
                types.Add(RenderType.RotationZ);
            else if (support.Dz)
                types.Add(RenderType.DisplacementZ);

            return types;
        }

        private void BuildLinearObjectRestraints()
        {
            // Springs are never drawn for linear objects, so hidden supports leave nothing to
            // build.
            if (!Options.ShowSupports)
                return;

            var offset = LoadRenderExtensions.StiffenerPixelWidth(Context);

            foreach (var linearObject in Context.Model.LinearObjects)
            {
                if (!HasRestraints(linearObject))
                    continue;

                // The temporary assignment wins over the labelled definition; when neither
                // resolves, the object is skipped.
                var support = Context.TemporaryAssignments.StiffenerSupportAssignments.GetValue(linearObject.Assignments.Id) ??
                    Context.Definitions.Supports.GetValue(linearObject.Assignments.SupportLabel);
                if (support is null)
                    continue;

                var restraintTypes = GetSupportRenderType(support);
                var start = Converter.ConvertD3D(linearObject.StartPoint);
                var end = Converter.ConvertD3D(linearObject.EndPoint);
                // Midpoint of the segment: start (0,0,0) and end (4,2,0) give (2,1,0).
                var middle = start + Vector3D.Subtract(end, start) * 0.5;

                var restraintEntity = new RestraintEntity(Editor, start, end)
                {
                    Offset = offset,
                    Color = _supportsColor,
                    SpringColor = _springsColor,
                    VisualOrder = DrawingConstants.SupportScale,
                    Start = start,
                    End = end,
                    Position = middle,
                    CustomScale = _scale,
                    CrossSize = _linearSupportCrossSize,
                    NumberOfCrosses = _numberOfLinearSupportCrosses
                };

                restraintEntity.RenderTypes.AddRange(restraintTypes);

                _newEntities.Add(restraintEntity);
            }
        }

        private void BuildNodalRestraints()
        {
            var showSprings = Options.ShowSprings;
            var showSupports = Options.ShowSupports;

            // Nodal glyphs are offset by the node's pixel size, while linear ones use the
            // stiffener pixel width.
            var offset = LoadRenderExtensions.NodePixelSize(Context);

            foreach (var node in Context.Model.Nodes)
            {
                if (!HasRestraints(node))
                    continue;

                var restraintTypes = new List<RenderType>();

                // The spring type is added before any support types, so it comes first in
                // RenderTypes.
                if (showSprings)
                {
                    if (!string.IsNullOrWhiteSpace(node.Assignments.SpringLabel) ||
                      Context.TemporaryAssignments.NodeSpringsAssignments.GetValue(node.Id) != null)
                    {
                        restraintTypes.Add(RenderType.Spring);
                    }
                }

                if (showSupports)
                {
                    if (!string.IsNullOrWhiteSpace(node.Assignments.SupportLabel) ||
                        Context.TemporaryAssignments.NodeSupportAssignments.GetValue(node.Id) != null)
                    {
                        // If the label resolves to no definition and there is no temporary
                        // support, no support types are added, but a spring may still be present.
                        var support = Context.TemporaryAssignments.NodeSupportAssignments.GetValue(node.Id) ??
                                       Context.Definitions.Supports.GetValue(node.Assignments.SupportLabel);
                        if (support != null)
                        {
                            restraintTypes.AddRange(GetSupportRenderType(support));
                        }
                    }
                }

                // A restrained node can end up with no types, for example when it has only a
                // spring and springs are hidden; such nodes get no entity.
                if (!restraintTypes.Any())
                    continue;

                // Start and end are the same point because a nodal restraint has no extent.
                var restraintEntity =
                    new RestraintEntity(Editor, Converter.ConvertD3D(node.Location), Converter.ConvertD3D(node.Location))
                    {
                        Offset = offset,
                        Color = _nodalSupportsColor,
                        SpringColor = _springsColor,
                        VisualOrder = DrawingConstants.SupportScale,
                        CustomScale = _scale
                    };

                restraintEntity.RenderTypes.AddRange(restraintTypes);

                _newEntities.Add(restraintEntity);
            }
        }

        private bool UpdateMaterials()
        {
            if (!HasLayer(LayerNames.RestraintsLayer))
                EnsureLayer(LayerNames.RestraintsLayer);

            var objectsSettings = Context.ObjectsSettings;

            var supportsColor = Color.FromArgb(255, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.Convert(objectsSettings.LinearSupportsColor));
            var nodalSupportsColor = Color.FromArgb(255, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.Convert(objectsSettings.NodalSupportsColor));
            var springsColor = Color.FromArgb(255, MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.EyeshotHelper.Convert(objectsSettings.SpringsColor));

            var numberOfLinearSupportCrosses = objectsSettings.LinearSupportNumberOfCrosses;
            var linearSupportCrossSize = objectsSettings.LinearSupportCrossSize;

            // Same percentage product as for point loads, using RestraintsSize: 100 and 50 give
            // 1.0 × 0.5 = 0.5.
            var scale = (float)(Context.GeneralSettings.GlobalLoadsAndRestraintSize / 100d *
                                (Options.RestraintsSize / 100d));

            // Colours are compared exactly, and scale only when it differs by more than 0.0001.
            var needToUpdate = supportsColor != _supportsColor || _springsColor != springsColor ||
                             _nodalSupportsColor != nodalSupportsColor || numberOfLinearSupportCrosses !=
                             _numberOfLinearSupportCrosses ||
                             linearSupportCrossSize != _linearSupportCrossSize ||
                             Math.Abs(scale - _scale) > 0.0001;

            _supportsColor = supportsColor;
            _springsColor = springsColor;
            _nodalSupportsColor = nodalSupportsColor;
            _numberOfLinearSupportCrosses = numberOfLinearSupportCrosses;
            _linearSupportCrossSize = linearSupportCrossSize;
            _scale = scale;

            // The slaved-restraint material gets alpha 0, which makes it fully transparent.
            var slavedRestraintColor = Color.FromArgb(0, 0, 0, 0);

            // The materials are requested on every call, not only when settings changed.
            GetOrCreateMaterial(LinearSupportsMaterial, _supportsColor);
            GetOrCreateMaterial(NodalSupportsMaterial, _nodalSupportsColor);
            GetOrCreateMaterial(SlavedRestraintMaterial, slavedRestraintColor);

            return needToUpdate;
        }
    }
}
