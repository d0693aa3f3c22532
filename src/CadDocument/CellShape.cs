/*
 * Groups cells into one shape, keeping a list built from the given sequence at construction and
 * exposing that same list through Cells.
 */
using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy;

namespace CadDocument
{
    internal sealed class CellShape
    {
      private readonly List<Cell> cells;

      public List<Cell> Cells => this.cells;

      public CellShape(IEnumerable<Cell> cells) => this.cells = cells.ToList<Cell>();
    }
}
