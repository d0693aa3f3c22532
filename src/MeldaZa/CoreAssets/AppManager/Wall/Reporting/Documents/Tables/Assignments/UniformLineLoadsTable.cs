/*
 * Renders the uniform line-load table for linear objects, grouped per object. Each group is a
 * splitter cell carrying the stiffener id, then one row per load with load case, three
 * force-per-length components and an eccentricity. Objects are taken in input order, and only
 * those with at least one line load appear. The shared _formatSubRowHeader flag, reset for each
 * object, makes a group's first row one cell shorter than the rows after it.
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

internal sealed class UniformLineLoadsTable : WallTableBase
{
    private bool _formatSubRowHeader = true;

    public UniformLineLoadsTable( WallReportingModel model ) : base( model )
    {
    }

	public override void WriteTable( DocumentBuilder2 documentBuilder )
	{
		// Six widths matching the six header cells.
		var columnWidths = new ColumnWidths( new double[] { 5.0, 4.0, 6.0, 6.0, 6.0, 6.0 } );
		using ( TableWriter builder = documentBuilder.CreateTableWriter( 2, columnWidths.GetRelativeTableWidth() ) )
		{
			FillHeaderRow( builder );

			FillHeaderSubRow( builder );

			TableLayout.FormatContent( builder, 75.0f );
		}
	}

    private void FillHeaderRow( TableWriter builder )
    {
        // Eccentricity uses the section-dimension unit, not the structure-dimension unit that the
        // stiffener table uses for coordinates.
        string forcePerLengthUnit = UnitsMetadata.ForcesForcePerLengthSymbol.Symbol;
        string dimensionUnit = UnitsMetadata.DimensionSectionSymbol.Symbol;

        builder.AlignParagraph( ParagraphAlignment.Right );

        builder.FillCells(
            Strings.StringStiffenerId,
            Strings.StringLoadCase,
            Strings.StringWx,
            Strings.StringWy,
            Strings.StringWz,
            Strings.StringEcc );

        builder.FillCells(
            string.Empty, string.Empty,
            forcePerLengthUnit, forcePerLengthUnit, forcePerLengthUnit,
            dimensionUnit );
    }

    private void FillHeaderSubRow( TableWriter builder )
    {
        // Unlike the stiffener table, these objects are not sorted by id, so group order follows
        // the input collection.
        foreach ( LinearObject link in Model.Input.LinearObjects.Where( lo => lo.Assignments.UniformLineLoads.Count > 0 ) )
        {
            _formatSubRowHeader = true;

            string stiffenerId = GetStiffenerId( link.Assignments.Id );

            builder.FillSplitterCell( stiffenerId );

            foreach ( UniformLineLoadAssignment load in link.Assignments.UniformLineLoads )
            {
                FillSubRowHeaderCells( load, builder );
            }
        }
    }

    private void FillSubRowHeaderCells( UniformLineLoadAssignment load, TableWriter builder )
    {
        IUnitValueFormatter forcePerLengthFormatter = UnitsMetadata.ForcesForcePerLengthFormatter;
        IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionSectionFormatter;

        string lcn = TrimText( load.LoadCase );
        string wx = forcePerLengthFormatter.CreateDisplayValue( load.Wx );
        string wy = forcePerLengthFormatter.CreateDisplayValue( load.Wy );
        string wz = forcePerLengthFormatter.CreateDisplayValue( load.Wz );
        string ez = dimensionFormatter.CreateDisplayValue( load.Eccentricity );

        // The first row of a group has five values; later rows have six, with a leading empty id
        // cell.
        if ( _formatSubRowHeader )
        {
            builder.FillCells( lcn, wx, wy, wz, ez );
            _formatSubRowHeader = false;
        }
        else
        {
            builder.FillCells( string.Empty, lcn, wx, wy, wz, ez );
        }
    }

    /// <summary>
    /// The S prefix is built from the same assignment id as in the stiffener table, so ids line up
    /// across the two tables.
    /// </summary>
    private static string GetStiffenerId( int id )
    {
        return $"S{id}";
    }
}
