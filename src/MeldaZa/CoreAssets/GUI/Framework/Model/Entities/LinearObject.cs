/*
 * Models an undoable line segment held as a start point and an end point, with a cached
 * SegmentData that is rebuilt whenever either endpoint changes. Setting StartPoint or EndPoint
 * reports the old and new values to the undo base before and after the change. Construct instead
 * writes the fields directly, so initial placement creates no undo record or notification.
 * Assignments exist only when an assignments factory is supplied.
 */
using MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;

using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Geometry.Helpers;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

using System.Diagnostics.CodeAnalysis;

using CoreUtilities;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Entities
{
    public sealed class LinearObject : MementoUndoableObject
    {
        #region Fields

        private Point endPoint;

        private Point startPoint;

        private readonly IAssignmentsFactory assignmentsFactory;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// With a null factory Assignments stays null, and CopyAssignmentsFrom handles that by
        /// skipping the assignment copy.
        /// </summary>
        public LinearObject(IUndoManager undoManager, IAssignmentsFactory assignmentsFactory)
            : base(undoManager)
        {
            this.assignmentsFactory = assignmentsFactory;

            if (this.assignmentsFactory != null)
            {
                this.Assignments = this.assignmentsFactory.CreateLinearObjectAssignments(this.UndoManager, this);
            }
        }

        public LinearObject(IUndoManager undoManager, IAssignmentsFactory assignmentsFactory, Point startPoint, Point endPoint) : this(undoManager, assignmentsFactory)
        {
            this.Construct(startPoint, endPoint);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Tests only the two endpoints, using the nearness tolerance of
        /// PointsConverter.ArePointsNear, so a point lying partway along the segment returns false.
        /// </summary>
        public bool ContainsPoint(Point logicalPoint)
        {
            return PointsConverter.ArePointsNear(logicalPoint, this.startPoint) || PointsConverter.ArePointsNear(logicalPoint, this.endPoint);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "To be implemented.")]
        public void CopyAssignmentsFrom(LinearObject linearObject)
        {
            Guard.RequireNotNull(linearObject, nameof(linearObject), Component.GUIFramework, "{B859F130-8F57-481D-BC50-43E771F1F251}");

            // Endpoints are assigned through the properties, so copying them is recorded for undo
            // and raises change notifications.
            this.StartPoint = linearObject.StartPoint;
            this.EndPoint = linearObject.EndPoint;

            this.Segment = new SegmentData(this.startPoint, this.endPoint);

            if (this.Assignments != null)
            {
                // Assignments are copied only when this object has them, and the source's
                // Assignments is passed on as it is, even if it is null.
                this.Assignments.CopyFrom(linearObject.Assignments);
            }
        }

        protected void Construct(Point firstPoint, Point secondPoint)
        {
            this.startPoint = firstPoint;
            this.endPoint = secondPoint;

            this.Segment = new SegmentData(firstPoint, secondPoint);
        }

        #endregion Methods

        #region Properties

        public ILinearObjectAssignments Assignments { get; private set; }

        public SegmentData Segment { get; private set; }

        public Point StartPoint
        {
            get => this.startPoint;

            set
            {
                var oldValue = this.startPoint;

                // Equal values return without any event, so assigning the same point again adds no
                // undo step.
                if (oldValue != value)
                {
                    this.RaiseUndoablePropertyChanging(oldValue, value);

                    this.startPoint = value;

                    // Segment is rebuilt between the Changing and Changed events, so handlers of
                    // Changed see a segment that matches both current endpoints.
                    this.Segment = new SegmentData(this.startPoint, this.endPoint);

                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        public Point EndPoint
        {
            get => this.endPoint;

            set
            {
                var oldValue = this.endPoint;

                if (oldValue != value)
                {
                    // Mirrors StartPoint: the undo record holds only the old and new end point,
                    // and Segment is rebuilt from the current start point.
                    this.RaiseUndoablePropertyChanging(oldValue, value);

                    this.endPoint = value;

                    this.Segment = new SegmentData(this.startPoint, this.endPoint);

                    this.RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        #endregion Properties
    }
}
