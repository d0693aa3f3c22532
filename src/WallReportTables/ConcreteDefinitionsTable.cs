/*
 * Writes the concrete material definitions as a seven-column report table. It has a header row of
 * property names and symbols, a units row, and then one row per definition in model input order.
 * Numeric cells go through the model's unit formatters, and the compact layout is applied after
 * all rows are in.
 */
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Pagination;

using ReportHelpers;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace WallReportTables
{
  internal sealed class ConcreteDefinitionsTable : WallTableBase
  {
    public ConcreteDefinitionsTable( MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model ) : base( model ) { }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      double[] tableProportions = new ColumnWidths( 5, 3, 3, 3, 3, 3, 4 ).ToArray();
      // The 2 passed here is the header row count, matching the two AddHeaderRow calls in
      // AddHeader.
      using( TableWriter wordTable = documentBuilder.AddTable( 2, tableProportions ) )
      {
        AddHeader( wordTable );
        AddData( wordTable );

        TableLayout.ApplyCompactLayout( wordTable, 70 );
      }
    }

    private void AddHeader( TableWriter wordTable )
    {
      // Right alignment is set before any header row is written.
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      wordTable.AddHeaderRow( Strings.StringLabel
                            , HtmlSymbols.fPrimc
                            , HtmlSymbols.WcSymbol
                            , HtmlSymbols.EcSymbol
                            , HtmlSymbols.NuSymbol
                            , Strings.StringPrecast
                            , Strings.StringUsed
                            );

      // The units row lines up under each symbol. The label, precast and used columns have no unit
      // and stay empty.
      wordTable.AddHeaderRow( string.Empty
                            , UnitsMetadata.MaterialStrengthSymbol.Symbol
                            , UnitsMetadata.MaterialWeightVolumeSymbol.Symbol
                            , UnitsMetadata.MaterialYoungModulusSymbol.Symbol
                            , UnitsMetadata.PoissonRatioSymbol.Symbol
                            , string.Empty
                            , string.Empty
                            );
    }

    private void AddData( TableWriter wordTable )
    {
      // The formatters are fetched once from this.Model.UnitsMetadata and reused for every row.
      var cell_strength = this.Model.UnitsMetadata.MaterialStrengthFormatter;
      var cell_weightVolume = this.Model.UnitsMetadata.MaterialWeightVolumeFormatter;
      var cell_youngModulus = this.Model.UnitsMetadata.MaterialYoungModulusFormatter;
      var cell_poissonRatio = this.Model.UnitsMetadata.PoissonRatioFormatter;

      foreach( ConcreteDefinition definition in this.Model.Input.ConcreteDefinitions )
      {
        wordTable.AddDataCell( TruncateWideText( definition.Label ) );
        wordTable.AddDataCell( cell_strength.CreateDisplayValue( definition.CompressiveStrength ) );
        wordTable.AddDataCell( cell_weightVolume.CreateDisplayValue( definition.DensityAndUnitWeight ) );
        wordTable.AddDataCell( cell_youngModulus.CreateDisplayValue( definition.YoungModulus ) );
        wordTable.AddDataCell( cell_poissonRatio.CreateDisplayValue( definition.PoissonRatio ) );
        // The Precast cell shows the localized Yes when IsPrecast is true and No otherwise.
        CellFormatting.AddConditionalCell( wordTable, definition.IsPrecast, Strings.StringYes, Strings.StringNo );

        // The Used cell comes from YesNoText over the assigned concrete definitions and this
        // label. This gives seven cells per row, matching the seven widths.
        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.Concrete, definition.Label ) );
      }
    }
  }
}
