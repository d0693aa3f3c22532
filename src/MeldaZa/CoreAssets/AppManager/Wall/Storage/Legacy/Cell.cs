/*
 * Holds one grid position with its GridElement and a polygon point list that starts empty. It also
 * carries settable state that callers change later: the CellShape the cell is assigned to, and the
 * Visited and MarkedToVisit flags, which both start false.
 */
using MeldaZa.CoreAssets.Infrastructure.Data;
using System.Collections.Generic;
using CadDocument;
using LegacyRecords;

namespace MeldaZa.CoreAssets.AppManager.Wall.Storage.Legacy
{
    internal sealed class Cell
    {
        private readonly int x;
        private readonly int y;
        private readonly GridElement element;
        private readonly List<Point> polygonPoints;
        private CellShape belongsToShape;
        private bool visited;
        private bool markedToVisit;

        public int X => this.x;

        public int Y => this.y;

        public GridElement Element => this.element;

        /// <summary>
        /// A cell is empty when it has no element or its element's Thick is negative, so a Thick of
        /// zero still counts as occupied.
        /// </summary>
        public bool IsEmpty => this.Element == null || this.Element.Thick < 0;

        public List<Point> PolygonPoints => this.polygonPoints;

        public CellShape BelongsToShape
        {
            get => this.belongsToShape;
            set => this.belongsToShape = value;
        }

        public bool Visited
        {
            get => this.visited;
            set => this.visited = value;
        }

        public bool MarkedToVisit
        {
            get => this.markedToVisit;
            set => this.markedToVisit = value;
        }

        public Cell(int x, int y, GridElement element)
        {
            this.x = x;
            this.y = y;
            this.element = element;
            // Each cell gets its own list, and the field is readonly, so PolygonPoints is never
            // null.
            polygonPoints = new List<Point>();
        }
    }
}
