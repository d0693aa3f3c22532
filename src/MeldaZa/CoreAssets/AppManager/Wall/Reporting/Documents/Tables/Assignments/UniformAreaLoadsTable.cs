/*
 * Renders the uniform area-load table for plates, grouped per plate. Each group is a splitter cell
 * with the plate id, then one row per load with its load case and three force-per-area components.
 * Plates with no uniform area loads are skipped. The _formatSubRowHeader flag, reset for each
 * plate, decides whether a row leaves out or includes the leading id cell.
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

internal sealed class UniformAreaLoadsTable : WallTableBase
{
    private bool _formatSubRowHeader = true;

    public UniformAreaLoadsTable( WallReportingModel model ) : base( model )
    {
    }

	public override void WriteTable( DocumentBuilder2 documentBuilder )
	{
		// Five widths: plate id, load case and the three load components.
		var columnWidths = new ColumnWidths( new double[] { 4.7, 4.0, 6.0, 6.0, 6.0 } );
		using ( TableWriter builder = documentBuilder.CreateTableWriter( 2, columnWidths.GetRelativeTableWidth() ) )
		{
			FillHeaderRow( builder );

			FillHeaderSubRow( builder );

			TableLayout.FormatContent( builder, 70.0f );
		}
	}

    private void FillHeaderRow( TableWriter builder )
    {
        string forcePerAreaUnit = UnitsMetadata.ForcesForcePerAreaSymbol.Symbol;

        builder.AlignParagraph( ParagraphAlignment.Right );

        builder.FillCells(
            Strings.StringPlateId,
            Strings.StringLoadCase,
            Strings.StringWx,
            Strings.StringWy,
            Strings.StringWz );

        // The unit row leaves the id and load-case cells blank and puts the force-per-area symbol
        // over each component.
        builder.FillCells(
            string.Empty, string.Empty,
            forcePerAreaUnit, forcePerAreaUnit, forcePerAreaUnit );
    }

    private void FillHeaderSubRow( TableWriter builder )
    {
        foreach ( Plate plate in Model.Input.Plates.Where( p => p.Assignments.UniformAreaLoadAssignments.Count > 0 ) )
        {
            _formatSubRowHeader = true;

            string plateId = GetPlateId( plate.Assignments.PlateId );

            builder.FillSplitterCell( plateId );

            foreach ( UniformAreaLoadAssignment load in plate.Assignments.UniformAreaLoadAssignments )
            {
                FillSubRowHeaderCells( load, builder );
            }
        }
    }

    private void FillSubRowHeaderCells( UniformAreaLoadAssignment load, TableWriter builder )
    {
        IUnitValueFormatter forcePerAreaFormatter = UnitsMetadata.ForcesForcePerAreaFormatter;

        string lcn = TrimText( load.LoadCase );
        string wx = forcePerAreaFormatter.CreateDisplayValue( load.Wx );
        string wy = forcePerAreaFormatter.CreateDisplayValue( load.Wy );
        string wz = forcePerAreaFormatter.CreateDisplayValue( load.Wz );

        // The first row after a plate's splitter has four values, and the rows after it have five,
        // starting with an empty cell. The flag is cleared here so that only one row per plate
        // takes the short form.
        if ( _formatSubRowHeader )
        {
            builder.FillCells( lcn, wx, wy, wz );
            _formatSubRowHeader = false;
        }
        else
        {
            builder.FillCells( string.Empty, lcn, wx, wy, wz );
        }
    }

    /// <summary>
    /// This uses the same P prefix and the same PlateId field as the plates table, so the ids here
    /// match the plate rows.
    /// </summary>
    private static string GetPlateId( int id )
    {
        return $"P{id}";
    }
}
