/*
 * Ties a table specification to three integer ranges, one each for nodes, elements and stiffeners,
 * and picks the one that matches the kind of item the table affects. The ranges are fixed objects
 * created with the set and filled by the constructor. Callers may change their bounds through
 * SetRange but cannot swap them, so a reference taken from ActiveRange stays the live range.
 */
using System;
using ReportHelpers;

namespace MeshLoading
{
    internal sealed class RangeSet
    {
        private readonly TableSpecification _table;
        private readonly IntRange _nodesRange = new IntRange();
        private readonly IntRange _elementsRange = new IntRange();
        private readonly IntRange _stiffenersRange = new IntRange();

        public RangeSet(TableSpecification table,
          int nodesFrom,
          int nodesTo,
          int elementsFrom,
          int elementsTo,
          int stiffenersFrom,
          int stiffenersTo)
        {
            // The table is required because ActiveRange reads it on every call.
            _table = table ?? throw new ArgumentNullException(nameof(table));
            NodesRange.SetRange(nodesFrom, nodesTo);
            ElementsRange.SetRange(elementsFrom, elementsTo);
            StiffenersRange.SetRange(stiffenersFrom, stiffenersTo);
        }

        public IntRange NodesRange
        {
            get
            {
                return _nodesRange;
            }
        }

        public IntRange ElementsRange
        {
            get
            {
                return _elementsRange;
            }
        }

        public IntRange StiffenersRange
        {
            get
            {
                return _stiffenersRange;
            }
        }

        public TableSpecification Table
        {
            get
            {
                return _table;
            }
        }

        /// <summary>
        /// Chosen on every read from Table.AffectedItem, so a table that affects elements returns
        /// ElementsRange. Nothing returns null, which callers must check, and any other enum value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public IntRange ActiveRange
        {
            get
            {
                switch (Table.AffectedItem)
                {
                    case AffectedItemType.Nothing:
                        return null;
                    case AffectedItemType.Node:
                        return NodesRange;
                    case AffectedItemType.Element:
                        return ElementsRange;
                    case AffectedItemType.Stiffener:
                        return StiffenersRange;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
