/*
 * Builds and updates the column layout of a Telerik grid that a derived view supplies through
 * DefinitionGrid. The layout is a row-number column, a label column, then one coefficient column
 * per load case, each sitting under a case header group that has a case-type child group.
 * CreateDefaultColumns builds the groups before the columns, so each column's ColumnGroupName
 * already matches a group, and uses 26 placeholder cases lettered A to Z. UpdateColumns then
 * reuses those columns: it shows one per supplied definition, hides the rest, rewrites headers and
 * resizes the grid. The two private lists keep the per-case columns and groups in case order, and
 * every index lookup depends on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using MeldaZa.CoreAssets.GUI.DesktopControls.Grid;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Logger;
using MeldaZa.CoreAssets.Units.Formatters;
using MeldaZa.CoreAssets.Wall.Core.Core.App;
using MeldaZa.Products.Wall.Model.Entities.Definitions;
using Telerik.Windows.Controls;
using VisualTree;
using WallInfrastructure;

namespace MeldaZa.Products.Wall.Views.Core
{
    public class BaseLoadCombinationPanelView : BaseView, IDockLayoutHost, IPanelView, MeldaZa.Products.Wall.Views.Definitions.IDefinitionView
    {
        /// <summary>
        /// Per-case columns in definition order, so entry i is the column for
        /// loadCaseDefinitions[i]; it holds no row-number or label column.
        /// </summary>
        private readonly List<GridViewColumn> loadCaseColumns = new List<GridViewColumn>();

        /// <summary>
        /// Per-case header groups in definition order; UpdateHeaders pairs entry i with definition
        /// i.
        /// </summary>
        private readonly List<GridViewColumnGroup> loadCaseColumnGroups = new List<GridViewColumnGroup>();

        /// <summary>
        /// A new three-digit formatter is created on each read, so every case column gets its own
        /// instance.
        /// </summary>
        public IUnitValueFormatter ThreeDecimalDigitsUnitValueFormatter => new FloatingPointUnitValueFormatter(3);

        /// <summary>
        /// Every method here that touches the grid reads this property, so a derived view must
        /// override it before any column is built.
        /// </summary>
        public virtual BaseGridControl DefinitionGrid => throw new NotSupportedException();

        protected void CreateDefaultColumns()
        {
            // Makes 26 placeholder definitions whose cases are the letters A to Z, for example
            // item 2 gives "C".
            var defaultLoadCaseDefinitions = Enumerable.Range(0, 26).Select(item => new LoadCaseDefinitionModel(((char)('A' + item)).ToString())).ToList();
            GenerateColumnGroups(defaultLoadCaseDefinitions);
            GenerateColumns(defaultLoadCaseDefinitions);
        }

        /// <summary>
        /// Definitions beyond the number of columns built earlier have no column, because each
        /// index is looked up in loadCaseColumns.
        /// </summary>
        public virtual void UpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            if (!CheckIfShouldUpdateColumns(loadCaseDefinitions))
                return;

            // Columns are shown first, before headers are rewritten and the remaining columns are
            // hidden.
            for (int i = 0; i < loadCaseDefinitions.Count; i++)
            {
                var column = loadCaseColumns[i];
                column.IsVisible = true;
            }

            UpdateHeaders(loadCaseDefinitions);

            // Hides every column past the supplied count, so with 4 definitions and 26 built
            // columns, indices 4 to 25 are hidden.
            for (int i = loadCaseDefinitions.Count; i < loadCaseColumns.Count; i++)
            {
                var column = loadCaseColumns[i];
                column.IsVisible = false;
            }

            // The width uses only the visible count, so hidden columns take no reference width.
            UpdateGridColumnsWidth(loadCaseDefinitions.Count);

            // Scrolls back to the first row and the row-number column after the layout change.
            Ignore.Exceptions<Exception>(() => DefinitionGrid.ScrollIndexIntoView(0, DefinitionGrid.Columns[0]), null);
        }

        public virtual void GenerateColumnGroups(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            // The two fixed top-level groups are added first, so the per-case groups start at
            // ColumnGroups index 2, which CheckIfShouldUpdateColumns relies on.
            var indexColumnGroup = new GridViewColumnGroup { Name = "Index", Header = Strings.StringLoadCase, HeaderStyle = Application.Current.TryFindResource("ColumnGroupHeaderStyle") as Style };

            DefinitionGrid.ColumnGroups.Add(indexColumnGroup);

            // The child groups named Index1 and Label1 are the groups that the row-number and
            // label columns attach to through ColumnGroupName.
            indexColumnGroup.ChildGroups.Add(new GridViewColumnGroup { Name = "Index1", Header = string.Empty, HeaderStyle = Application.Current.TryFindResource("ColumnGroupHeaderStyle") as Style });

            var labelAndTypeColumnGroup = new GridViewColumnGroup { Name = "Label", Header = string.Empty, HeaderStyle = Application.Current.TryFindResource("ColumnGroupHeaderStyle") as Style };

            DefinitionGrid.ColumnGroups.Add(labelAndTypeColumnGroup);

            labelAndTypeColumnGroup.ChildGroups.Add(new GridViewColumnGroup { Name = "Label1", Header = Strings.StringType, HeaderStyle = Application.Current.TryFindResource("ColumnGroupHeaderStyle") as Style });

            GenerateAndAddLoadCasesColumnGroups(loadCaseDefinitions);
        }

        public void GenerateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            var orderedColumns = new List<GridViewColumn>();
            orderedColumns.Add(GenerateRowNumberColumn());
            orderedColumns.Add(GenerateLabelColumn());
            // The case columns go into the field list and also follow the two fixed columns in the
            // grid, giving grid index i + 2 for case i. The field list is appended to, while the
            // grid's own collection is cleared first.
            loadCaseColumns.AddRange(GenerateLoadCasesColumns(loadCaseDefinitions));
            orderedColumns.AddRange(loadCaseColumns);

            DefinitionGrid.Columns.Clear();
            DefinitionGrid.Columns.AddRange(orderedColumns);
        }

        public void UpdateGridColumnsWidth(int loadCasesCount)
        {
            // Reference width is 104 for the row-number column, 90 for the label, 90 per case and
            // 30 extra; for 3 cases that gives 104 + 90 + 270 + 30 = 494.
            var baseColumnsWidth = loadCasesCount * 90;
            DefinitionGrid.ReferenceWidth = 104 + 90 + baseColumnsWidth + 30;
            DefinitionGrid.RefreshColumnWidths();
        }

        /// <summary>
        /// Returns true when a rebuild of visibility and width is needed. The visible count must
        /// equal the cases plus the row-number and label columns; otherwise the layout has changed.
        /// </summary>
        public virtual bool CheckIfShouldUpdateColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            //// If the number of columns is the same and all columns and column groups have the same values then no need to update
            if (DefinitionGrid.Columns.OfType<GridViewColumn>().Count(item => item.IsVisible) == loadCaseDefinitions.Count + 2)
            {
                for (var i = 0; i < loadCaseDefinitions.Count; i++)
                {
                    // Compares the group Name, which is set when the group is created, with the
                    // case; UpdateHeaders changes only Header, so the Name stays as created.
                    if (!string.Equals(DefinitionGrid.ColumnGroups[i + 2].Name, loadCaseDefinitions[i].Case))
                        return true;

                    if (!string.Equals(DefinitionGrid.ColumnGroups[i + 2].ChildGroups[0].Name, string.Format("CaseTypeColumnGroup_{0}", i)))
                        return true;

                    // Only the column header label is compared here; case-type text is not
                    // compared.
                    if (!Equals(DefinitionGrid.Columns[i + 2].Header, loadCaseDefinitions[i].Label))
                        return true;
                }

                // The layout already matches, but headers are still rewritten so that changed
                // case-type display text shows without a full update.
                UpdateHeaders(loadCaseDefinitions);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs loadCaseColumns and loadCaseColumnGroups to hold at least as many entries as there
        /// are definitions, since both are indexed by i.
        /// </summary>
        private void UpdateHeaders(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            for (var i = 0; i < loadCaseDefinitions.Count; i++)
            {
                var loadCaseDefinition = loadCaseDefinitions[i];
                var column = loadCaseColumns[i];
                column.Header = loadCaseDefinition.Label;

                var columnGroup = loadCaseColumnGroups[i];
                columnGroup.Header = loadCaseDefinition.Case;
                columnGroup.ChildGroups[0].Header = loadCaseDefinition.LoadCaseTypeDisplayValue;
            }
        }

        private void GenerateAndAddLoadCasesColumnGroups(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            for (var i = 0; i < loadCaseDefinitions.Count; i++)
            {
                var loadCaseDefinition = loadCaseDefinitions[i];

                // A null case becomes an empty name and header, so no group is given a null name.
                var loadCaseColumnGroup = new GridViewColumnGroup { Name = loadCaseDefinition.Case ?? "", Header = loadCaseDefinition.Case ?? "", HeaderStyle = Application.Current.TryFindResource("CenterAlignedColumnGroupHeaderStyle") as Style };

                loadCaseColumnGroups.Add(loadCaseColumnGroup);

                DefinitionGrid.ColumnGroups.Add(loadCaseColumnGroup);

                // The child name embeds the position i, which is the same name each case column
                // sets as its ColumnGroupName, tying column i to this group.
                loadCaseColumnGroup.ChildGroups.Add(new GridViewColumnGroup { Name = string.Format("CaseTypeColumnGroup_{0}", i), Header = loadCaseDefinition.LoadCaseTypeDisplayValue ?? "", HeaderStyle = Application.Current.TryFindResource("RegularCenterAlignedColumnGroupHeaderStyle") as Style });
            }
        }

        /// <summary>
        /// MinWidth unboxes the resource straight to double, so the DefinitionGridMinColumnWidth
        /// resource must exist and hold a double, or the cast throws.
        /// </summary>
        private RowNumberColumn GenerateRowNumberColumn() => new RowNumberColumn
        {
            Header = Strings.StringLoadComb.UpdateWhitespace(),
            ColumnGroupName = "Index1",
            IsSortable = false,
            Width = 104,
            MinWidth = (double)Application.Current.TryFindResource("DefinitionGridMinColumnWidth"),
            CellStyle = Application.Current.TryFindResource("RowNumberColumnCellStyle") as Style,
        };

        private GridViewDataColumn GenerateLabelColumn() => new GridViewDataColumn
        {
            DataMemberBinding = new Binding("Label"),
            Header = Strings.StringLabel,
            ColumnGroupName = "Label1",
            Width = 90,
            CellStyle = Application.Current.TryFindResource("CustomGridViewCellStyle") as Style,
            MinWidth = (double)Application.Current.TryFindResource("DefinitionGridMinColumnWidth"),
            IsFilterable = false,
            HeaderCellStyle = Application.Current.TryFindResource("BoldFontHeaderCellStyle") as Style,
        };

        /// <summary>
        /// Builds one 90-wide coefficient column per definition. Each column is placed in the
        /// case-type group for its position and shows zero as an empty cell.
        /// </summary>
        private List<GridViewColumn> GenerateLoadCasesColumns(IList<LoadCaseDefinitionModel> loadCaseDefinitions)
        {
            var columns = new List<GridViewColumn>();
            for (int i = 0; i < loadCaseDefinitions.Count; i++)
            {
                var loadCaseDefinition = loadCaseDefinitions[i];
                // The binding path uses IndexOf, which gives the first position whose element
                // compares equal, so it equals i unless an earlier definition is equal; for index
                // 2 the path is LoadCaseCoefficients[2].Coefficient.
                var column = new UnitValueGridControlColumn()
                {
                    Header = loadCaseDefinition.Label,
                    Width = 90,
                    MinWidth = (double)Application.Current.TryFindResource("DefinitionGridMinColumnWidth"),
                    ShowZeroAsEmptyString = true,
                    ColumnGroupName = string.Format("CaseTypeColumnGroup_{0}", i),
                    IsFilterable = false,
                    CellStyle = Application.Current.TryFindResource("CustomGridViewCellStyle") as Style,
                    DataMemberBinding = new Binding(string.Format("LoadCaseCoefficients[{0}].Coefficient", loadCaseDefinitions.IndexOf(loadCaseDefinition))),
                    HeaderCellStyle = Application.Current.TryFindResource("CustomHeaderCellStyle") as Style,
                    HeaderTextAlignment = TextAlignment.Center,
                    UnitValueFormatter = ThreeDecimalDigitsUnitValueFormatter,
                    ShowZeroAsEmptyCell = true,

                    //// To allow a cell to clear its validation errors
                    ToolTip = null
                };
                columns.Add(column);
            }

            return columns;
        }
    }
}
