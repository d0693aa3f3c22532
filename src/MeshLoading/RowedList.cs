/*
 * A List<T> that also carries a row width, a list of table messages and a check flag that starts
 * true. Nothing here ties ItemsPerRow to the list's contents: adding or removing items never
 * checks it, and the empty constructor leaves it at 0.
 */
using System.Collections.Generic;
using MeldaZa.CoreAssets.AppManager.Wall.Solver.Results;

namespace MeshLoading
{
    internal sealed class RowedList<T> : List<T>
    {
        private int _itemsPerRow;
        /// <summary>
        /// Readonly, so TableMessages always returns the same list and messages are added to it in
        /// place.
        /// </summary>
        private readonly List<OutputMessage> _tableMessages = new List<OutputMessage>();
        private bool _checkResult = true;

        public RowedList(int itemsPerRow) => ItemsPerRow = itemsPerRow;

        public RowedList()
        { }

        public RowedList(IEnumerable<T> collection, int itemsPerRow) : base(collection) => ItemsPerRow = itemsPerRow;

        public int ItemsPerRow
        {
            get
            {
                return _itemsPerRow;
            }
            set
            {
                _itemsPerRow = value;
            }
        }

        public List<OutputMessage> TableMessages
        {
            get
            {
                return _tableMessages;
            }
        }

        public bool CheckResult
        {
            get
            {
                return _checkResult;
            }
            set
            {
                _checkResult = value;
            }
        }
    }
}
