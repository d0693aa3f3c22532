namespace MeldaZa.Products.Wall.Model.Entities
{
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
    using MeldaZa.CoreAssets.Geometry.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.Products.Wall.Model.Entities.Assignments;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Represents an Shape object.
    /// </summary>
    [DebuggerDisplay("ID: {Assignments.DisplaySlabId}, SLAB: {Assignments.PlateLabel}, ORDER: {Assignments.Order}")]
    internal sealed class ShapeModel : ShapeData
    {
        private PolygonType polygonType;

        /// <summary>
        /// The rectangle and circle values are filled only by the matching constructors or setters;
        /// the other group stays null.
        /// </summary>
        private Point? rectStartPoint;

        private double? rectWidth;

        private double? rectHeight;

        private Point? circleCenter;

        private double? circleRadius;

        /// <summary>
        /// The plate constructor replaces this default, so Assignments is never null.
        /// </summary>
        private readonly PlateAssignmentsModel assignments = new PlateAssignmentsModel();

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        public ShapeModel()
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        public ShapeModel(PolygonRelationshipResolver determineRelationships)
             : base(determineRelationships)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygon">Polygon.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public ShapeModel(PolygonData polygon, Point startPoint, double width, double height)
            : base(polygon)
        {
            // Rectangle values sit next to the polygon but are not checked against it; the polygon
            // is taken as given.
            PolygonType = PolygonType.Rectangle;
            RectStartPoint = startPoint;
            RectWidth = width;
            RectHeight = height;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygon">Polygon.</param>
        /// <param name="center">Center point.</param>
        /// <param name="radius">Radius.</param>
        public ShapeModel(PolygonData polygon, Point center, double radius)
            : base(polygon)
        {
            PolygonType = PolygonType.Circle;
            CircleCenter = center;
            CircleRadius = radius;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygon">Polygon.</param>
        public ShapeModel(PolygonData polygon)
            : base(polygon)
        {
            // This constructor fills neither the rectangle nor the circle values.
            PolygonType = PolygonType.Polygon;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygon">Polygon.</param>
        /// <param name="type">Polygon type.</param>
        public ShapeModel(PolygonData polygon, PolygonType type)
            : base(polygon)
        {
            PolygonType = type;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygon">Polygon.</param>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        public ShapeModel(PolygonData polygon, PolygonRelationshipResolver determineRelationships)
             : base(polygon, determineRelationships)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygons">Polygons.</param>
        public ShapeModel(IEnumerable<PolygonData> polygons)
            : base(polygons)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygons">Polygons.</param>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        public ShapeModel(IEnumerable<PolygonData> polygons, PolygonRelationshipResolver determineRelationships)
            : base(polygons, determineRelationships)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygons">Polygon.</param>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        /// <param name="startPoint">Start point.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public ShapeModel(IEnumerable<PolygonData> polygons, PolygonRelationshipResolver determineRelationships, Point startPoint, double width, double height)
            : base(polygons, determineRelationships)
        {
            PolygonType = PolygonType.Rectangle;
            RectStartPoint = startPoint;
            RectWidth = width;
            RectHeight = height;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="polygons">Polygon.</param>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        /// <param name="center">Center point.</param>
        /// <param name="radius">Radius.</param>
        public ShapeModel(IEnumerable<PolygonData> polygons, PolygonRelationshipResolver determineRelationships, Point center, double radius)
            : base(polygons, determineRelationships)
        {
            PolygonType = PolygonType.Circle;
            CircleCenter = center;
            CircleRadius = radius;
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="shape">Shape.</param>
        public ShapeModel(ShapeData shape)
            : base(shape)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="shape">Shape.</param>
        /// <param name="determineRelationships">Function used to determine relationships between multiple polygons within a shape.</param>
        public ShapeModel(ShapeData shape, PolygonRelationshipResolver determineRelationships)
            : base(shape, determineRelationships)
        {
        }

        /// <summary>
        /// Constructirs a new <see cref="ShapeModel"/> object.
        /// </summary>
        /// <param name="plate">Plate.</param>
        public ShapeModel(Plate plate)
        {
            // The shape type and its values are taken from the plate as they are, without checking
            // that they belong together.
            CircleCenter = plate.CircleCenter;
            CircleRadius = plate.CircleRadius;
            PolygonType = plate.PolygonType;
            RectHeight = plate.RectHeight;
            RectStartPoint = plate.RectStartPoint;
            RectWidth = plate.RectWidth;
            // This cast throws if the plate's assignments are not an IPlateAssignments.
            assignments = new PlateAssignmentsModel((IPlateAssignments)plate.Assignments);

            // Each stored polygon becomes a flat polygon at Z = 0 whose type is set to Undefined,
            // so polygon types are not kept across a load.
            var polygons = plate.Polygons
                .Select(polygonGeometry => new PolygonData(polygonGeometry.Points.Select(point => new Point3D(point.X, point.Y)).ToList(), MeldaZa.CoreAssets.Infrastructure.PolygonType.Undefined, false))
                .ToList();

            // Adding the polygons after the assignments keeps the shape's own data in place before
            // the base class handles the polygons.
            Add(polygons);
        }

        /// <summary>
        /// Gets the property bag for the shape or polygon definitions.
        /// </summary>
        public PlateAssignmentsModel Assignments => assignments;



        /// <inheritdoc />
        public PolygonType PolygonType { get => polygonType; private set => polygonType = value; }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public Point? RectStartPoint { get => rectStartPoint; private set => rectStartPoint = value; }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public double? RectWidth { get => rectWidth; private set => rectWidth = value; }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public double? RectHeight { get => rectHeight; private set => rectHeight = value; }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public Point? CircleCenter { get => circleCenter; private set => circleCenter = value; }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public double? CircleRadius { get => circleRadius; private set => circleRadius = value; }

        /// <summary>
        /// Produces a storage model out of this object.
        /// </summary>
        /// <returns>Converted plate.</returns>
        public Plate ToPlate()
        {
            // The values are copied field by field, so a null rectangle or circle value stays null
            // in the stored plate.
            var plate = new Plate
            {
                CircleCenter = CircleCenter,
                CircleRadius = CircleRadius,
                PolygonType = PolygonType,
                RectHeight = RectHeight,
                RectStartPoint = RectStartPoint,
                RectWidth = RectWidth,
                Assignments = Assignments.ToStorageModel(),
                Polygons = Polygons.Select(data => new PolygonGeometry(data)).ToList()

            };
            return plate;
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>Created copy.</returns>
        public ShapeModel Clone()
        {
            // The object initializer reaches the private setters because this code is inside the
            // class.
            var shape = new ShapeModel
            {
                CircleCenter = CircleCenter,
                CircleRadius = CircleRadius,
                PolygonType = PolygonType,
                RectHeight = RectHeight,
                RectStartPoint = RectStartPoint,
                RectWidth = RectWidth,
            };
            // CopyFrom fills the assignments already in place; the plate definition is not copied,
            // so the clone still shares it until DeepClone.
            shape.Assignments.CopyFrom(Assignments);

            // New PolygonData objects are made, but whether the Points3D list is copied or shared
            // depends on PolygonData.
            shape.Add(Polygons.Select(s => new PolygonData(s.Points3D, s.PolygonType, false)).ToList());
            return shape;
        }

        /// <summary>
        /// Creates a copy of this object including a copy of its plate definition.
        /// </summary>
        /// <returns>Created copy.</returns>
        public ShapeModel DeepClone()
        {
            ShapeModel copy = Clone();

            if (copy.Assignments.PlateDefinition != null)
            {
                // Replacing the shared definition with its own copy keeps edits to the copy away
                // from the original.
                copy.Assignments.PlateDefinition = copy.Assignments.PlateDefinition.DeepClone();
            }

            // Order is set again after copying; the assignments copy might not carry it.
            copy.Assignments.Order = Assignments.Order;

            return copy;
        }
        /// <summary>
        /// Sets the rectangle start point.
        /// </summary>
        /// <param name="rectStartPoint">Rectangle start point.</param>
        public void SetRectStartPoint(Point? rectStartPoint) => RectStartPoint = rectStartPoint;

        /// <summary>
        /// Sets the rectangle width.
        /// </summary>
        /// <param name="rectWidth">Rectangle width.</param>
        public void SetRectWidth(double? rectWidth) => RectWidth = rectWidth;

        /// <summary>
        /// Sets the rectangle height.
        /// </summary>
        /// <param name="rectHeight">Rectangle height.</param>
        public void SetRectHeight(double? rectHeight) => RectHeight = rectHeight;

        /// <summary>
        /// Sets the circle center.
        /// </summary>
        /// <param name="circleCenter">Circle center.</param>
        public void SetCircleCenter(Point? circleCenter) => CircleCenter = circleCenter;

        /// <summary>
        /// Sets the circle radius.
        /// </summary>
        /// <param name="circleRadius">Circle radius.</param>
        public void SetCircleRadius(double? circleRadius) => CircleRadius = circleRadius;

        /// <summary>
        /// Resets the shape to a plain polygon and clears the rectangle and circle data.
        /// </summary>
        public void ResetToPolygon()
        {
            PolygonType = PolygonType.Polygon;

            // All rectangle and circle values are cleared together, so no old values are left for
            // the polygon type.
            CircleRadius = RectWidth = RectHeight = null;
            CircleCenter = RectStartPoint = null;
        }
    }
}
