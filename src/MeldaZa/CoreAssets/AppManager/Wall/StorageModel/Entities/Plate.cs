/*
 * Represents a plate as a list of polygons plus optional rectangle and circle parameters and plate
 * assignments, serialized as a data contract. The constructors chain down to the default one,
 * which creates the empty polygon list, and then set the label on the assignments. The copy
 * constructor deep-copies each polygon and the assignments. Whether a plate is solid or an opening
 * depends only on the assignments' PlateType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.Infrastructure.Data;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
    [DataContract(Name = "Plate", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class Plate
    {
        public Plate()
        {
            Polygons = new List<PolygonGeometry>();
        }

        /// <summary>
        /// Chains through Plate(string) to Plate(), so the list exists before AddRange runs; a null
        /// polygons sequence makes AddRange throw ArgumentNullException.
        /// </summary>
        public Plate(IEnumerable<PolygonGeometry> polygons, string plateLabel) : this(plateLabel)
        {
            Polygons.AddRange(polygons);
        }

        public Plate(IEnumerable<PolygonGeometry> polygons) : this(polygons, null)
        {
        }

        public Plate(string plateLabel) : this()
        {
            Assignments.PlateLabel = plateLabel;
        }

        public Plate(Plate other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Each polygon is rebuilt through PolygonGeometry's copy constructor, so editing a
            // polygon or its point list in the copy leaves the source untouched.
            Polygons = other.Polygons.Select(item => new PolygonGeometry(item)).ToList();
            PolygonType = other.PolygonType;
            RectStartPoint = other.RectStartPoint;
            RectWidth = other.RectWidth;
            RectHeight = other.RectHeight;
            CircleCenter = other.CircleCenter;
            CircleRadius = other.CircleRadius;
            Assignments = new PlateAssignments((IPlateAssignments)other.Assignments);
        }

        [DataMember(Name = "PolygonType", Order = 10)]
        public PolygonType PolygonType { get; set; }

        [DataMember(Name = "RectStartPoint", Order = 20)]
        public Point? RectStartPoint { get; set; }

        [DataMember(Name = "RectWidth", Order = 30)]
        public double? RectWidth { get; set; }

        [DataMember(Name = "RectHeight", Order = 40)]
        public double? RectHeight { get; set; }

        [DataMember(Name = "CircleCenter", Order = 50)]
        public Point? CircleCenter { get; set; }

        [DataMember(Name = "CircleRadius", Order = 60)]
        public double? CircleRadius { get; set; }

        [DataMember(Name = "Assignments", Order = 70)]
        public PlateAssignments Assignments { get; set; } = new PlateAssignments();

        [DataMember(Name = "Polygons", Order = 80)]
        public List<PolygonGeometry> Polygons { get; set; }

        [IgnoreDataMember]
        [XmlIgnore]
        public int PolygonsCount
        {
            get { return Polygons.Count; }
        }

        public bool IsSolid()
        {
            // Any PlateType other than ShapeType.Opening counts as solid.
            return !IsOpening();
        }

        public bool IsOpening()
        {
            return Assignments.PlateType == ShapeType.Opening;
        }

        public List<Point> GetPolygonsPoints()
        {
            // Returns the first polygon's own point list, not a copy, so changes to it change the
            // plate. An empty Polygons list throws ArgumentOutOfRangeException.
            return Polygons[0].Points;
        }
    }
}
