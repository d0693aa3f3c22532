/*
 * Stores a line segment between two points together with its assignments, as a data contract read
 * and written by DataContractSerializer. The copy constructor builds new assignments while the
 * endpoints are assigned directly, and the interface property hands out the same assignments
 * object typed as ILinearObjectAssignments.
 */
using System.Diagnostics;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Infrastructure.Data;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
#pragma warning disable 1591

    [DataContract(Name = "LinearObject", Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    [DebuggerDisplay("{Assignments.Id} - {StartPoint} -> {EndPoint}")]
    public sealed class LinearObject : ILinearObject
    {
        public LinearObject()
        {
        }

        public LinearObject(Point startPoint, Point endPoint)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
        }

        public LinearObject(ILinearObject other)
        {
            StartPoint = other.StartPoint;
            EndPoint = other.EndPoint;
            // Builds a separate assignments object from the source's, so later changes to one
            // object's assignments do not reach the other.
            Assignments = new LinearObjectAssignments(other.Assignments);
        }

        [DataMember(Name = "StartPoint", Order = 0)]
        public Point StartPoint { get; set; }

        [DataMember(Name = "EndPoint", Order = 10)]
        public Point EndPoint { get; set; }

        /// <summary>
        /// The initializer runs in all three constructors but not during deserialization, so a
        /// stream without Assignments leaves it null.
        /// </summary>
        [DataMember(Name = "Assignments", Order = 20)]
        public LinearObjectAssignments Assignments { get; set; } = new LinearObjectAssignments();

        [IgnoreDataMember]
        ILinearObjectAssignments ILinearObject.Assignments
        {
            get { return Assignments; }
        }
    }

#pragma warning restore 1591
}
