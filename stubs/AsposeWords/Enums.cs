// Stand-in for Aspose.Words: the enums of namespace Aspose.Words that the report code uses.
namespace Aspose.Words
{
    public enum ParagraphAlignment { Left, Center, Right, Justify }

    public enum StyleIdentifier { Normal, Heading1, Heading2, Heading3, Heading4, BodyText, NoSpacing }

    public enum BreakType { ParagraphBreak, LineBreak, PageBreak }

    public enum HeaderFooterType { HeaderPrimary, HeaderFirst, FooterPrimary, FooterFirst }

    public enum HeightRule { Auto, AtLeast, Exactly }

    public enum LineSpacingRule { Multiple, Exactly }

    public enum LineStyle { None, Single }

    public enum NodeType { Paragraph, Cell }

    public enum Orientation { Portrait, Landscape }

    /// <summary>
    /// Aspose.Words lists many more paper sizes; this stub has only these six.
    /// </summary>
    public enum PaperSize { A3, A4, A5, Legal, Letter, Tabloid }

    public enum SaveFormat { Docx, Pdf }

    public enum TextureIndex { TextureNone }
}
