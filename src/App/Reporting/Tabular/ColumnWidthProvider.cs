/*
 * Maps a report table object to the column widths used when it is laid out. GetColumnWidths
 * compares the object's exact runtime type against a fixed list of table types and builds a new
 * width array with one entry per column. Every entry goes through ScaleWidth, which shrinks or
 * enlarges it by a factor picked once at construction. A null row, or any type not in the list,
 * gives null, and the caller passes that null on. The model is only stored and exposed; no width
 * is derived from it.
 */
#region Using Directives

using System;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Objects;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.AnalyticalModel.ElementProperties;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Properties;

#endregion Using Directives
namespace App.Reporting.Tabular
{
    internal sealed class ColumnWidthProvider : Formatting.IColumnMapper
	{
        #region Constants

        private const int DefaultColumnWidth = 180;

        private const int LabelColumnWidth = 150;

        #endregion Constants

        /// <summary>
        /// Chooses the scaling in ScaleWidth: true divides every width by 1.2, false multiplies it
        /// by 1.1. It is fixed for the life of the instance.
        /// </summary>
        private readonly bool reduceWidths;
        private readonly MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model;

        #region Constructors

        public ColumnWidthProvider(
		MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model,
		bool reduceWidths)
        {
            this.reduceWidths = reduceWidths;
            // A null model is rejected here, so Model never returns null.
            this.model = model ?? throw new System.ArgumentNullException("model");
        }

        #endregion Constructors

        #region Methods
        public MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel Model
        {
            get
            {
                return this.model;
            }
        }

		/// <summary>
		/// The match uses exact type equality, not "is", so a subclass of a listed table falls
		/// through to the final null. The array length sets how many columns get a width, so it has
		/// to agree with the table's column count. A new array is built on every call, so callers
		/// may change it freely.
		/// </summary>
		public int[] GetColumnWidths(
		ReportFramework.GridRowData row)
		{
			if (row == null)
			{
				return null;
			}
			System.Type type = row.GetType();
			// Example with reduceWidths false: 180 * 1.1 becomes 198 and each 150 becomes 165,
			// giving {198, 165, 165, 165, 165, 165, 165}.
			if (type == typeof(WallTables.StiffenerTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(150),
					this.ScaleWidth(150),
					this.ScaleWidth(150),
					this.ScaleWidth(150),
					this.ScaleWidth(150),
					this.ScaleWidth(150)
				};
			}
			if (type == typeof(StiffenerGeometryTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(130)
				};
			}
			if (type == typeof(LoadCaseTables.LoadCaseTable))
			{
				return new int[]
				{
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(180),
					this.ScaleWidth(130)
				};
			}
			if (type == typeof(NodeSupportTables.NodeSupportTable))
			{
				return new int[]
				{
					this.ScaleWidth(109),
					this.ScaleWidth(130),
					this.ScaleWidth(130),
					this.ScaleWidth(180),
					this.ScaleWidth(180)
				};
			}
			if (type == typeof(AssignmentsPlatesTable))
			{
				return new int[]
				{
					this.ScaleWidth(102),
					this.ScaleWidth(180),
					this.ScaleWidth(129),
					this.ScaleWidth(129),
					this.ScaleWidth(129),
					this.ScaleWidth(129),
					this.ScaleWidth(129)
				};
			}
			if (type == typeof(AssignmentsStiffenersTable))
			{
				return new int[]
				{
					this.ScaleWidth(100),
					this.ScaleWidth(180),
					this.ScaleWidth(111),
					this.ScaleWidth(111),
					this.ScaleWidth(111),
					this.ScaleWidth(111),
					this.ScaleWidth(111),
					this.ScaleWidth(111),
					this.ScaleWidth(180)
				};
			}
			if (type == typeof(SpringSupportTables.SpringTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128)
				};
			}
			// Uses the same eight widths as SpringTable.
			if (type == typeof(SpringSupportTables.SupportTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128),
					this.ScaleWidth(128)
				};
			}
			if (type == typeof(WallReportTables.ConcreteDefinitionsTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(90),
					this.ScaleWidth(90),
					this.ScaleWidth(90),
					this.ScaleWidth(90),
					this.ScaleWidth(90),
					this.ScaleWidth(119)
				};
			}
			if (type == typeof(WallReportTables.ReinforcementTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(145),
					this.ScaleWidth(145),
					this.ScaleWidth(145)
				};
			}
			if (type == typeof(WallReportTables.PlateCrackingCoefficientsTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(119),
					this.ScaleWidth(119),
					this.ScaleWidth(119),
					this.ScaleWidth(119),
					this.ScaleWidth(119)
				};
			}
			// Twelve columns. The third one is narrower (57) than the other detail columns (85).
			if (type == typeof(PlateDesignCriteriaTable))
			{
				return new int[]
				{
					this.ScaleWidth(150),
					this.ScaleWidth(85),
					this.ScaleWidth(57),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
					this.ScaleWidth(85),
				};
			}
			if (type == typeof(WallReportTables.StiffenerCrackingCoefficientsTable))
			{
				return new int[]
				{
					this.ScaleWidth(180),
					this.ScaleWidth(86),
					this.ScaleWidth(86),
					this.ScaleWidth(86),
					this.ScaleWidth(86),
					this.ScaleWidth(86)
				};
			}
			if (type == typeof(WallReportTables.StiffenerDesignCriteriaTable))
			{
				return new int[]
				{
					this.ScaleWidth(150),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114),
					this.ScaleWidth(114)
				};
			}
			// Shares its seven-column layout with PropertiesStiffenerElementsTable below.
			if (type == typeof(PropertiesPlateElementsTable))
			{
				return new int[]
				{
					this.ScaleWidth(131),
					this.ScaleWidth(180),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(105)
				};
			}
			if (type == typeof(PropertiesStiffenerElementsTable))
			{
				return new int[]
				{
					this.ScaleWidth(131),
					this.ScaleWidth(180),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(157),
					this.ScaleWidth(105)
				};
			}

			// Any other table type has no fixed widths, so the caller is given null.
			return null;
		}

		/// <summary>
		/// The cast truncates toward zero rather than rounding. For example, 109 becomes 119 when
		/// enlarged (119.9) and 90 when reduced (90.83).
		/// </summary>
		private int ScaleWidth(int width)
		{
			if (reduceWidths)
			{
				return (int)(width / 1.2);
			}
			return (int)(width * 1.1);
		}
		#endregion Methods
	}
}
