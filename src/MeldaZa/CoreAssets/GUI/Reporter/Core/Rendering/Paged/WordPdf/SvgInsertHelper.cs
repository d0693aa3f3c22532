using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Tables;
using ReportFramework.WordPdf;
using Formatting;
using Helpers;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Context;
using MeldaZa.CoreAssets.GUI.Reporter.Core.Resources;
using MeldaZa.CoreAssets.Infrastructure.Data;
using MeldaZa.CoreAssets.Infrastructure.Extensions;
using Pagination;
using ReportOutput;
using Size = MeldaZa.CoreAssets.Infrastructure.Data.Size;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Rendering.Paged.WordPdf
{
  /// <summary>
  /// Places SVG drawings into the builder's current document, each inside a borderless-looking
  /// framed table with optional notes and a numbered caption. One instance keeps drawing counts per
  /// bookmark group, so reuse it for a whole document.
  /// </summary>
  public sealed class SvgInsertHelper
  {
    private readonly IReportRenderer _renderer;

    private const double SpaceBeforeCaption = 0.3;

    /// <summary>
    /// Counts drawings already inserted under each bookmarkBefore key; drives page breaks so a
    /// group holds at most NumberOfDrawingsPerPage drawings per page.
    /// </summary>
    private readonly Dictionary<string, int> _drawingCountPerDrawingGroup;

    private DocumentBuilder _builder;

    /// <summary>
    /// Initializes with default values.
    /// </summary>
    public SvgInsertHelper(DocumentBuilder builder, IReportRenderer renderer)
    {
      _renderer                   = renderer;
      Builder                     = builder;
      _drawingCountPerDrawingGroup = new Dictionary<string, int>();
    }

    /// <summary>
    /// Gets or sets the Aspose Word document builder.
    /// </summary>
    public DocumentBuilder Builder
    {
      get { return _builder; }
      private set { _builder = value; }
    }

    /// <summary>
    /// Landscape pages (width greater than height) take one drawing per page, portrait pages two; a
    /// square page counts as portrait.
    /// </summary>
    public int NumberOfDrawingsPerPage
    {
      // depends on the orientation of the page
      get { return Builder.PageSetup.PageWidth > Builder.PageSetup.PageHeight ? 1 : 2; }
    }

    /// <summary>
    /// Writes the text enclosed in a bookmark with the specified name.
    /// </summary>
    /// <param name="title">The bookmark name.</param>
    /// <param name="text">The text to write.</param>
    public void WriteBookmarkedText(string title, string text = " ")
    {
      // A blank or null title writes nothing at all, not even the text, so the default single
      // space only appears inside a bookmark.
      if (!string.IsNullOrWhiteSpace(title))
      {
        Builder.StartBookmark(title);
        Builder.ParagraphFormat.StyleIdentifier = StyleIdentifier.NoSpacing;
        Builder.Write(text);
        Builder.EndBookmark(title);
        // Formatting is cleared after the bookmark so the NoSpacing style does not leak into the
        // following paragraphs.
        Builder.ParagraphFormat.ClearFormatting();
      }
    }

    /// <summary>
    /// Gets maximum svg size that could be inserted to the Aspose.Words document.
    /// </summary>
    public Size ComputeDrawingSize(double scaleFactor, bool useWidthForHeight = false)
    {
      var ps = Builder.PageSetup;
      // Width and height come straight from PageSetup, whose page sides already follow the
      // orientation.
      double width  = ps.PageWidth;
      double height = ps.PageHeight;
      double svgWidth  = (width - ps.LeftMargin - ps.RightMargin) * scaleFactor;
      // the SVG drawings contain too much white space around them. Thus I estimated that
      // ~70% of the max height available is in fact suitable as max SVG height.
      double svgHeight = (height - ps.TopMargin - ps.BottomMargin) * scaleFactor * 0.7;
      if(useWidthForHeight)
      { //for wide diagrams
        svgHeight = svgWidth;
      }
      // Margins larger than the page or a non-positive scaleFactor end here with an exception
      // instead of a zero-sized image.
      if (svgWidth <= 0 || svgHeight <= 0)
      {
        throw new Exception(Localization.StringNotEnoughSpaceToPrepareTheDrawing.Localize());
      }
      return new Size(svgWidth, svgHeight);
    }

    /// <summary>
    /// Gets maximum svg size that could be inserted into a table cell of the Aspose.Words document.
    /// </summary>
    public Size ComputeInnerDrawingSize(double scaleFactor, bool useWidthForHeight = false)
    {
      var svgSize = ComputeDrawingSize(scaleFactor, useWidthForHeight);

      // 20 pt is both the smallest accepted size and the amount removed for the table's borders
      // and paddings, so the result is never negative.
      const double minSize = 20;
      if (svgSize.Width < minSize || svgSize.Height < minSize)
      {
        throw new Exception(Localization.StringNotEnoughSpaceToPrepareTheDrawing.Localize());
      }
      // svg is inserted in table which has borders and paddings, thus we need to crop them!
      svgSize.Height -= minSize;
      svgSize.Width -= minSize;
      return svgSize;
    }

    /// <summary>
    /// Inserts the specified <see cref="ISvgDrawing"/> into Aspose.Words document.
    /// </summary>
    /// <param name="drawing">The <see cref="ISvgDrawing"/>.</param>
    /// <param name="unifySize">if set to <c>true</c> the maximum drawing size is used.</param>
    /// <param name="scaleFactor">The scale factor.</param>
    /// <param name="noteDescription">The note shown left below the drawing.</param>
    /// <param name="figureName">Name of the figure.</param>
    /// <param name="noteTitle">The note title.</param>
    /// <param name="figureNote">The note shown right below the drawing.</param>
    /// <param name="bookmarkBefore">The bookmark before.</param>
    /// <param name="minWidth">The minimum width of the table.</param>
    public void InsertDrawing(ISvgDrawing drawing, bool unifySize = true, double scaleFactor = 0.87
      , string noteDescription = null, string figureName = null, string noteTitle = null, string figureNote = null
      , string bookmarkBefore = null, double? minWidth = null)
    {
      if (drawing == null)
      {
        throw new ArgumentNullException("drawing");
      }
      if (!string.IsNullOrWhiteSpace(bookmarkBefore))
      {
        // Every call with the same bookmarkBefore advances that group's count, even if later
        // insertion fails.
        var drawingCountInThisGroup = _drawingCountPerDrawingGroup.GetValueOr(bookmarkBefore, 0);
        // Example in portrait (2 per page): the third and fifth drawing of a group start a new
        // page; the first never does.
        if (drawingCountInThisGroup > 0 && drawingCountInThisGroup % NumberOfDrawingsPerPage == 0)
        {
          _renderer.InsertPageBreak();
        }
        _drawingCountPerDrawingGroup[bookmarkBefore] = drawingCountInThisGroup + 1;
      }
      // With unifySize the drawing's own size is ignored and the page-derived maximum is used.
      var size = unifySize ? ComputeDrawingSize(scaleFactor) : drawing.ActualSize;
      Builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
      WriteBookmarkedText(noteTitle);
      if (!string.IsNullOrWhiteSpace(noteTitle))
      {
        // Only titled drawings are registered in the renderer's map, as Heading2 screenshot
        // entries.
        _renderer.ContextCore.Map.AddEntry(new ScreenshotItem(noteTitle, figureName, null, StyleIdentifier.Heading2) { IsScreenshoot = true });
      }
      var table = Builder.StartTable();
      var cell = Builder.InsertCell();
      // The drawing row is two cells merged into one, so it spans the same width as the two note
      // cells below it.
      cell.CellFormat.HorizontalMerge = CellMerge.First;

      // Grouped drawings (bookmarkBefore set) are forced square, using the smaller side rounded
      // up; ungrouped ones keep the computed width and height.
      var svgHeight = Math.Ceiling(Math.Min(size.Width, size.Height));
      var svgWidth  = string.IsNullOrWhiteSpace(bookmarkBefore) ? size.Width : svgHeight;
      var height    = string.IsNullOrWhiteSpace(bookmarkBefore) ? size.Height : svgHeight;
      var shape     = Builder.InsertImage(drawing.SvgData, svgWidth, height);
      // minWidth only widens the table and note cells below; the image was already inserted at the
      // smaller width. A null minWidth compares false and leaves the width unchanged.
      if (svgWidth < minWidth)
      {
        svgWidth = minWidth.Value;
      }
      shape.WrapType = WrapType.TopBottom;
      shape.AspectRatioLocked = true;
      shape.AllowOverlap = false;
      shape.HorizontalAlignment = HorizontalAlignment.Center;
      shape.VerticalAlignment = VerticalAlignment.Center;

      cell = Builder.InsertCell();
      cell.CellFormat.HorizontalMerge = CellMerge.Previous;
      Builder.EndRow();

      // The note row exists only when at least one note is given; both cells are created even if
      // one stays empty, keeping the 60/40 split.
      if (!string.IsNullOrWhiteSpace(noteDescription) || !string.IsNullOrWhiteSpace(figureNote))
      {
        cell = Builder.InsertCell();
        // Example: svgWidth 400 gives note cells of 252 pt and 168 pt; the extra 20 pt matches the
        // table's preferred width.
        cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(0.6 * (svgWidth + 20));
        if (!string.IsNullOrWhiteSpace(noteDescription))
        {
          InsertNote(ParagraphAlignment.Left,  noteDescription);
          FormatNote(cell, ParagraphAlignment.Left);
        }

        cell = Builder.InsertCell();
        cell.CellFormat.PreferredWidth = PreferredWidth.FromPoints(0.4 * (svgWidth + 20));
        if (!string.IsNullOrWhiteSpace(figureNote))
        {
          InsertNote(ParagraphAlignment.Right, figureNote);
          FormatNote(cell, ParagraphAlignment.Right);
        }
        Builder.EndRow();
      }

      // The caption row is added last, so AdjustFiguresTableFormatting can assume it is the final
      // row when hasFigure is true.
      if (!string.IsNullOrWhiteSpace(figureName)) { InsertFigureFieldWithTitle(title: figureName); }

      // hasFigure uses IsNullOrEmpty while the caption uses IsNullOrWhiteSpace; for a
      // whitespace-only name the last row is treated as a caption even though none was written.
      AdjustFiguresTableFormatting(table, !string.IsNullOrEmpty(figureName), svgWidth, height);
      Builder.EndTable();
      Builder.ParagraphFormat.ClearFormatting();
    }

    /// <summary>
    /// Formats the provided <see cref="Cell"/> with specified <see cref="ParagraphAlignment"/>.
    /// </summary>
    /// <param name="cell">The cell.</param>
    /// <param name="alignment">The alignment.</param>
    private void FormatNote(Cell cell, ParagraphAlignment alignment)
    {
      var paragraphs = cell.GetChildNodes(NodeType.Paragraph, true).OfType<Paragraph>();
      foreach (var paragraph in paragraphs)
      {
        paragraph.ParagraphFormat.Alignment = alignment;
      }
    }

    /// <summary>
    /// Adjusts the formatting of the figures table.
    /// </summary>
    /// <param name="table">The figures table.</param>
    /// <param name="hasFigure">if set to <c>true</c> it has figure.</param>
    /// <param name="width">The table width.</param>
    /// <param name="height">The table height.</param>
    private void AdjustFiguresTableFormatting(Table table, bool hasFigure, double width, double height)
    {
      table.ClearBorders();

      table.GetChildNodes(NodeType.Cell, true).OfType<Cell>().ForEach(a => 
        {a.CellFormat.Shading.BackgroundPatternColor = Color.White; a.CellFormat.Shading.ForegroundPatternColor = Color.White;});

      // The caption row is excluded so it gets no frame borders.
      int numberOfRows = hasFigure ? table.Rows.Count - 1 : table.Rows.Count;

      for (var i = 0; i < numberOfRows; i++)
      { //Note: note cells formatting is made within the insert note method
        var row = table.Rows[i];
        if (i == 0)
        {
          // Exactly fixes the drawing row at the image height plus 10 pt, so a taller image would
          // be clipped rather than grow the row.
          row.RowFormat.Height = height + (table.Rows.Count == 2 ? 10 : 10);
          row.RowFormat.HeightRule = HeightRule.Exactly;
        }

        var cell = row.FirstCell;
        if (i == 0)
        {
          CellFormatting.SetBorders(cell, SpaceBeforeCaption, SpaceBeforeCaption, 0.0, 0.0);
        }
        if (i > 0)
        {
          CellFormatting.SetBorders(cell, SpaceBeforeCaption, 0.0, 0.0, 0.0);
        }
        // For a single framed row this runs after the i == 0 branch and replaces its borders, so
        // the later call decides the final sides.
        if (i == numberOfRows - 1)
        {
          CellFormatting.SetBorders(cell, SpaceBeforeCaption, 0.0, 0.0, SpaceBeforeCaption);
        }

        cell = row.LastCell;
        if (i == 0)
        {
          CellFormatting.SetBorders(cell, 0.0, SpaceBeforeCaption, SpaceBeforeCaption, 0.0);
        }
        if (i > 0)
        {
          CellFormatting.SetBorders(cell, 0.0, 0.0, SpaceBeforeCaption, 0.0);
        }
        if (i == numberOfRows - 1)
        {
          CellFormatting.SetBorders(cell, 0.0, 0.0, SpaceBeforeCaption, SpaceBeforeCaption);
        }
      }

      
      if (table.Rows.Count == 1)
      { // this should not happen!
        var row = table.Rows[0];
        CellFormatting.SetPaddings(row.FirstCell, 10, 10, 10, 10);
        CellFormatting.SetPaddings(row.LastCell, 10, 10, 10, 10);
      }

      // for Titles in case there is either SVG title or Note Description
      if (table.Rows.Count >= 2)
      {
        var row = table.Rows[0];
        // The drawing row keeps a bottom padding only when the table has exactly two rows.
        CellFormatting.SetPaddings(row.FirstCell, 10, 10, 10, table.Rows.Count == 2 ? 10 : 0);
        CellFormatting.SetPaddings(row.LastCell, 10, 10, 10, table.Rows.Count == 2 ? 10 : 0);

        row = table.Rows[1];
        CellFormatting.SetPaddings(row.FirstCell, 10, 4, 10, 4);
        CellFormatting.SetPaddings(row.LastCell, 10, 4, 10, 4);
      }

      // SVG (always there if there is more than 1 line!)
      if (table.Rows.Count > 2)
      {
        var row = table.Rows[2];
        CellFormatting.SetPaddings(row.FirstCell, 10, 4, 10, 4);
        CellFormatting.SetPaddings(row.LastCell, 10, 4, 10, 4);
      }

      for (var i = 0; i < table.Rows.Count; i++)
      {
        // Rows never split across pages, keeping a drawing together with its notes and caption.
        table.Rows[i].RowFormat.AllowBreakAcrossPages = false;
      }

      table.AllowAutoFit = true;
      // The table width is the drawing width plus 20 pt, the same allowance cropped in
      // ComputeInnerDrawingSize.
      table.PreferredWidth = PreferredWidth.FromPoints(width + 20);
      table.Alignment = TableAlignment.Left;
      table.LeftIndent = 10;
    }

    /// <summary>
    /// Inserts Note into <see cref="DocumentBuilder" />.
    /// </summary>
    /// <param name="noteDescription">The note description.</param>
    /// <param name="alignment">The alignment.</param>
    private void InsertNote(ParagraphAlignment alignment, string noteDescription)
    {
      // Description could/should contain line breaks - thus each line needs to be checked/inserted
      // we could use default insert, but text above would not inherit font size!
      var lines = noteDescription.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);

      // The font size is set before writing so every line uses the content font size from the
      // print options.
      Builder.Font.Size = _renderer.ContextCore.PrintOptions.FontInfo.ContentFontSize;

      Builder.ParagraphFormat.Alignment = alignment;
      for (var i = 0; i < lines.Length; i++)
      {
        if (i < lines.Length - 1)
        {
          _renderer.CheckStringAndWriteFormattedTextInDocumentBuilder(lines[i], StyleIdentifier.BodyText
            , alignment, null, null);
        } else
        {
          // Only the final line goes through the writer that keeps text out of the table of
          // contents; earlier lines use the general formatted writer.
          _renderer.WriteAligned(lines[i], StyleIdentifier.BodyText, alignment);
        }
      }

      Builder.ParagraphFormat.ClearFormatting();
    }

    /// <summary>
    /// Inserts the numbered figure caption with the title.
    /// </summary>
    /// <param name="title">The title.</param>
    private void InsertFigureFieldWithTitle(string title)
    {
      // IMPORTANT:
      //  We need a wider equation container to get a better looking Table of Contents for Equations.
      //  PreferredWidth.FromPercent(100) -> it gives wider cell and thus formatting for ToC Delimeters
      var cell = Builder.InsertCell();
      cell.CellFormat.PreferredWidth = PreferredWidth.FromPercent(100);
      cell.CellFormat.HorizontalMerge = CellMerge.First;

      Builder.ParagraphFormat.Alignment = ParagraphAlignment.Left;
      Builder.ParagraphFormat.StyleName = "Figures";
      Builder.Write("Figure ");

      // The SEQ field numbers figures in document order; it is kept in the renderer's field list
      // so it can be updated later.
      _renderer.Fields.Add(Builder.InsertField("SEQ Figure \\* ARABIC"));

      Builder.Write(": " + title);
      // The second, merged cell makes the caption row span the full table like the drawing row.
      Builder.InsertCell().CellFormat.HorizontalMerge = CellMerge.Previous;
      Builder.EndRow();
    }
  }
}
