/*
 * Declares the clipboard contract: node, stiffener and slab lists with a content flag, plus calls
 * that clear the items, copy from a SelectionManager and return a bounds center point.
 */
using System.Collections.Generic;
using MeldaZa.Products.Wall.Editor.Select.Core;
using MeldaZa.Products.Wall.Model.Entities;

namespace WallEditing
{
    /// <summary>
    /// The contract the program registers ModelClipboardService under.
    /// </summary>
    internal interface ClipboardService
    {
        List<NodeModel> Nodes { get; }

        List<LinearObjectModel> Stiffeners { get; }

        List<ShapeModel> Slabs { get; }

        bool ContainsAnyItem { get; }

        void ClearItems();

        void DoCopy(SelectionManager selection);

        devDept.Geometry.Point3D GetBoundsCenter();
    }
}
