/*
 * Builds a ContourResult that holds a displacement vector (X, Y, Z) at each drawn point of a wall
 * mesh. TryCreateResult runs first. It reads the Dx, Dy and Dz ranges and per-joint values from
 * three ContourValueProvider instances and scales them by one legend-unit factor. It then fills
 * the joint table, the element-corner table and a ValuesCache keyed by point. CreateContourResult
 * builds the shapes in one of two ways. With a base component it takes the 2D elements of
 * ContoursDrawingBuilder and gives each of their points a full vector. With no base component it
 * splits each quad into four triangles around its center. AdjustPrecision runs last.
 */
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.GUI.DesktopControls.ModelEditor.Drawing;
using System;
using System.Linq;
using devDept.Geometry;


namespace ContourEngine
{
	internal sealed class ContourDrawingBuilder
	{
		/// <summary>
		/// Each quad is split into four center-based triangles when no base component is chosen, so
		/// a mesh of 10 elements reserves 40 drawing elements.
		/// </summary>
		private const int TrianglesPerElement = 4;
		public ContourResult CreateContourResult(MeshLoading.WallSolverState a, MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters b)
		{
			ContourResult c;
			// On failure c already holds ContourResult.Invalid and is returned unchanged.
			if (!TryCreateResult(a, b, out c))
			{
				return c;
			}
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters d;
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingData e;
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core.DrawingElement g;
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ h;
			ContourResult i;
			if (b.DxyzBaseContourType != DxyzBaseContour.None)
			{
				// The clone's SubSelection is set to the chosen component, so
				// ContoursDrawingBuilder lays out the contour bands of that one component.
				d = CreateComponentParameters(b);
				ContoursDrawingBuilder al=new ContoursDrawingBuilder();
				e = al.CreateDrawingData(a, d);
				c.CopyLegendFrom(e);
				ListHelper.EnsureTotalCapacity<MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ>(c.DrawingElements, e.Elements.Count + 1);
				// The legend precision can only go up here, and only when neither extreme of the
				// component data is exactly zero.
				if (e.MinValue != 0.0 && e.MaxValue != 0.0)
				{
					c.EffectiveValuePrecision = Math.Max(c.EffectiveValuePrecision, e.EffectiveValuePrecision);
				}
                foreach (MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core.DrawingElement g2 in e.Elements)
                {
                    DrawingElementXYZ drawingElementXYZ = CreateDrawingElement(c, a.OriginalAnalyticalModel, g2);
                    g = g2;
                    h = drawingElementXYZ;
                    // A null means no corner values were stored for that element id. The whole
                    // result becomes Invalid, and any elements added before it are discarded.
                    if (h == null)
                    {
                        i =  ContourResult.Invalid;
                        return i;
                    }
                    c.DrawingElements.Add(h);
                }
			}
			else
			{
				System.Collections.Generic.IReadOnlyList<MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.MeshElement> l = a.OriginalAnalyticalModel.GetSortedElements();
				ListHelper.EnsureTotalCapacity<MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ>(c.DrawingElements, l.Count * TrianglesPerElement);
			}
            // This loop runs in both branches. The center value is interpolated and cached every
            // time, but triangles are added only when there is no base component.
            foreach (MeshElement n in a.OriginalAnalyticalModel.GetSortedElements())
			{
				// JointValues is indexed directly by JointId and sized Joints.Count + 1 in
				// TryCreateResult. A larger id throws IndexOutOfRangeException.
				devDept.Geometry.Vector3D o = c.JointValues[n.BottomLeftJoint.JointId];
				devDept.Geometry.Point3D p = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(n.BottomLeftJoint.Location, 0.0);
				devDept.Geometry.Vector3D r = c.JointValues[n.BottomRightJoint.JointId];
				devDept.Geometry.Point3D s = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(n.BottomRightJoint.Location, 0.0);
				devDept.Geometry.Vector3D t = c.JointValues[n.TopLeftJoint.JointId];
				devDept.Geometry.Point3D v = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(n.TopLeftJoint.Location, 0.0);
				devDept.Geometry.Vector3D w = c.JointValues[n.TopRightJoint.JointId];
				devDept.Geometry.Point3D x = MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Geometry.Converter.ConvertD3D(n.TopRightJoint.Location, 0.0);
				// The clone keeps the cache key and the triangle vertex separate from the
				// element's own Center object.
				devDept.Geometry.Point3D y = (devDept.Geometry.Point3D)n.Center.Clone();
				// Values and points go in the same corner order (bottom-left, bottom-right,
				// top-right, top-left), so each value stays paired with its location.
				devDept.Geometry.Vector3D z = InterpolateValues(c, y, o, r, w, t, p, s, x, v);
				if (b.DxyzBaseContourType == DxyzBaseContour.None)
				{
					// The four triangles are (center, BL, BR), (center, BR, TR), (TR, TL, center)
					// and (TL, BL, center). Values are passed in the same vertex order, and all
					// four carry the element's id.
					AddTriangle(c, n.Id, y, p, s, z, o, r);
					AddTriangle(c, n.Id, y, s, x, z, r, w);
					AddTriangle(c, n.Id, x, v, y, w, t, z);
					AddTriangle(c, n.Id, v, p, y, t, o, z);
				}
			}
			// This can overwrite the precision raised during the base-component branch.
			AdjustPrecision(c, b);
			return c;
		}
		/// <summary>
		/// Returns the cached vector when the point was seen before. Joints are cached in
		/// TryCreateResult and earlier centers or points are cached here, so a point shared by two
		/// elements keeps the value from the first one computed. On a miss it runs InterpolateQuad
		/// once per component with the same four corner points, then stores the result.
		/// </summary>
		private static devDept.Geometry.Vector3D InterpolateValues(ContourResult a, devDept.Geometry.Point3D b, devDept.Geometry.Vector3D c, devDept.Geometry.Vector3D d, devDept.Geometry.Vector3D e, devDept.Geometry.Vector3D f, devDept.Geometry.Point2D g, devDept.Geometry.Point2D h, devDept.Geometry.Point2D i, devDept.Geometry.Point2D l)
		{
			devDept.Geometry.Vector3D m;
			if (a.ValuesCache.TryGetValue(b, out m))
			{
				return m;
			}
			double p = ElementInterpolator.InterpolateQuad(b, c.X, d.X, e.X, f.X, g, h, i, l);
			double n = ElementInterpolator.InterpolateQuad(b, c.Y, d.Y, e.Y, f.Y, g, h, i, l);
			double o = ElementInterpolator.InterpolateQuad(b, c.Z, d.Z, e.Z, f.Z, g, h, i, l);
			m = new devDept.Geometry.Vector3D(p, n, o);
			a.ValuesCache[b] = m;
			return m;
		}
		/// <summary>
		/// When both final extremes are non-zero and their three-decimal text passes IsNumericText,
		/// the precision is replaced with DisplacementTranslationPrecision, whether that is higher
		/// or lower than the current value.
		/// </summary>
		private static void AdjustPrecision(ContourResult a, MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters b)
		{
			if (a.FinalMax != 0.0 && a.FinalMin != 0.0)
            {
                string text = a.FinalMax.ToString("F3");
                if (ContoursDrawingEngineHelper.IsNumericText(a.FinalMin.ToString("F3")) && ContoursDrawingEngineHelper.IsNumericText(text))
				{
					a.EffectiveValuePrecision = b.DisplacementTranslationPrecision;
				}
			}
		}
		/// <summary>
		/// Copies the points, id and color of a 2D element, then gives each point a vector from the
		/// matching mesh element's corners. It returns null when ElementValues has no entry for
		/// that id.
		/// </summary>
		private MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ CreateDrawingElement(ContourResult a, MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.AnalyticalModel b, MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core.DrawingElement c)
		{
			// Points is the same array as the source element's, not a copy.
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ d = new MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ
			{
				Points = c.Points,
				PointValues = new devDept.Geometry.Vector3D[c.Points.Length],
				Id = c.Id,
				Color = c.Color
			};
			ElementCornerValues e;
			if (!a.TryGetElementValue(new int?(c.Id), out e))
			{
				return null;
			}
			MeshElement f = b.FindElement(c.Id);
			for (int g = 0; g < d.Points.Length; g++)
			{
				devDept.Geometry.Point3D h = d.Points[g];
				d.PointValues[g] = InterpolateValues(a, h, e.BottomLeft, e.BottomRight, e.TopRight, e.TopLeft, f.BottomLeftJoint.Location3D, f.BottomRightJoint.Location3D, f.TopRightJoint.Location3D, f.TopLeftJoint.Location3D);
			}
			return d;
		}
		/// <summary>
		/// Works on a clone, so the caller's parameters are not changed. None leaves SubSelection
		/// as it was, and any unlisted value throws.
		/// </summary>
		private MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters CreateComponentParameters(MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters a)
		{
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters b = a.Clone();

			switch (a.DxyzBaseContourType)
			{
				default:
					throw new System.ArgumentOutOfRangeException();
				case DxyzBaseContour.Dx:
                    b.SubSelection = ContourQuantityType.Dx;
                    break;
				case DxyzBaseContour.Dy:
                    b.SubSelection = ContourQuantityType.Dy;
                    break;
                case DxyzBaseContour.Dz:
                    b.SubSelection = ContourQuantityType.Dz;
					break;
				case DxyzBaseContour.None:
                    break;
			}
			return b;
		}
		/// <summary>
		/// Uses one provider per component. A failed range read, a failed joint read or a missing
		/// corner value makes the whole result Invalid.
		/// </summary>
		private bool TryCreateResult(MeshLoading.WallSolverState a, MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.ContoursDrawingParameters b, out ContourResult c)
		{
			ContourValueProvider d = new ContourValueProvider(a);
			ContourValueProvider e = new ContourValueProvider(a);
			ContourValueProvider f = new ContourValueProvider(a);
			float g;
			float h;
			if (!d.TryGetRange(b.SelectionType, ContourQuantityType.Dx, b.Selected, out g, out h))
			{
				c = ContourResult.Invalid;
				return false;
			}
			float i;
			float l;
			if (!e.TryGetRange(b.SelectionType, ContourQuantityType.Dy, b.Selected, out i, out l))
			{
				c = ContourResult.Invalid;
				return false;
			}
			float m;
			float n;
			if (!f.TryGetRange(b.SelectionType, ContourQuantityType.Dz, b.Selected, out m, out n))
			{
				c = ContourResult.Invalid;
				return false;
			}
			// A single factor is derived from the Dx range and applied to all three components,
			// both to the ranges and to every joint value.
			float o = ContoursDrawingEngineHelper.ApplyLegendUnits(a, null, ContourSelectionType.Service, ContourQuantityType.Dx, b.Selected, g, h);
            System.Collections.Generic.IReadOnlyList<MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.MeshElement> p = a.OriginalAnalyticalModel.GetSortedElements();
			// Both arrays have one extra slot because they are indexed by element Id and JointId
			// rather than by position.
			c = new ContourResult
			{
				XMinMax = new MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax((double)(g * o), (double)(h * o)),
				YMinMax = new MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax((double)(i * o), (double)(l * o)),
				ZMinMax = new MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.MinMax((double)(m * o), (double)(n * o)),
				ElementValues = new ElementCornerValues[p.Count + 1],
				JointValues = new devDept.Geometry.Vector3D[a.OriginalAnalyticalModel.Joints.Count + 1]
			};
            // Each scaled joint vector is stored by id and also cached under a cloned copy of the
            // joint location. Interpolation at a corner then returns the exact node value.
            foreach (MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing.MeshJoint item in a.OriginalAnalyticalModel.Joints)
			{
                if (!d.TryGetNodeValue(item.JointId, b.SelectionType, ContourQuantityType.Dx, b.Selected, out float t))
				{
					c = ContourResult.Invalid;
					return false;
				}
                float w;
                if (!e.TryGetNodeValue(item.JointId, b.SelectionType, ContourQuantityType.Dy, b.Selected, out w))
				{
					c = ContourResult.Invalid;
					return false;
				}
                float x;
                if (!f.TryGetNodeValue(item.JointId, b.SelectionType, ContourQuantityType.Dz, b.Selected, out x))
                {
                    c = ContourResult.Invalid;
                    return false;
                }
				devDept.Geometry.Vector3D y = new devDept.Geometry.Vector3D((double)(t * o), (double)(w * o), (double)(x * o));
				c.JointValues[item.JointId] = y;
				c.ValuesCache[(devDept.Geometry.Point3D)item.Location3D.Clone()] = y;
			}
            foreach (MeshElement al in p)
			{
				if (!c.TryGetJointValue(new int?(al.BottomLeftJoint.JointId), out devDept.Geometry.Vector3D @as) || !c.TryGetJointValue(new int?(al.BottomRightJoint.JointId), out devDept.Geometry.Vector3D by) || !c.TryGetJointValue(new int?(al.TopRightJoint.JointId), out devDept.Geometry.Vector3D dc) || !c.TryGetJointValue(new int?(al.TopLeftJoint.JointId), out devDept.Geometry.Vector3D @do))
				{
					c = ContourResult.Invalid;
					return false;
				}
				// The corner order must match the ElementCornerValues constructor: BL, BR, TR, TL.
				c.ElementValues[al.Id] = new ElementCornerValues(@as, by, dc, @do);
			}
			return true;
		}
		/// <summary>
		/// Creates a three-point element whose PointValues follow the vertex order, and tags it
		/// with the mesh element id.
		/// </summary>
		private void AddTriangle(ContourResult a, int b, devDept.Geometry.Point3D c, devDept.Geometry.Point3D d, devDept.Geometry.Point3D e, devDept.Geometry.Vector3D f, devDept.Geometry.Vector3D g, devDept.Geometry.Vector3D h)
		{
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ drawingElementXYZ = new MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ(new devDept.Geometry.Point3D[]
			{
				c,
				d,
				e
			})
			{
				Id = b
			};
			drawingElementXYZ.PointValues[0] = f;
			drawingElementXYZ.PointValues[1] = g;
			drawingElementXYZ.PointValues[2] = h;
			MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.DrawingElementXYZ item = drawingElementXYZ;
			a.DrawingElements.Add(item);
		}
	}
}
