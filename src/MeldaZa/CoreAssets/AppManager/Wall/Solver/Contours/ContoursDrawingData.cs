/*
 * Holds the outcome of one contour drawing: value limits, colored polygons, hatch lines, warnings,
 * messages and lookup caches of element, corner and stiffener joint values. The builder fills it
 * through the public lists and dictionaries. Invalid is one shared instance used to signal
 * failure.
 */
using System.Collections.Generic;
using System.Linq;
using devDept.Geometry;
using ContourEngine;
using Codes;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours.Core;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Results;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
    /// <summary>
    /// The collections are created with the object, so callers always get a non-null list or
    /// dictionary to fill.
    /// </summary>
    public sealed class ContoursDrawingData : ContourLegend
    {
        private readonly ContoursDrawingParameters parameters;
        private float minValue;
        private float maxValue;
        private float displacementMinValue;
        private float displacementMaxValue;
        private bool isValid = true;
        private readonly List<ColoredSegment> lines = new List<ColoredSegment>();
        private readonly List<DrawingElement> elements = new List<DrawingElement>();
        private readonly List<OutputMessage> warnings = new List<OutputMessage>();
        private readonly List<OutputMessage> messages = new List<OutputMessage>();
        /// <summary>
        /// Keyed by point, so lookups depend on how Point3D compares for equality.
        /// </summary>
        private readonly Dictionary<Point3D, double> elementValuesCache = new Dictionary<Point3D, double>();
        private readonly Dictionary<Point3D, double> elementDisplacementValuesCache = new Dictionary<Point3D, double>();
        /// <summary>
        /// Keyed by mesh element Id; a second entry for the same Id replaces the first.
        /// </summary>
        private readonly Dictionary<int, CornerValues> elementNodalValues = new Dictionary<int, CornerValues>();
        private readonly Dictionary<int, float> stiffenerNodeValuesCache = new Dictionary<int, float>();

        public ContoursDrawingData(ContoursDrawingParameters parameters)
        {
            this.parameters = parameters;
        }

        /// <summary>
        /// Used only for the Invalid instance, which therefore has no parameters.
        /// </summary>
        private ContoursDrawingData()
        {
        }

        public ContoursDrawingParameters Parameters => parameters;

        public bool IsValid
        {
            get => isValid;
            private set => isValid = value;
        }

        public float MinValue
        {
            get => minValue;
            set => minValue = value;
        }

        public float MaxValue
        {
            get => maxValue;
            set => maxValue = value;
        }

        public float DisplacementMinValue
        {
            get => displacementMinValue;
            set => displacementMinValue = value;
        }

        public float DisplacementMaxValue
        {
            get => displacementMaxValue;
            set => displacementMaxValue = value;
        }

        public List<ColoredSegment> Lines => lines;

        public List<DrawingElement> Elements => elements;

        /// <summary>
        /// A single instance is shared by every failing call, so anything added to its lists is
        /// seen by all later holders of Invalid.
        /// </summary>
        private static readonly ContoursDrawingData invalid = new ContoursDrawingData {IsValid = false};

        public static ContoursDrawingData Invalid => invalid;

        public List<OutputMessage> Warnings => warnings;
        public List<OutputMessage> Messages => messages;

        public Dictionary<Point3D, double> ElementValuesCache => elementValuesCache;

        public Dictionary<Point3D, double> ElementDisplacementValuesCache => elementDisplacementValuesCache;

        public Dictionary<int, CornerValues> ElementNodalValues => elementNodalValues;

        public Dictionary<int, float> StiffenerNodeValuesCache => stiffenerNodeValuesCache;

        /// <summary>
        /// Joins the WKT text of elements firstIndex through lastIndex, both inclusive, with a line
        /// break and UNION ALL between them. For 2 and 4 that is three texts. If lastIndex is below
        /// firstIndex, it returns an empty string.
        /// </summary>
        public string BuildUnionQuery(int firstIndex, int lastIndex)
        {
            return string.Join(System.Environment.NewLine + "UNION ALL ", Elements.Skip(firstIndex).Take(lastIndex - firstIndex + 1).Select(c => c.ToWkt()));
        }
    }
}
