/*
 * Represents an undoable node with a location, a node type and, optionally, node assignments
 * created through a factory. The Location and NodeType setters record old and new values with the
 * undo base. LocationX and LocationY are views onto Location whose setters build a new Point and
 * go through the Location setter, so coordinate edits are recorded as Location changes. FromPoints
 * builds nodes in bulk with undo turned off on each one, and Clone builds a copy that shares the
 * undo manager.
 */
using MeldaZa.CoreAssets.GUI.Framework.Model.Infrastructure;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;
using MeldaZa.CoreAssets.Infrastructure.Extensions;

using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using CoreUtilities;

using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.GUI.Framework.Model.Entities
{
    [DebuggerDisplay("Location: {Location} | Type: {NodeType}")]
    public sealed class NodeModel : MementoUndoableBase
    {
        #region Fields

        private Point location;

        private NodeType nodeType;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Location and type are written straight to the fields, so construction raises no change
        /// events, and Assignments stays null when the factory is null.
        /// </summary>
        public NodeModel(IUndoManager undoManager, IAssignmentsFactory assignmentsFactory, Point location, NodeType nodeType)
            : base(undoManager)
        {
            this.location = location;
            this.nodeType = nodeType;

            if (assignmentsFactory != null)
            {
                this.Assignments = assignmentsFactory.CreateNodeAssignments(this.UndoManager, this);
            }
        }

        #endregion Constructors

        #region Methods

        public static IList<NodeModel> FromPoints(IList<Point> points, IUndoManager undoManager, IAssignmentsFactory assignmentsFactory)
        {
            Guard.RequireNotNull(points, nameof(points), Component.GUIFramework, "{8840E794-F3E8-4893-87C5-D688039FFFAF}");
            Guard.RequireNotNull(undoManager, nameof(undoManager), Component.GUIFramework, "{DF143EC4-94E6-4AF5-B7E4-A0C67EC18A88}");

            // Distinct drops repeated points using Point equality, so points (1,2), (3,4), (1,2)
            // give two Free nodes. The factory isn't guarded and may be null, which leaves the
            // nodes without assignments.
            return points
                .Distinct()
                .Select(item => new NodeModel(undoManager, assignmentsFactory, item, NodeType.Free)
                {
                    // Flag is disabled to prevent from creating Undo Action on Nodes creation
                    // NodesCreationUndoAction is used instead
                    UndoEnabled = false
                })
                .ToList();
        }

        public NodeModel Clone()
        {
            // Null is passed as the factory so the constructor creates no assignments. The clone
            // then receives a copy made by this node's own Assignments.Clone, or null.
            return new NodeModel(this.UndoManager, null, this.location, this.nodeType)
            {
                Assignments = (this.Assignments != null) ? this.Assignments.Clone() : null
            };
        }

        #endregion Methods

        #region Properties

        public INodeAssignments Assignments { get; private set; }

        public NodeType NodeType
        {
            get => this.nodeType;

            set
            {
                var oldValue = this.nodeType;

                if (oldValue != value)
                {
                    RaiseUndoablePropertyChanging(oldValue, value);

                    this.nodeType = value;

                    RaiseUndoablePropertyChanged(oldValue, value);
                }
            }
        }

        public Point Location
        {
            get => this.location;

            set
            {
                if (this.location != value)
                {
                    var oldValue = this.location;
                    RaiseUndoablePropertyChanging(oldValue, value);

                    this.location = value;

                    RaiseUndoablePropertyChanged(oldValue, value);

                    // Besides the undoable events, plain notifications are raised for Location,
                    // LocationX and LocationY, so bindings to either coordinate refresh.
                    RaisePropertyChanged();
                    RaisePropertyChanged(() => LocationX);
                    RaisePropertyChanged(() => LocationY);
                }
            }
        }

        public double LocationX
        {
            get => Location.X;

            set
            {
                if (Location.X != value)
                {
                    RaisePropertyChanging();

                    // For example, Location (2,3) with LocationX = 5 becomes (5,3). The undo
                    // record is for Location, and LocationX raises its own Changing and Changed
                    // around that change.
                    Location = new Point(value, Location.Y);

                    RaisePropertyChanged();
                }
            }
        }

        public double LocationY
        {
            get => Location.Y;

            set
            {
                if (Location.Y != value)
                {
                    RaisePropertyChanging();

                    Location = new Point(Location.X, value);

                    RaisePropertyChanged();
                }
            }
        }

        #endregion Properties

        #region Overrides

        public override string ToString()
        {
            return StringExtensions.FormatWith("X = {0}, Y = {1}", LocationX, LocationY);
        }

        #endregion Overrides
    }
}
