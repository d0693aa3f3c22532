/*
 * Immutable event data for a model swap: it carries the model being replaced, its replacement, and
 * whether the swap comes from undo or redo, all fixed by the constructor.
 */
namespace EditorSupport
{
    using System;
    using MeldaZa.Products.Wall.Model;

    /// <summary>
    /// Describes a replacement of the model.
    /// </summary>
    internal sealed class ModelChangedEventArgs : EventArgs
    {
        private readonly WallModel newModel;
        private readonly WallModel oldModel;
        private readonly bool isUndoRedo;

        public ModelChangedEventArgs(WallModel oldModel, WallModel newModel, bool isUndoRedo)
        {
            this.oldModel = oldModel;
            this.newModel = newModel;
            this.isUndoRedo = isUndoRedo;
        }

        public WallModel NewModel => this.newModel;

        public WallModel OldModel => this.oldModel;

        public bool IsUndoRedo => this.isUndoRedo;
    }
}
