/*
 * Renders a report table of the plates in the input model, one row per plate in input order,
 * giving its identifier, label, shape, reference point and overall size. WriteTable opens a table
 * writer sized from seven relative column widths. It writes the label and unit header rows, then
 * the plate rows, and only then applies content formatting and title merging, so those calls see
 * every row. All geometry values pass through the structure-dimension formatter, which pairs with
 * the structure-dimension symbol printed in the header.
 */
using Aspose.Words;
using ReportFramework;
using Pagination;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities;
using MeldaZa.CoreAssets.Geometry.Data;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Units.Formatters;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Assignments;

internal sealed class AssignmentsPlatesTable : WallTableBase
{
    public AssignmentsPlatesTable( WallReportingModel model ) : base( model )
    {
    }

	public override void WriteTable( DocumentBuilder2 documentBuilder )
	{
		// Seven widths, one for each cell passed to every FillCells call below. A new column needs
		// a width here and a value in every row.
		var columnWidths = new ColumnWidths( new double[] { 4.75, 8.00, 6.00, 6.00, 6.00, 6.00, 6.00 } );
		// The writer is disposed when this block ends, so all filling and formatting has to happen
		// inside it.
		using ( TableWriter builder = documentBuilder.CreateTableWriter( 2, columnWidths.GetRelativeTableWidth() ) )
		{
			FillHeaderRow( builder );

			FillHeaderSubRow( builder );

			TableLayout.FormatContent( builder, 90.0f );

			TableLayout.MergeAndFormatTitle( builder );
		}
	}

	private static string GetPlateId( int id )
	{
		return $"P{id}";
	}

	/// <summary>
	/// Writes a label row and then a unit row. Only the four geometry columns carry the dimension
	/// symbol; the identifier, label and shape cells stay blank.
	/// </summary>
	private void FillHeaderRow( TableWriter builder )
	{
		string dimension = UnitsMetadata.DimensionStructureSymbol.Symbol;

		builder.AlignParagraph( ParagraphAlignment.Right );

		builder.FillCells(
			Strings.StringId,
			Strings.StringLabel,
			Strings.StringShape,
			Strings.StringTopLeftCenterX,
			Strings.StringTopLeftCenterY,
			Strings.StringWidthB_CAMEL,
			Strings.StringHeightHDiaD );

		builder.FillCells(
			string.Empty,
			string.Empty,
			string.Empty,
			dimension,
			dimension,
			dimension,
			dimension );
	}

	private void FillHeaderSubRow( TableWriter builder )
	{
		IUnitValueFormatter dimensionFormatter = UnitsMetadata.DimensionStructureFormatter;

		foreach ( Plate plate in Model.Input.Plates )
		{
			string id = GetPlateId( plate.Assignments.PlateId );

			string label = TruncateNameText( plate.Assignments.PlateLabel );

			string shape = GetPlateShape( plate.PolygonType );

			// For circles this is the centre and for polygons a centroid rather than a corner; see
			// GetPlateTopLeftCenter.
			Point topLeftCenter = GetPlateTopLeftCenter( plate );

			string topLeftCenterX = dimensionFormatter.CreateDisplayValue( topLeftCenter.X );

			string topLeftCenterY = dimensionFormatter.CreateDisplayValue( topLeftCenter.Y );

			double width = GetPlateWidth( plate );

			string widthForCell = dimensionFormatter.CreateDisplayValue( width );

			double height = GetPlateHeight( plate );

			string heightForCell = dimensionFormatter.CreateDisplayValue( height );

			builder.FillCells(
				id, label, shape,
				topLeftCenterX, topLeftCenterY,
				widthForCell, heightForCell );
		}
	}

	/// <summary>
	/// Any polygon type outside the three handled cases yields an empty shape cell.
	/// </summary>
	private string GetPlateShape( PolygonType type )
	{
		switch ( type )
		{
			case PolygonType.Polygon:
				return Strings.StringPolygonal;
			case PolygonType.Circle:
				return Strings.StringCircular;
			case PolygonType.Rectangle:
				return Strings.StringRectangular;
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Rectangles use the top-left corner of the bounding box over all points of all their
	/// polygons. Circles use the stored centre, and polygons use the centroid of their first
	/// polygon only. A circle without a centre, or a rectangle or polygon with no polygons, reaches
	/// the final return and gets the default point.
	/// </summary>
	private Point GetPlateTopLeftCenter( Plate plate )
	{
		if ( plate.PolygonType == PolygonType.Rectangle && plate.Polygons.Count > 0 )
		{
			var boundingBox = new BoundingBoxData( plate.Polygons.SelectMany( p => p.Points ).ToList() );

			return boundingBox.TopLeft;
		}

		if ( plate.PolygonType == PolygonType.Circle )
		{
			if ( plate.CircleCenter.HasValue )
			{
				return plate.CircleCenter.Value;
			}
		}

		if ( plate.PolygonType == PolygonType.Polygon && plate.Polygons.Count > 0 )
		{
			var centroid = plate.Polygons.ElementAt( 0 ).ToGeometry().Centroid;

			return new Point( centroid.X, centroid.Y );
		}

		return default( Point );
	}

	/// <summary>
	/// A rectangle without a stored width falls through every branch and yields 0. Circles report 0
	/// width, and polygons take the bounding-box width over all points of all their polygons.
	/// </summary>
	private double GetPlateWidth( Plate plate )
	{
		if ( plate.PolygonType == PolygonType.Rectangle )
		{
			if ( plate.RectWidth.HasValue )
			{
				return plate.RectWidth.Value;
			}
		}

		if ( plate.PolygonType == PolygonType.Circle )
		{
			return 0.00;
		}

		if ( plate.PolygonType == PolygonType.Polygon )
		{
			var boundingBox = new BoundingBoxData( plate.Polygons.SelectMany( p => p.Points ).ToList() );

			return boundingBox.Width;
		}

		return 0.00;
	}

	private double GetPlateHeight( Plate plate )
	{
		if ( plate.PolygonType == PolygonType.Rectangle )
		{
			if ( plate.RectHeight.HasValue )
			{
				return plate.RectHeight.Value;
			}
		}

		if ( plate.PolygonType == PolygonType.Circle )
		{
			if ( plate.CircleRadius.HasValue )
			{
				// A circle's height is its diameter, so a radius of 0.25 gives 0.5.
				return plate.CircleRadius.Value * 2.00;
			}
		}

		if ( plate.PolygonType == PolygonType.Polygon )
		{
			var boundingBox = new BoundingBoxData( plate.Polygons.SelectMany( p => p.Points ).ToList() );

			return boundingBox.Height;
		}

		return 0.00;
	}
}
