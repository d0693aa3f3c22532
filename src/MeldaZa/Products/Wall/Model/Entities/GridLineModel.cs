using Data.Validation;
using MeldaZa.Products.Wall.Model.Validation.Core;
using SchemaAndOptions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;
using System;
using WallUnitsModel;

namespace MeldaZa.Products.Wall.Model.Entities
{
    /// <summary>
    /// Represents an Grid line object.
    /// </summary>
    [Validator(typeof(GridLineRules), false)]
    internal sealed class GridLineModel : ValidatedModel, IGridLineDefinition, IGridLine, IGridRendererRenderData
    {
        private string label;

        private double spacing;

        private double location;

        private bool isHorizontal;

        private string guid;

        /// <summary>
        /// Constructirs a new <see cref="GridLineModel"/> object.
        /// </summary>
        /// <param name="location">Grid line location.</param>
        /// <param name="spacing">Grid line spacing.</param>
        /// <param name="isHorizontal">Grid line direction.</param>
        /// <param name="label">Grid line label.</param>
        public GridLineModel(double location, double spacing, bool isHorizontal, string label)
        {
            this.location = location;
            this.spacing = spacing;
            this.isHorizontal = isHorizontal;
            this.label = label;
            // Every new grid line gets a fresh id, separate from the location, spacing, direction
            // and label it was given.
            Guid = IdHelpers.GenerateId();
        }

        /// <summary>
        /// Constructirs a new <see cref="GridLineModel"/> object.
        /// </summary>
        public GridLineModel()
        {
            // Even the empty grid line gets an id, so Guid is set before any property is assigned.
            Guid = IdHelpers.GenerateId();
        }

        /// <summary>
        /// Constructirs a new <see cref="GridLineModel"/> object.
        /// </summary>
        /// <param name="other">Other <see cref="IGridLine"/>.</param>
        public GridLineModel(IGridLine other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }

            location = other.Location;
            spacing = other.Spacing;
            isHorizontal = other.IsHorizontal;
            // The fields are written directly, so building a copy raises no change notifications.
            label = other.Label;
            // The copy keeps the source's id where GetOrCreateId accepts it, so a copy can share
            // the original's identity and is not a distinct grid line by id.
            guid = IdHelpers.GetOrCreateId(other.Guid);
        }

        /// <summary>
        /// Gets or sets the location of the grid line.
        /// </summary>
        public double Location { get { return location; } set => SetProperty(ref location, value, "Location"); }

        /// <summary>
        /// Gets or sets the spacing of the grid line.
        /// </summary>
        public double Spacing { get { return spacing; } set => SetProperty(ref spacing, value, "Spacing"); }

        /// <summary>
        /// Gets or sets whether the grid line is horizontal or vertical.
        /// </summary>
        public bool IsHorizontal { get { return isHorizontal; } set => SetProperty(ref isHorizontal, value, "IsHorizontal"); }

        /// <summary>
        /// Gets or sets the label of the grid line.
        /// </summary>
        public string Label { get { return label; } set => SetPropertyValue(ref label, value, "Label"); }

        /// <summary>
        /// Gets or sets the gid of the grigline.
        /// </summary>
        public string Guid { get { return guid; } set => SetProperty(ref guid, value, "Guid"); }

        /// <summary>
        /// Creates a copy of this object.
        /// </summary>
        /// <returns>Created copy.</returns>
        public override object ModelCopy()
        {
            // The cast picks the IGridLine constructor, which keeps the id, rather than the one
            // that makes a new id.
            return new GridLineModel((IGridLine)this);
        }

        /// <summary>
        /// Produces storage models out of this object.
        /// </summary>
        /// <returns>Converted memento.</returns>
        public GridLine ToGridLine()
        {
            // The cast selects the IGridLine overload of the storage constructor.
            return new GridLine((IGridLine)this);
        }
    }
}
