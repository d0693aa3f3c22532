/*
 * Writes the stiffener design criteria definitions as a nine-column table: label, reinforcement
 * layout, four cover values, minimum and maximum reinforcement ratio, and used. The header takes
 * two or three rows depending on the builder's cell kind and always ends in a units row. Data rows
 * show front/back cover only when the layout is not circular. The standard layout is applied
 * before any row is added.
 */
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Formatting;

using Pagination;

using MeldaZa.CoreAssets.Localizer;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents;

using static Aspose.Words.ParagraphAlignment;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;

namespace WallReportTables
{
  internal sealed class StiffenerDesignCriteriaTable : WallTableBase
  {
    public StiffenerDesignCriteriaTable( MeldaZa.CoreAssets.AppManager.Wall.Reporting.Model.WallReportingModel model ) : base( model ) { }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      // Nine equal widths, one for each cell AddData writes per definition.
      double[] tableProportions = new ColumnWidths( 1, 1, 1, 1, 1, 1, 1, 1, 1 ).ToArray();
      // Three header rows are the two-part name rows plus the units row. The styled, image or span
      // case uses one combined name row, giving two. This count must stay in step with the branch
      // in AddHeader.
      int headerRowCount = CellKindExtensions.IsStyledOrImageCell( documentBuilder ) || CellKindExtensions.IsSpanCell( documentBuilder ) ? 2 : 3;
      using( TableWriter wordTable = documentBuilder.AddTable( headerRowCount, tableProportions ) )
      {
        // The standard layout is applied before the headers and data are written.
        TableLayout.ApplyStandardLayout( wordTable );
        AddHeader( wordTable );
        AddData( wordTable );
      }
    }

    private void AddHeader( TableWriter wordTable )
    {
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      // In the plain case each cover heading is split across two rows: the face names with a slash
      // appended on top and the direction-marked parts below. The other case uses combined
      // single-row strings.
      if( !CellKindExtensions.IsStyledOrImageElement( wordTable ) && !CellKindExtensions.IsSpanElement( wordTable ) )
      {
        wordTable.AddHeaderRow
        ( Strings.StringLabel
        , Strings.StringReinfLayout
        , Strings.StringRight.Capitalize().AppendSlash()
        , Strings.StringFront.Capitalize().AppendSlash()
        , Strings.StringLeft.Capitalize().AppendSlash()
        , Strings.StringFront.Capitalize().AppendSlash()
        , Strings.StringMinDotRatio
        , Strings.StringMaxDotRatio
        , Strings.StringUsed
        );

        wordTable.AddHeaderRow( string.Empty
                              , string.Empty
                              , Strings.StringLeftL
                              , Strings.StringBackL
                              , Strings.StringRightT
                              , Strings.StringBackT
                              , string.Empty
                              , string.Empty
                              , string.Empty
                              );
      }
      else
      {
        wordTable.AddHeaderRow
        ( Strings.StringLabel
        , Strings.StringReinfLayout
        , Strings.StringLeftRightL
        , Strings.StringFrontBackL
        , Strings.StringLeftRightT
        , Strings.StringFrontBackT
        , Strings.StringMinDotRatio
        , Strings.StringMaxDotRatio
        , Strings.StringUsed
        );
      }

      // The units row follows either branch: length under the four cover columns and percent under
      // the two ratio columns.
      string lengthSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;
      string percentSymbol = UnitsMetadata.PercentSymbol.Symbol;
      wordTable.AddHeaderRow( string.Empty
                            , string.Empty
                            , lengthSymbol
                            , lengthSymbol
                            , lengthSymbol
                            , lengthSymbol
                            , percentSymbol
                            , percentSymbol
                            , string.Empty
                            );
    }

    private void AddData( TableWriter wordTable )
    {
      var cell_length = UnitsMetadata.DimensionSectionFormatter;
      var cell_ratio = UnitsMetadata.PercentFormatter;

      foreach( StiffenerDesignCriteriaDefinition definition in this.Model.Input.StiffenerDesignCriteriaDefinitions )
      {
        wordTable.AddDataCell( TruncateMediumText( definition.Label ) );
        // The layout cell text is looked up by the definition's Layout value in the labels from
        // GetReinforcementLayoutLabels, which is called once per row.
        wordTable.AddDataCell( SchemaAndOptions.EnumHelpers.GetReinforcementLayoutLabels()[ definition.Layout ] );
        wordTable.AddDataCell( cell_length.CreateDisplayValue( definition.CoverLongitudinalLeftRight ) );
        // For a circular layout the front/back cover prints "---". The formatter call is still
        // evaluated as an argument before the choice is made.
        CellFormatting.AddConditionalCell( wordTable
                                         , definition.Layout == StiffenerReinforcementLayout.Circular
                                         , "---"
                                         , cell_length.CreateDisplayValue( definition.CoverLongitudinalFrontBack ) );
        wordTable.AddDataCell( cell_length.CreateDisplayValue( definition.CoverTransverseLeftRight ) );
        CellFormatting.AddConditionalCell( wordTable
                                         , definition.Layout == StiffenerReinforcementLayout.Circular
                                         , "---"
                                         , cell_length.CreateDisplayValue( definition.CoverTransverseFrontBack ) );
        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.MinReinforcementRatio ) );
        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.MaxReinforcementRatio ) );
        // The Used cell comes from YesNoText over the assigned stiffener design criteria and this
        // label.
        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.StiffenerDesignCriteria, definition.Label ) );
      }
    }
  }
}
