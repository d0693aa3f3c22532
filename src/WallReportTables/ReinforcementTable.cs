/*
 * Writes the reinforcement steel definitions as a table built from a four-cell group (label, yield
 * strength, elastic modulus, used) placed NumberOfColumns times across the page. The header loops
 * write that group once per count. The widths, the content column indexes and the preferred width
 * are all derived from the same group and count.
 */
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Pagination;

using ReportHelpers;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;

using static Aspose.Words.ParagraphAlignment;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace WallReportTables
{
  internal sealed class ReinforcementTable : WallTableBase
  {
    /// <summary>
    /// Set once in the constructor. The widths, content column indexes, header loops and preferred
    /// width all derive from it.
    /// </summary>
    private readonly int m_NumberOfColumns;
    public ReinforcementTable( MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model, int numberOfColumns ) : base( model ) { m_NumberOfColumns = numberOfColumns; }

    public int NumberOfColumns => this.m_NumberOfColumns;

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      ColumnWidths proportions = new ColumnWidths( 8, 15, 15, 15 );

      // The widths are derived from the four-value group for NumberOfColumns, the same count the
      // header loops use.
      double[] columns = proportions.ToArray( this.NumberOfColumns );
      int rowCount = 2;
      using( TableWriter wordTable = documentBuilder.AddTable( rowCount, columns ) )
      {
        AddHeader( wordTable );
        AddData( wordTable );
        wordTable.ApplyColumnStyle( DocumentStyles.ContentColumns, proportions.GetContentColumnIndexes( NumberOfColumns ) );

        // The preferred width is 50 per group, so 3 groups give 150.
        wordTable.PreferredWidth = 50 * this.NumberOfColumns;
      }
    }

    private void AddHeader( TableWriter wordTable )
    {
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      // Each loop repeats its header row once per group, so both the name row and the units row
      // span every group. The rowCount of 2 covers these two rows.
      for( int i = 0; i < this.NumberOfColumns; i++ )
      {
        wordTable.AddHeaderRow( Strings.StringLabel
                              , HtmlSymbols.FySymbol
                              , HtmlSymbols.EsSymbol
                              , Strings.StringUsed
                              );
      }

      for( int i = 0; i < this.NumberOfColumns; i++ )
      {
        wordTable.AddHeaderRow( string.Empty
                              , UnitsMetadata.MaterialStrengthSymbol.Symbol
                              , UnitsMetadata.MaterialYoungModulusSymbol.Symbol
                              , string.Empty
                              );
      }
    }

    private void AddData( TableWriter wordTable )
    {
      var Cell_strength = UnitsMetadata.MaterialStrengthFormatter;
      var Cell_youngModulus = UnitsMetadata.MaterialYoungModulusFormatter;

      // Each definition writes four cells, one group's worth; AddData itself does not look at
      // NumberOfColumns.
      foreach( ReinforcementDefinition definition in this.Model.Input.ReinforcementDefinitions )
      {
        wordTable.AddDataCell( TruncateWideText( definition.Label ) );
        wordTable.AddDataCell( Cell_strength.CreateDisplayValue( definition.YieldStrength ) );
        wordTable.AddDataCell( Cell_youngModulus.CreateDisplayValue( definition.YoungModulus ) );

        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.Reinforcement, definition.Label ) );
      }
    }
  }
}
