/*
 * Keeps the selected slab shapes and returns them as a new list sorted by plate id, rebuilt on
 * each read; equal ids keep their selection order.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppFramework.Editor.Selection;
using MeldaZa.Products.Wall.Model.Entities;

namespace MeldaZa.Products.Wall.Editor.Select.Core;

internal sealed class SlabsSelectionManager : ObjectsSelectionManager<ShapeModel>
{
    public IList<ShapeModel> SelectedInNaturalOrder => SelectedObjects
        .OrderBy(slab => slab.Assignments.PlateId)
        .ToList();
}
