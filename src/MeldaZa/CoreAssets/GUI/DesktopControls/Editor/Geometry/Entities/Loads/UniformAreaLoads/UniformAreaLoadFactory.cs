/*
 * Turns uniform area loads into entities. In 2D, a nonzero Wz becomes a flat mesh lifted by the
 * polygon layer offset. In 3D it becomes a polygon entity and an arrows entity, both given the
 * load value, its maximum and the scale. A nonzero Wx or Wy adds an in-plane arrow grid in either
 * mode, so one load yields up to three entities, or none when all components are zero.
 */
using System.Collections.Generic;
using System.Linq;

using devDept.Eyeshot;
using devDept.Eyeshot.Entities;

using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Entities.Loads.UniformAreaLoads
{
	public sealed class UniformAreaLoadFactory
	{
		private readonly EyeshotEditor editor;
		public UniformAreaLoadFactory(EyeshotEditor editor)
		{
			this.editor = editor;
		}

		public IEnumerable<Entity> GetUniformAreaLoadEntities(UniformAreaLoadSharedRenderData sharedRenderData,
			UniformAreaLoadRenderData renderData)
		{
			if (renderData.Wz != 0)
			{
				if (sharedRenderData.Is2D)
				{
					// In 2D the mesh has no wireframe color, and the same PolygonLayerOffset
					// serves as both visual order and Z shift.
					var meshEntity = new CustomMeshEntity(renderData.OriginalMesh)
					{
						WireframeColor = null,
						MaterialName = sharedRenderData.MaterialName,
						ColorMethod = colorMethodType.byEntity,
						VisualOrder = sharedRenderData.PolygonLayerOffset,
						EdgeStyle = Mesh.edgeStyleType.FreeBoundary
					};
					meshEntity.Translate(0, 0, sharedRenderData.PolygonLayerOffset);
					yield return meshEntity;
				}
				else
				{
					yield return new UniformAreaLoadWzPolygonEntity(editor, renderData.OriginalMesh)
					{
						WireframeColor = sharedRenderData.WireframeColor,
						EdgesColor = sharedRenderData.WireframeColor,
						MaterialName = sharedRenderData.MaterialName,
						ColorMethod = colorMethodType.byEntity,
						EdgeStyle = Mesh.edgeStyleType.Sharp,
						CustomScale = sharedRenderData.Scale,
						MaxAbsWzLoadValue = sharedRenderData.MaxAbsWzForceValue,
						WzLoadValue = renderData.Wz,
						LayerOffset = sharedRenderData.PolygonLayerOffset
					};
					yield return new UniformAreaLoadWzArrowsEntity(renderData.BoundingBoxData, editor,
						renderData.OriginalMesh)
					{
						ArrowsColor = sharedRenderData.WireframeColor,
						CustomScale = sharedRenderData.Scale,
						MaxAbsWzLoadValue = sharedRenderData.MaxAbsWzForceValue,
						LayerOffset = sharedRenderData.PolygonLayerOffset,
						WzLoadValue = renderData.Wz
					};	
				}
			}

			if (renderData.Wx != 0 || renderData.Wy != 0)
			{
				// The grid receives the bounding box, the inside test, both in-plane components
				// and the shift flag.
				yield return new UniformAreaLoadWxWyGridEntity(renderData.BoundingBoxData, renderData.IsInsideShape,
					editor, renderData.Wx, renderData.Wy)
				{
					VisualOrder = sharedRenderData.ArrowsLayerOffset,
					ArrowColor = sharedRenderData.WireframeColor, ArrowScale = sharedRenderData.Scale,
					ShouldShiftArrow = renderData.ShouldShiftArrows
				};
			}
		}

		public IEnumerable<Entity> GetUniformAreaLoadsEntities(UniformAreaLoadSharedRenderData sharedRenderData,
			IEnumerable<UniformAreaLoadRenderData> renderData)
		{
			return renderData.SelectMany(x => GetUniformAreaLoadEntities(sharedRenderData, x));
		}
	}
}
