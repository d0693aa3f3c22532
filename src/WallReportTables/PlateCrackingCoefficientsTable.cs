/*
 * Writes the plate cracking coefficient definitions as a six-column table of equal widths. It
 * shows in-plane and out-of-plane factors for service and ultimate combinations. Two header lines
 * are marked bold before they are written, then data rows follow, then column styling and the
 * compact layout.
 */
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Pagination;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;

using static Aspose.Words.ParagraphAlignment;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace WallReportTables
{
  internal sealed class PlateCrackingCoefficientsTable : WallTableBase
  {
    public PlateCrackingCoefficientsTable( MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model ) : base( model ) { }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      double[] tableProportions = new ColumnWidths( 1, 1, 1, 1, 1, 1 ).ToArray();
      using( TableWriter wordTable = documentBuilder.AddTable( 2, tableProportions ) )
      {
        // Both header lines are marked bold, and this is set before any header row is added.
        wordTable.NumberOfBoldHeaderRows = 2;
        AddHeader1( wordTable );
        AddData( wordTable );
        // Columns 0, 2 and 4 get the content column style once every row exists.
        wordTable.ApplyColumnStyle( DocumentStyles.ContentColumns, 0, 2, 4 );

        TableLayout.ApplyCompactLayout( wordTable, 70 );
      }
    }

    private void AddHeader1( TableWriter wordTable )
    {
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      // The first header line is built piece by piece: label, two merged groups of 2, then used.
      // These line up with the six cells of the sub-header row below.
      wordTable.AddHeaderRow( Strings.StringLabel );
      wordTable.AddMergedHeaderRow( 2, Center, Strings.StringServiceCombinations_CAMEL );
      wordTable.AddMergedHeaderRow( 2, Center, Strings.StringUltimateCombinations_CAMEL );
      wordTable.AddHeaderRow( Strings.StringUsed );

      wordTable.AddHeaderRow( string.Empty
                            , Strings.StringInPlane
                            , Strings.StringOutOfPlane
                            , Strings.StringInPlane
                            , Strings.StringOutOfPlane
                            , string.Empty
                            );
    }

    private void AddData( TableWriter wordTable )
    {
      var cell = UnitsMetadata.PlateCrackingCoefficientFormatter;

      // Each definition writes its label, four coefficients through the same formatter, and the
      // Used cell, six cells in all to match the widths.
      foreach( PlateCrackingCoefficientDefinition definition in this.Model.Input.PlateCrackingCoefficientDefinitions )
      {
        wordTable.AddDataCell( TruncateWideText( definition.Label ) );
        wordTable.AddDataCell( cell.CreateDisplayValue( definition.ServiceInPlane ) );
        wordTable.AddDataCell( cell.CreateDisplayValue( definition.ServiceOutOfPlane ) );
        wordTable.AddDataCell( cell.CreateDisplayValue( definition.UltimateInPlane ) );
        wordTable.AddDataCell( cell.CreateDisplayValue( definition.UltimateOutOfPlane ) );
        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.PlateCrackingCoefficients, definition.Label ) );
      }
    }
  }
}
