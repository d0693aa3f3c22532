/*
 * Writes markers that wrap text in a <Comment> element with a CDATA section, either into a
 * StringBuilder or through an IReportWriter. WriteElementStart closes the open comment before it
 * opens a typed element with its own CDATA section. WriteElementEnd closes that element and opens
 * a new comment. Element calls are therefore meant to sit between a comment start and a comment
 * end, so the markers stay balanced.
 */
using System;
using System.Text;
using Aspose.Words;
using Formatting;

namespace TextReportInternals
{
  internal static class CommentMarkup
  {
    /// <summary>
    /// Both markers begin and end with Environment.NewLine, so the markup always stands on lines of
    /// its own.
    /// </summary>
    private static readonly string _continuationHeaderSeparator = Environment.NewLine
        + "<Comment><![CDATA[" + Environment.NewLine;
    private static readonly string _continuationHeaderSeparatorEnd = Environment.NewLine + "]]></Comment>"
        + Environment.NewLine;

    /// <summary>
    /// Adds the Continuation Header Separator.
    /// </summary>
    /// <param name="sb">The sb.</param>
    public static void AppendCommentStart(this StringBuilder sb)
    {
      // AppendLine adds one more line break after a separator that already ends with one, which
      // leaves an empty line after the marker.
      sb.AppendLine(_continuationHeaderSeparator);
    }

    /// <summary>
    /// Adds the Continuation Header End Separator.
    /// </summary>
    /// <param name="sb">The sb.</param>
    public static void AppendCommentEnd(this StringBuilder sb)
    {
      sb.AppendLine(_continuationHeaderSeparatorEnd);
    }

    /// <summary>
    /// Adds the Continuation Header Separator.
    /// </summary>
    /// <param name="paragraph">The paragraph.</param>
    public static void WriteCommentStart(this IReportWriter paragraph)
    {
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder(_continuationHeaderSeparator, StyleIdentifier.BodyText, null, null, null);
    }

    public static void WriteElementStart(this IReportWriter paragraph, string type, string style)
    {
      paragraph.WriteCommentEnd();
      // For example, type "Table" and style "a=1" produce "<Table a=1>", followed by the opening
      // of its CDATA section.
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder(string.Format("<{0} {1}>", type, style), StyleIdentifier.BodyText, null, null, null);
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder("<![CDATA[", StyleIdentifier.BodyText, null, null, null);
    }

    public static void WriteElementEnd(this IReportWriter paragraph, string type)
    {
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder("]]>", StyleIdentifier.BodyText, null, null, null);
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder(string.Format("</{0}>", type), StyleIdentifier.BodyText, null, null, null);
      // Reopens a comment so text written after the element falls inside a new comment block. This
      // pairs with the WriteCommentEnd at the start of WriteElementStart.
      paragraph.WriteCommentStart();
    }

    /// <summary>
    /// Adds the Continuation Header End Separator.
    /// </summary>
    /// <param name="paragraph">The paragraph.</param>
    public static void WriteCommentEnd(this IReportWriter paragraph)
    {
      paragraph.CheckStringAndWriteFormattedTextInDocumentBuilder(_continuationHeaderSeparatorEnd, StyleIdentifier.BodyText, null, null, null);
    }
  }
}
