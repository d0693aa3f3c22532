/*
 * Renders the stiffener table, one row per linear object sorted by assignment id, with identifier,
 * label, direction, end coordinates, length and support label. WriteTable writes the label and
 * unit header rows, then the data rows, then formats the content. Coordinates and length use the
 * structure-dimension formatter, which matches the unit symbol in the header.
 */
using Aspose.Words;
using ReportFramework;
using Formatting;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using System;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments;

internal sealed class AssignmentsStiffenersTable : WallTableBase
{
    public AssignmentsStiffenersTable( WallReportingModel model ) : base( model )
    {
    }

	public override void WriteTable( DocumentBuilder2 documentBuilder )
	{
		// Nine widths for the nine cells written on each row.
		var columnWidths = new ColumnWidths( new double[] { 5.40, 8.00, 6.00, 6.00, 6.00, 6.00, 6.00, 6.00, 6.00 } );
		using ( TableWriter builder = documentBuilder.CreateTableWriter( 2, columnWidths.GetRelativeTableWidth() ) )
		{
			FillHeaderRow( builder );

			FillHeaderSubRow( builder );

			TableLayout.FormatContent( builder, 100.0f );
		}
	}

	private static string GetStiffenerId( int id )
	{
		return $"S{id}";
	}

	private void FillHeaderRow( TableWriter builder )
	{
		string dimension = UnitsMetadata.DimensionStructureSymbol.Symbol;

		builder.AlignParagraph( ParagraphAlignment.Right );

		builder.FillCells(
			Strings.StringId,
			Strings.StringLabel,
			Strings.StringDirection,
			Strings.StringStartX,
			Strings.StringEndX,
			Strings.StringStartY,
			Strings.StringEndY,
			Strings.StringLength,
			Strings.StringRigidSupport );

		// In the unit row the dimension symbol sits under the four coordinate columns and the
		// length. The identifier, label, direction and support cells stay blank.
		builder.FillCells(
			string.Empty,
			string.Empty,
			string.Empty,
			dimension,
			dimension,
			dimension,
			dimension,
			dimension,
			string.Empty );
	}

	private void FillHeaderSubRow( TableWriter builder )
    {
        IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;

        var linearObjects = Model.Input.LinearObjects.OrderBy( o => o.Assignments.Id );

        // Chosen once, before the loop, from the writer's state. Medium truncation applies when
        // the builder reports a merged element and name truncation otherwise, and that same
        // function then handles every row's support label.
        var supportLabelSelector = CellKindExtensions.IsMergedElement( builder )
            ? new Func<string, string>( TruncateMediumText )
            : new Func<string, string>( TruncateNameText );

        foreach ( LinearObject linearObject in linearObjects )
        {
            // A blank or whitespace-only label shows the placeholder string rather than a
            // truncated empty value.
            string label = string.IsNullOrWhiteSpace( linearObject.Assignments.StiffenerLabel ) ? Strings.StringHyphenNullHyphen : TruncateNameText( linearObject.Assignments.StiffenerLabel );

            string stifId = GetStiffenerId( linearObject.Assignments.Id );

            string direction = GetStiffenerDirection( linearObject );

            string startPointX = dimensionFormatter.CreateDisplayValue( linearObject.StartPoint.X );

            string startPointY = dimensionFormatter.CreateDisplayValue( linearObject.StartPoint.Y );

            string endPointX = dimensionFormatter.CreateDisplayValue( linearObject.EndPoint.X );

            string endPointY = dimensionFormatter.CreateDisplayValue( linearObject.EndPoint.Y );

            string length = dimensionFormatter.CreateDisplayValue( GetStiffenerLength( linearObject ) );

            string rigidSupport = supportLabelSelector( linearObject.Assignments.SupportLabel );

            // Cells go in the order start X, end X, start Y, end Y to match the header, not the
            // X-then-Y order in which the locals are computed.
            builder.FillCells(
                stifId, label, direction,
                startPointX, endPointX,
                startPointY, endPointY,
                length, rigidSupport );
        }
    }

	private string GetStiffenerDirection( LinearObject linearObject )
	{
		// Horizontal is tested first, so an object that passes both checks is reported as
		// horizontal. One that passes neither gets an empty cell.
		if ( DefinitionsHelper.IsHorizontal( linearObject ) )
		{
			return Strings.StringHorizontal;
		}

		if ( DefinitionsHelper.IsVertical( linearObject ) )
		{
			return Strings.StringVertical;
		}

		return string.Empty;
	}

	private double GetStiffenerLength( LinearObject linearObject )
	{
		// Straight-line distance between the two end points; for example, (0,0) to (3,4) gives 5.
		return linearObject.StartPoint.DistanceTo( linearObject.EndPoint );
	}
}
