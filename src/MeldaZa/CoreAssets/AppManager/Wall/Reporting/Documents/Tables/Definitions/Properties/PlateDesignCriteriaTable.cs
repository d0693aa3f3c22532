/*
 * Writes the plate design criteria definitions as a twelve-column report table and supplies the
 * notes printed with it. WriteTable picks column proportions and a header row count from the
 * builder's cell kind. It then fills the table in a fixed order: the grouping header line, the
 * column-name rows, the units row, and one row per definition from the model input.
 * GetAffectedItems reads the same definitions to decide which notes to yield. Its optional notes
 * match the "*" and "#" marks that AddData writes in the flags column.
 */
using System.Collections.Generic;
using System.Linq;

using Aspose.Words;

using ReportFramework;

using Formatting;

using Pagination;

using MeldaZa.CoreAssets.Localizer;

using static Aspose.Words.ParagraphAlignment;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Definitions;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;

namespace MeldaZa.CoreAssets.AppManager.Wall.Reporting.Documents.Tables.Definitions.Properties
{
  internal sealed class PlateDesignCriteriaTable : WallTableBase
  {
    public PlateDesignCriteriaTable( Model.WallReportingModel model ) : base( model ) { }

    public override void WriteTable( DocumentBuilder2 documentBuilder )
    {
      // Both width sets hold twelve values, one for each cell AddData writes per definition. The
      // image-cell set gives the first column 4 and most others 3, against 3 and mostly 2
      // otherwise.
      double[] tableProportions = CellKindExtensions.IsImageCell( documentBuilder ) ?
                            new ColumnWidths( 4, 3, 2, 3, 3, 3, 3, 3, 3, 3, 3, 3 ).ToArray() :
                            new ColumnWidths( 3, 3, 2, 2, 2, 2, 2, 3, 3, 3, 3, 3 ).ToArray();
      // Four header rows are the grouping line, two column-name rows and the units row. In the
      // styled, image or span case AddHeader2 writes a single column-name row, giving three. This
      // count and the branch in AddHeader2 must agree, though this test reads the builder and that
      // one reads the table.
      int headerRowCount = CellKindExtensions.IsStyledOrImageCell( documentBuilder ) || CellKindExtensions.IsSpanCell( documentBuilder ) ? 3 : 4;
      using( TableWriter wordTable = documentBuilder.AddTable( headerRowCount, tableProportions ) )
      {
        AddHeader1( wordTable );
        AddHeader2( wordTable );
        AddData( wordTable );
        // The content column style goes on columns 2, 6 and 10 only after the header and every
        // data row have been added.
        wordTable.ApplyColumnStyle( DocumentStyles.ContentColumns, 2, 6, 10 );
      }
    }

    private void AddHeader1( TableWriter wordTable )
    {
      // The first header line groups the columns: an empty group of 3 over label, curtains and
      // flags, then 4 over the ratio columns and 4 over the bar location columns.
      wordTable.AddMergedHeaderRow( 3, Center, string.Empty );
      wordTable.AddMergedHeaderRow( 4, Center, Strings.StringReinforcementRatio );
      wordTable.AddMergedHeaderRow( 4, Center, Strings.StringReinforcementLocation );
    }

    private void AddHeader2( TableWriter wordTable )
    {
      wordTable.AddDataCell( string.Empty );
      wordTable.ApplyTextAlignment( ParagraphAlignment.Right );

      // In the plain case each heading is split over two rows, for example Rmin above Hor. The
      // other case uses combined single-row strings, which is why WriteTable counts one header row
      // fewer.
      if( !CellKindExtensions.IsStyledOrImageElement( wordTable ) && !CellKindExtensions.IsSpanElement( wordTable ) )
      {
        wordTable.AddHeaderRow( Strings.StringLabel
                              , Strings.StringCurtains
                              , Strings.StringFlags
                              , Strings.StringRmin
                              , Strings.StringRmax
                              , Strings.StringRmin
                              , Strings.StringRmax
                              , Strings.StringBackH
                              , Strings.StringBackV
                              , Strings.StringFrontH
                              , Strings.StringFrontV
                              , Strings.StringUsed
                              );

        wordTable.AddHeaderRow( string.Empty
                              , string.Empty
                              , string.Empty
                              , Strings.StringHor
                              , Strings.StringHor
                              , Strings.StringVer
                              , Strings.StringVer
                              , "(BH)"
                              , "(BV)"
                              , "(FH)"
                              , "(FV)"
                              , string.Empty
                              );
      }
      else
      {
        wordTable.AddHeaderRow( Strings.StringLabel
                              , Strings.StringCurtains
                              , Strings.StringFlags
                              , Strings.StringRminHor
                              , Strings.StringRmaxHor
                              , Strings.StringRminVer
                              , Strings.StringRmaxVer
                              , Strings.StringBackHBH
                              , Strings.StringBackVBV
                              , Strings.StringFrontHFH
                              , Strings.StringFrontVFV
                              , Strings.StringUsed
                              );
      }

      // The units row closes the header in both branches: percent under the four ratio columns and
      // the section length symbol under the four location columns.
      string percentSymbol = UnitsMetadata.PercentSymbol.Symbol;
      string lengthSymbol = UnitsMetadata.DimensionSectionSymbol.Symbol;
      wordTable.AddHeaderRow
      ( string.Empty
      , string.Empty
      , string.Empty
      , percentSymbol
      , percentSymbol
      , percentSymbol
      , percentSymbol
      , lengthSymbol
      , lengthSymbol
      , lengthSymbol
      , lengthSymbol
      , string.Empty
      );
    }

