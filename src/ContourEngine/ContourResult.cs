/*
 * Extends the contour legend with the numeric results of one contour evaluation: per-joint
 * vectors, per-element corner values, the value range on each axis, the drawing elements and a
 * point-keyed value cache. FinalMin and FinalMax merge the three axis ranges into one span. The
 * two TryGet methods give index-based lookups that report absence with false instead of throwing
 * when the index is null or outside the array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours;
using devDept.Geometry;

namespace ContourEngine
{
    internal sealed class ContourResult : ContourLegend
    {
        /// <summary>
        /// Smallest of the three axis minimums; with X min -2, Y min 0.5 and Z min 1 this gives -2.
        /// </summary>
        public double FinalMin
        {
            get
            {
                return Math.Min(Math.Min(XMinMax.Min, YMinMax.Min), ZMinMax.Min);
            }
        }

        /// <summary>
        /// Largest of the three axis maximums, taken the same way as FinalMin.
        /// </summary>
        public double FinalMax
        {
            get
            {
                return Math.Max(Math.Max(XMinMax.Max, YMinMax.Max), ZMinMax.Max);
            }
        }

        private devDept.Geometry.Vector3D[] _jointValues;
        private MinMax _xMinMax;
        private MinMax _yMinMax;
        private MinMax _zMinMax;
        private readonly List<DrawingElementXYZ> _drawingElements = new List<DrawingElementXYZ>();
        private readonly Dictionary<Point3D, Vector3D> _valuesCache = new Dictionary<Point3D, Vector3D>();
        private ElementCornerValues[] _elementValues;

        public devDept.Geometry.Vector3D[] JointValues
        {
            get
            {
                return _jointValues;
            }
            set
            {
                _jointValues = value;
            }
        }

        public MinMax XMinMax
        {
            get
            {
                return _xMinMax;
            }
            set
            {
                _xMinMax = value;
            }
        }

        public MinMax YMinMax
        {
            get
            {
                return _yMinMax;
            }
            set
            {
                _yMinMax = value;
            }
        }

        public MinMax ZMinMax
        {
            get
            {
                return _zMinMax;
            }
            set
            {
                _zMinMax = value;
            }
        }

        /// <summary>
        /// One shared instance built with the default constructor, so its arrays and ranges start
        /// unset. Every caller gets the same object, so anything written to it is seen by all.
        /// </summary>
        public static ContourResult Invalid
        {
            get
            {
                return _invalid;
            }
        }

        public List<DrawingElementXYZ> DrawingElements
        {
            get
            {
                return _drawingElements;
            }
        }

        public Dictionary<Point3D, Vector3D> ValuesCache
        {
            get
            {
                return _valuesCache;
            }
        }

        public ElementCornerValues[] ElementValues
        {
            get
            {
                return _elementValues;
            }
            set
            {
                _elementValues = value;
            }
        }

        /// <summary>
        /// A null index returns false without touching JointValues. Otherwise ElementAtOrDefault
        /// yields null for a negative or too-large index, so false means no index, no slot there,
        /// or a null entry. JointValues itself must be set, since ElementAtOrDefault throws on a
        /// null source.
        /// </summary>
        public bool TryGetJointValue(int? index, out Vector3D value)
        {
            value = null;
            if (!index.HasValue)
            {
                return false;
            }
            else
            {
                value = JointValues.ElementAtOrDefault(index.Value);
                return value != null;
            }
        }

        /// <summary>
        /// Works the same way as TryGetJointValue, against ElementValues, which must likewise be
        /// set before a non-null index is passed.
        /// </summary>
        public bool TryGetElementValue(int? index, out ElementCornerValues value)
        {
            value = null;
            if (!index.HasValue)
            {
                return false;
            }
            else
            {
                value = ElementValues.ElementAtOrDefault(index.Value);
                return value != null;
            }
        }

        static readonly ContourResult _invalid = new ContourResult();
    }
}
