/*
 * Describes a snapping line tied to a linear mesh element that carries either a pair of scalar
 * start and end values or a pair of vector start and end values. Each constructor sets the line's
 * endpoints to the 3D locations of the element's start and end joints. The overloads that take
 * explicit points chain to those constructors first and then overwrite the endpoints. Which value
 * pair is meaningful depends on the constructor used; the other pair keeps its default.
 */
using System;
using devDept.Geometry;
using MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Tools;

namespace EditorSupport
{
    internal sealed class LinearElementSnappingLine : SnappingLine
    {
        public LinearElementSnappingLine(LinearMeshElement element, double startValue, double endValue)
        {
            StartValue = startValue;
            EndValue = endValue;
            // The null check comes before the joint locations are read, so a null element raises
            // ArgumentNullException.
            Element = element ?? throw new ArgumentNullException(nameof(element));
            StartPoint = element.StartJoint.Location3D;
            EndPoint = element.EndJoint.Location3D;
        }

        /// <summary>
        /// The chained constructor still reads the element's joint locations first, and the
        /// explicit points then replace them.
        /// </summary>
        public LinearElementSnappingLine(LinearMeshElement element, Point3D startPoint, Point3D endPoint,
            double startValue, double endValue)
            : this(element, startValue, endValue)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public LinearElementSnappingLine(LinearMeshElement element, Vector3D startVectorValue, Vector3D endVectorValue)
        {
            StartVectorValue = startVectorValue;
            EndVectorValue = endVectorValue;
            Element = element ?? throw new ArgumentNullException(nameof(element));
            StartPoint = element.StartJoint.Location3D;
            EndPoint = element.EndJoint.Location3D;
        }

        public LinearElementSnappingLine(LinearMeshElement element, Point3D startPoint, Point3D endPoint,
            Vector3D startVectorValue, Vector3D endVectorValue)
            : this(element, startVectorValue, endVectorValue)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public LinearMeshElement Element { get; set; }

        public double StartValue { get; set; }

        public Vector3D StartVectorValue { get; set; }

        public double EndValue { get; set; }

        public Vector3D EndVectorValue { get; set; }
    }
}
