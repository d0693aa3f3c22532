using System.Collections.Generic;
using System.Linq;
using CadDocument;
using LegacyRecords;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using Point = MeldaZa.CoreAssets.Infrastructure.Data.Point;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    /// <summary>
    /// Converts the stiffeners and uniform line loads of a legacy grid into linear objects. Each
    /// grid element carries an X edge, along its grid row to the next column, and a Y edge, along
    /// its grid column to the next row; an edge with a stiffener section or a line load becomes a
    /// linear object. When similar elements are merged, neighbouring edges of one grid line with
    /// the same stiffener and the same loads become one linear object.
    /// </summary>
    internal sealed class LinearObjectsImporter
    {
        private readonly ImportOptions options;

        public LinearObjectsImporter(ImportOptions options)
        {
            this.options = options;
        }

        public void Import(WallDocument document, WallStorageModel storage)
        {
            var definitions = new StiffenerDefinitionsHelper(storage, document);
            var grid = document.Grid;
            int columns = grid.XGridLines.Count;
            int rows = grid.YGridLines.Count;
            bool merge = options.MergeSimilarElements || options.ForceMergeElements;
            int id = 1;

            // X edges row by row, then Y edges column by column, so neighbours follow each other.
            for (int row = 0; row < rows; row++)
            {
                Edge previous = null;
                for (int column = 0; column + 1 < columns; column++)
                {
                    var element = grid.Elements.ElementAtOrDefault(column + grid.Columns * row);
                    var start = new Point(grid.XGridLines[column].Coord, grid.YGridLines[row].Coord);
                    var end = new Point(grid.XGridLines[column + 1].Coord, grid.YGridLines[row].Coord);
                    previous = AddEdge(document, storage, definitions, element, true, start, end, merge ? previous : null, ref id);
                }
            }

            for (int column = 0; column < columns; column++)
            {
                Edge previous = null;
                for (int row = 0; row + 1 < rows; row++)
                {
                    var element = grid.Elements.ElementAtOrDefault(column + grid.Columns * row);
                    var start = new Point(grid.XGridLines[column].Coord, grid.YGridLines[row].Coord);
                    var end = new Point(grid.XGridLines[column].Coord, grid.YGridLines[row + 1].Coord);
                    previous = AddEdge(document, storage, definitions, element, false, start, end, merge ? previous : null, ref id);
                }
            }

            // Sections no edge uses are kept as definitions too.
            definitions.AddFinalDefinitions();
            storage.StiffenerDefinitions.AddRange(definitions.FinalDefinitions);
        }

        /// <summary>
        /// Returns the edge just added or extended, or null when this grid edge carries nothing.
        /// </summary>
        private static Edge AddEdge(WallDocument document, WallStorageModel storage, StiffenerDefinitionsHelper definitions,
            GridElement element, bool isX, Point start, Point end, Edge previous, ref int id)
        {
            if (element == null)
            {
                return null;
            }

            var definition = definitions.FindOrCreateDefinition(element, isX);
            var loads = isX ? element.UlloadX : element.UlloadY;
            if (definition == null && loads.All(index => index < 0))
            {
                return null;
            }

            if (previous != null && previous.Label == definition?.Label && previous.Loads.SequenceEqual(loads))
            {
                previous.LinearObject.EndPoint = end;
                return previous;
            }

            var linearObject = new LinearObject(start, end);
            linearObject.Assignments.Id = id++;
            linearObject.Assignments.StiffenerLabel = definition?.Label;
            for (int slot = 0; slot < loads.Length; slot++)
            {
                if (loads[slot] >= 0)
                {
                    var lineLoad = document.WallData.UniformLinearLoads[slot][loads[slot]];
                    linearObject.Assignments.UniformLineLoads.Add(new UniformLineLoadAssignment(storage.LoadCaseDefinitions[slot].Case, lineLoad));
                }
            }

            storage.LinearObjects.Add(linearObject);
            return new Edge(linearObject, definition?.Label, loads);
        }

        private sealed class Edge
        {
            public Edge(LinearObject linearObject, string label, short[] loads)
            {
                LinearObject = linearObject;
                Label = label;
                Loads = loads;
            }

            public LinearObject LinearObject { get; }

            public string Label { get; }

            public short[] Loads { get; }
        }
    }
}
