namespace MeldaZa.Products.Wall.Model.Entities
{
    using MeldaZa.Products.Wall.Model.Validation.API;
    using MeldaZa.Products.Wall.Model.Validation.Core;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
    using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
    using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
    using MeldaZa.CoreAssets.Infrastructure.Data;
    using MeldaZa.Products.Wall.Model.Entities.Assignments;
    using MeldaZa.Products.Wall.Model.Entities.Definitions;
    using System;
    using System.Diagnostics;
    using WallUnitsModel;

    /// <summary>
    /// Represents an linear object.
    /// </summary>
    [DebuggerDisplay("{GetDebugDescription()}")]
    internal sealed class LinearObjectModel : NotifyPropertyChangedObjectBase, ILinearObjectDefinition, ILinearObject
    {
        private Point startPoint;

        private Point endPoint;

        private readonly LinearObjectAssignmentsModel assignments;

        /// <summary>
        /// Constructirs a new <see cref="LinearObjectModel"/> object.
        /// </summary>
        /// <param name="startPoint">Start point.</param>
        /// <param name="endPoint">End point.</param>
        public LinearObjectModel(Point startPoint, Point endPoint)
        {
            // Points are stored as given; nothing checks that start and end differ or are in any
            // order.
            this.startPoint = startPoint;
            this.endPoint = endPoint;
            assignments = new LinearObjectAssignmentsModel();
        }

        /// <summary>
        /// Constructirs a new <see cref="LinearObjectModel"/> object.
        /// </summary>
        /// <param name="other">Other <see cref="ILinearObject"/>.</param>
        public LinearObjectModel(ILinearObject other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            // The fields are set directly, so copying raises no property change notifications.
            startPoint = other.StartPoint;
            endPoint = other.EndPoint;
            // The assignments are rebuilt from the source's assignments rather than shared, but
            // any definitions they refer to are still the same objects.
            assignments = new LinearObjectAssignmentsModel(other.Assignments);
        }

        /// <summary>
        /// Constructirs a new <see cref="LinearObjectModel"/> object.
        /// </summary>
        /// <param name="other">Other <see cref="ILinearObjectDefinition"/>.</param>
        public LinearObjectModel(ILinearObjectDefinition other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            startPoint = other.StartPoint;
            endPoint = other.EndPoint;
            // This cast throws if the source's assignments are not an
            // ILinearObjectAssignmentsModel.
            assignments = new LinearObjectAssignmentsModel((ILinearObjectAssignmentsModel)other.LinearObjectAssignments);
        }

        /// <summary>
        /// Gets or sets the start points.
        /// </summary>
        public Point StartPoint { get { return startPoint; } set => SetProperty(ref startPoint, value, "StartPoint"); }

        /// <summary>
        /// Gets or sets the end points.
        /// </summary>
        public Point EndPoint { get { return endPoint; } set => SetProperty(ref endPoint, value, "EndPoint"); }

        /// <summary>
        /// Gets a property bag of linear object assignemnts.
        /// </summary>
        public LinearObjectAssignmentsModel LinearObjectAssignments => assignments;

        /// <inheritdoc />
        ILinearObjectAssignments ILinearObject.Assignments => LinearObjectAssignments;

        /// <inheritdoc />
        public Point Center => StartPoint + Vector.Multiply(EndPoint - StartPoint, 0.5);

        /// <summary>
        /// Produces storage models out of this object.
        /// </summary>
        /// <returns>Converted memento.</returns>
        public LinearObject ToLinearObject()
        {
            return new LinearObject((ILinearObject)this);
        }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>Created copy.</returns>
        public LinearObjectModel Clone()
        {
            // The cast chooses the definition overload; the clone shares stiffener and support
            // definitions with this object.
            return new LinearObjectModel((ILinearObjectDefinition)this);
        }

        /// <summary>
        /// Creates a copy of this object including copies of its definitions.
        /// </summary>
        /// <returns>Created copy.</returns>
        public LinearObjectModel DeepClone()
        {
            // Clone shares the definition objects, so each one is replaced below with its own copy
            // so that edits to the copy do not reach the original.
            LinearObjectModel linearObjectModel = Clone();

            // A missing definition stays null; only a definition that is present is copied.
            if (linearObjectModel.LinearObjectAssignments.StiffenerDefinition != null)
            {
                linearObjectModel.LinearObjectAssignments.StiffenerDefinition = new StiffenerDefinitionModel((IStiffenerDefinitionItem)linearObjectModel.LinearObjectAssignments.StiffenerDefinition);
            }

            if (linearObjectModel.LinearObjectAssignments.SupportDefinition != null)
            {
                linearObjectModel.LinearObjectAssignments.SupportDefinition = new SupportDefinitionModel((ISupportDefinition)linearObjectModel.LinearObjectAssignments.SupportDefinition);
            }

            return linearObjectModel;
        }

        /// <summary>
        /// Used only by the DebuggerDisplay attribute; the text is the direction, the start
        /// coordinate and the coordinate range, each with two decimals.
        /// </summary>
        private string GetDebugDescription()
        {
            Interval range = DefinitionsHelper.GetCoordinateRange(this);
            double start = DefinitionsHelper.GetStartCoordinate(this);
            var direction = DefinitionsHelper.IsHorizontal(this) ? "Hor" : "Ver";
            return string.Format("{0}: {1:F2}, {2:F2} - {3:F2}", direction, start, range.Start, range.End);
        }
    }
}
