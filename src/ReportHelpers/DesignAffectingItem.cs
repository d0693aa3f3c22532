/*
 * Describes a result table by result type, table kind, combination index and affected item.
 * SpecifiedTableBase is a WallTableBase that must expose such a description.
 */
namespace ReportHelpers
{
    internal sealed class TableSpecification
    {
        private TableResultType resultType;
        private TableKind tableType;
        /// <summary>
        /// Starts at -1 rather than 0, and Clone copies it as it is.
        /// </summary>
        private int combinationIndex = -1;
        private AffectedItemType affectedItem;

        public TableResultType ResultType
        {
            get
            {
                return resultType;
            }
            set
            {
                resultType = value;
            }
        }

        public TableKind TableType
        {
            get
            {
                return tableType;
            }
            set
            {
                tableType = value;
            }
        }

        public int CombinationIndex
        {
            get
            {
                return combinationIndex;
            }
            set
            {
                combinationIndex = value;
            }
        }

        public AffectedItemType AffectedItem
        {
            get
            {
                return affectedItem;
            }
            set
            {
                affectedItem = value;
            }
        }

        /// <summary>
        /// Builds a new instance with the same four property values. Assigning a property on the
        /// copy leaves the original unchanged.
        /// </summary>
        public TableSpecification Clone()
        {
            return new TableSpecification()
            {
                AffectedItem = AffectedItem,
                CombinationIndex = CombinationIndex,
                TableType = TableType,
                ResultType = ResultType
            };
        }
    }

    internal abstract class SpecifiedTableBase : MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.WallTableBase
    {

        /// <summary>
        /// Each concrete table must supply its own specification. The base class provides none.
        /// </summary>
        public abstract TableSpecification Specification { get; }

        protected SpecifiedTableBase(MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model)
           : base(model)
        {
        }
    }
}
