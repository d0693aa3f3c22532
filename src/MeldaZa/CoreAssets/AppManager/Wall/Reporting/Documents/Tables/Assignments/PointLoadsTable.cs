/*
 * Renders the point-load table grouped by node. Each node with at least one point load gets a
 * splitter cell carrying its id, followed by one row per load with load case, three forces, three
 * moments and an eccentricity. The _formatSubRowHeader field is shared between the group loop and
 * the row writer and sets the layout of each group's first row, so it must be reset before every
 * node. Nodes without point loads produce no output.
 */
using Aspose.Words;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Assignments;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments;

internal sealed class PointLoadsTable : WallTableBase
{
    /// <summary>
    /// True while the next row written is the first one in the current node's group.
    /// </summary>
    private bool _formatSubRowHeader = true;

    public PointLoadsTable( WallReportingModel model ) : base( model )
    {
    }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
		// Nine widths, matching the nine header cells and the full width of the rows after a
		// group's first.
		var columnWidths = new ColumnWidths( new double[] { 6.0, 4.0, 6.0, 6.0, 6.0, 6.0, 6.0, 6.0, 6.0 } );
		using ( TableWriter builder = documentBuilder.CreateTableWriter( 2, columnWidths.GetRelativeTableWidth() ) )
		{
			FillHeaderRow( builder );

			FillHeaderSubRow( builder );

			TableLayout.FormatContent( builder, 100.0f );
		}
	}

    private void FillHeaderRow( TableWriter builder )
    {
        string forceUnit = UnitsMetadata.ForcesForceSymbol.Symbol;
        string momentUnit = UnitsMetadata.ForcesMomentSymbol.Symbol;
        string dimensionUnit = UnitsMetadata.DimensionSectionSymbol.Symbol;

        builder.AlignParagraph( ParagraphAlignment.Right );

        builder.FillCells(
            Strings.StringNodesID,
            Strings.StringLoadCase,
            Strings.StringFx,
            Strings.StringFy,
            Strings.StringFz,
            Strings.StringMx,
            Strings.StringMy,
            Strings.StringMz,
            Strings.StringEcc );

        builder.FillCells(
            string.Empty, string.Empty,
            forceUnit, forceUnit, forceUnit,
            momentUnit, momentUnit, momentUnit,
            dimensionUnit );
    }

    private void FillHeaderSubRow( TableWriter builder )
    {
        foreach ( Node node in Model.Input.Nodes.Where( n => n.Assignments.PointLoads.Count > 0 ) )
        {
            // Reset for each node so that every group, not just the first, starts with the shorter
            // first-row layout.
            _formatSubRowHeader = true;

            string splitterNodeId = GetNodeId( node.Id );

            builder.FillSplitterCell( splitterNodeId );

            foreach ( PointLoadAssignment load in node.Assignments.PointLoads )
            {
                FillSubRowHeaderCells( load, builder );
            }
        }
    }

    private void FillSubRowHeaderCells( PointLoadAssignment load, TableWriter builder )
    {
        IUnitValueFormatter forceFormatter = UnitsMetadata.ForcesForceFormatter;
        IUnitValueFormatter momentFormatter = UnitsMetadata.ForcesMomentFormatter;
        IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;

        // The force, moment and eccentricity values each use the formatter that matches the symbol
        // printed above them in the unit row.
        string lcn = TrimText( load.LoadCase );
        string fx = forceFormatter.CreateDisplayValue( load.Px );
        string fy = forceFormatter.CreateDisplayValue( load.Py );
        string fz = forceFormatter.CreateDisplayValue( load.Pz );
        string mx = momentFormatter.CreateDisplayValue( load.Mx );
        string my = momentFormatter.CreateDisplayValue( load.My );
        string mz = momentFormatter.CreateDisplayValue( load.Mz );
        string ez = dimensionFormatter.CreateDisplayValue( load.Ez );

        // The first row after a node's splitter passes eight values and leaves out the leading
        // cell. Later rows pass nine, starting with an empty id cell. For example, a node with two
        // loads writes the splitter, then an eight-value row, then a nine-value row.
        if ( _formatSubRowHeader )
        {
            builder.FillCells( lcn, fx, fy, fz, mx, my, mz, ez );
            _formatSubRowHeader = false;
        }
        else
        {
            builder.FillCells( string.Empty, lcn, fx, fy, fz, mx, my, mz, ez );
        }
    }

    private static string GetNodeId( int id )
    {
        return $"N{id}";
    }
}
