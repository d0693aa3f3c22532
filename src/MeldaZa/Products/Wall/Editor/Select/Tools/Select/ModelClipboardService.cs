/*
 * Holds deep-cloned copies of the selected nodes, slabs and linear objects so that a paste command
 * can rebuild them later. DoCopy appends clones of the current selection while undo recording is
 * turned off, ClearItems empties all three lists, ContainsAnyItem reports whether any list holds
 * something, and GetBoundsCenter gives the planar center of everything held.
 */
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model;
using MeldaZa.Products.Wall.Model.Entities;
using System.Collections.Generic;
using System.Linq;
using WallEditing;

namespace MeldaZa.Products.Wall.Editor.Select.Tools.Select
{
    /// <summary>
    /// Service used by wall Select and copy, cut & paste commands
    /// </summary>
    internal sealed class ModelClipboardService : ClipboardService
    {
        #region Fields

        /// <summary>
        /// Used only to switch undo recording off while the selection is cloned.
        /// </summary>
        private readonly IUndoManager undoManager;

        /// <summary>
        /// The three lists are handed out directly by the properties below, so callers can read and
        /// change them in place.
        /// </summary>
        private readonly List<NodeModel> nodes = new List<NodeModel>();

        private readonly List<LinearObjectModel> stiffeners = new List<LinearObjectModel>();

        private readonly List<ShapeModel> slabs = new List<ShapeModel>();

        #endregion

        #region Constructor

        public ModelClipboardService(
            IUndoManager undoManager)
        {
            this.undoManager = undoManager;
        }

        #endregion

        #region Properties

        public List<NodeModel> Nodes => this.nodes;

        public List<LinearObjectModel> Stiffeners => this.stiffeners;

        public List<ShapeModel> Slabs => this.slabs;

        /// <summary>
        /// Check if it contains any items to paste.
        /// </summary>
        public bool ContainsAnyItem => this.Nodes.Any()
                                       || this.Stiffeners.Any()
                                       || this.Slabs.Any();

        #endregion

        #region Methods

        public void ClearItems()
        {
            // Callers wanting the clipboard to hold only the next copy call this before DoCopy,
            // because DoCopy appends.
            this.Nodes.Clear();
            this.Stiffeners.Clear();
            this.Slabs.Clear();
        }

        public void DoCopy(SelectionManager selection)
        {
            // The using scope keeps recording off only while the clones are made and ends it when
            // the block exits.
            using (this.undoManager.Disable())
            {
                // Clones are added to whatever the lists already hold; nothing is cleared here.
                this.Nodes.AddRange(selection.Nodes.SelectedObjects.Select(node => node.DeepClone()));
                this.Slabs.AddRange(selection.Slabs.SelectedObjects.Select(shape => shape.DeepClone()));
                this.Stiffeners.AddRange(selection.LinearObjects.SelectedObjects.Select(lineObject => lineObject.DeepClone()));
            }
        }

        public devDept.Geometry.Point3D GetBoundsCenter()
        {
            // One box spans nodes, stiffeners and slabs together.
            var boundingBox = BoundingBoxHelper.ComputeBounds(this.Nodes, this.Stiffeners, this.Slabs);
            var centerPoint = boundingBox.GetBoundsCenter();
            // Only X and Y of the center are carried into the returned point.
            return new devDept.Geometry.Point3D(centerPoint.X, centerPoint.Y);
        }

        #endregion
    }
}
