/*
 * Writes the stiffener cracking coefficient definitions as a six-cell group (label, area, Iy, Iz,
 * J, used), with the header written m_NumberOfColumns times across. It has a single header row and
 * no units row. Every coefficient uses the same formatter.
 */
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Pagination;

using ReportHelpers;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

using static Aspose.Words.ParagraphAlignment;

namespace WallReportTables
{
  internal sealed class StiffenerCrackingCoefficientsTable : WallTableBase
  {
    private readonly int m_NumberOfColumns;
    public StiffenerCrackingCoefficientsTable( MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model, int numberOfColumns ) : base( model ) { m_NumberOfColumns = numberOfColumns; }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      ColumnWidths proportions = new ColumnWidths( 1, 1, 1, 1, 1, 1 );
      double[] tableProportions = proportions.ToArray( this.m_NumberOfColumns );
      // There is one header row, because AddHeader writes only the name row, once per group.
      int rowCount = 1;
      using( TableWriter wordTable = documentBuilder.AddTable( rowCount, tableProportions ) )
      {
        AddHeader( wordTable );
        AddData( wordTable );
        wordTable.ApplyColumnStyle( DocumentStyles.ContentColumns, proportions.GetContentColumnIndexes( this.m_NumberOfColumns ) );

        // The preferred width scales at 50 per group; for example, 2 groups give 100.
        wordTable.PreferredWidth = 50 * this.m_NumberOfColumns;
      }
    }

    private void AddHeader( TableWriter wordTable )
    {
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      for( int i = 0; i < this.m_NumberOfColumns; i++ )
      {
        wordTable.AddHeaderRow
        ( Strings.StringLabel
        , Strings.StringArea
        , HtmlSymbols.IySymbol
        , HtmlSymbols.IzSymbol
        , HtmlSymbols.JSymbol
        , Strings.StringUsed
        );
      }
    }

    private void AddData( TableWriter wordTable )
    {
      // Area, the two inertias and torsion all use this one formatter.
      var cell_crackingCoefficient = UnitsMetadata.StiffenerCrackingCoefficientFormatter;

      // The six cells written per definition match one group of the header.
      foreach( StiffenerCrackingCoefficientDefinition definition in this.Model.Input.StiffenerCrackingCoefficientDefinitions )
      {
        wordTable.AddDataCell( TruncateWideText( definition.Label ) );
        wordTable.AddDataCell( cell_crackingCoefficient.CreateDisplayValue( definition.Area ) );
        wordTable.AddDataCell( cell_crackingCoefficient.CreateDisplayValue( definition.InertiaY ) );
        wordTable.AddDataCell( cell_crackingCoefficient.CreateDisplayValue( definition.InertiaZ ) );
        wordTable.AddDataCell( cell_crackingCoefficient.CreateDisplayValue( definition.Torsion ) );

        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.StiffenerCrackingCoefficient, definition.Label ) );
      }
    }
  }
}