    public override System.Collections.Generic.IEnumerable<string> GetAffectedItems()
    {
      // The centroid note is yielded on every call. The other two notes are yielded only when some
      // definition has the matching option, so an empty definition list yields just this one.
      yield return Strings.StringNote_UPPER_Colon + Strings.StringBarCentroidLocationMeasuredFromZVeFaceForBackCurtainAndZVeFaceForFrontCurtain;

      // Only definitions with one curtain are checked for the thick-wall option.
      if( this.Model.Input.PlateDesignCriteriaDefinitions.Where( dd => dd.Courtains == Courtains.One ).Any( dd => dd.AllowOneCourtainInThickWalls ) )
      {
        yield return Strings.StringUserAllowsOneCurtainInThickWalls;
      }

      // Any definition, whatever its curtain count, triggers the below-code note.
      if( this.Model.Input.PlateDesignCriteriaDefinitions.Any( dd => dd.AllowMinimumRatioBelowCode ) )
      {
        yield return Strings.StringUserAllowsMinimumReinforcementRatioBelowCodeSpecifiedMinimum;
      }
    }

    private void AddData( TableWriter wordTable )
    {
      var cell_ratio = UnitsMetadata.PercentFormatter;
      var cell_location = UnitsMetadata.DimensionSectionFormatter;

      // Each definition adds twelve cells in header order, so an empty list leaves only the header
      // rows.
      foreach( PlateDesignCriteriaDefinition definition in this.Model.Input.PlateDesignCriteriaDefinitions )
      {
        wordTable.AddDataCell( TruncateMediumText( definition.Label ) );
        // The curtain count prints as the enum's integer value.
        wordTable.AddDataCell( ( int )definition.Courtains );

        // The two flags combine as text: "*" for the one-curtain option, "#" for the below-code
        // option, "*#" when both are set, and empty when neither is.
        string extraInfo = ( definition.AllowOneCourtainInThickWalls ? "*" : string.Empty )
                         + ( definition.AllowMinimumRatioBelowCode ? "#" : string.Empty )
                         ;
        wordTable.AddDataCell( extraInfo );

        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.ReinforcementMinRatioHorizontal ) );
        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.ReinforcementMaxRatioHorizontal ) );
        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.ReinforcementMinRatioVertical ) );
        wordTable.AddDataCell( cell_ratio.CreateDisplayValue( definition.ReinforcementMaxRatioVertical ) );
        wordTable.AddDataCell( cell_location.CreateDisplayValue( definition.BackCourtainLocationHorizontal ) );
        wordTable.AddDataCell( cell_location.CreateDisplayValue( definition.BackCourtainLocationVertical ) );
        // Front curtain locations are shown only for two-curtain definitions. Any other count
        // prints "---" in both front columns.
        wordTable.AddDataCell
        (
          definition.Courtains == Courtains.Two ?
            cell_location.CreateDisplayValue( definition.FrontCourtainLocationHorizontal ) : "---"
        );
        wordTable.AddDataCell
        (
          definition.Courtains == Courtains.Two ?
            cell_location.CreateDisplayValue( definition.FrontCourtainLocationVertical ) : "---"
        );

        // The Used cell comes from YesNoText over the model's assigned plate design criteria and
        // this label.
        wordTable.AddDataCell( YesNoText( this.Model.AssignedDefinitions.PlateDesignCriteria, definition.Label ) );
      }
    }
  }
}
