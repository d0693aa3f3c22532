/*
 * Turns a token list into an SptxDocument tree by combining small Superpower token parsers into
 * larger ones. Comments, identifiers and properties are leaf parsers; tables and sections build on
 * them, and sections reach back to NodeParser so blocks can nest. Most line-level parsers end with
 * NewLines, so each construct also consumes the line breaks after it. Trailing comments on a table
 * or section line are kept both as children and in CommentAtBegin or CommentAtEnd.
 */
using System.Linq;
using Superpower;
using Superpower.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using Sptx.Documents;
using Validation;
using static Superpower.Parse;
using static Superpower.Parsers.Token;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
	internal static class StructureParsers
	{
		/// <summary>
		/// Builds a row parser for a fixed width: a comment-only line is tried first, otherwise
		/// exactly columnCount values, then any trailing comments, then line breaks.
		/// </summary>
		private static TokenListParser<Token, Node> RowParser(int columnCount)
		{
			var rowNode =
				Sequence(
					ValueParsers.valueParser.Repeat(columnCount),
					CommentParser.Many(),
					NewLines)
				.Select(row => (Node)new TableRow(row.Item1, row.Item2));

			return
				CommentParser.IgnoreNewLineSeparator().Select(c => (Node)c).Or(rowNode);
		}

		private static TokenListParser<Token, Node> Cast<T>(this TokenListParser<Token, T> self)
			where T : Node =>
			Combinators.Cast<Token, T, Node>(self);

		/// <summary>
		/// Runs the given parser, then requires one or more newline tokens, and returns only the
		/// first parser's result.
		/// </summary>
		private static TokenListParser<Token, T> IgnoreNewLineSeparator<T>(this TokenListParser<Token, T> self) =>
			self.SelectMany(_ => NewLines, (a, _) => a);

		/// <summary>
		/// Collapses one or more consecutive newline tokens into a single Unit, so blank lines
		/// between constructs are absorbed here.
		/// </summary>
		public static readonly TokenListParser<Token, Unit> NewLines =
			EqualTo(Token.NewLine)
			.AtLeastOnce()
			.Select(_ => default(Unit));

		/// <summary>
		/// Captures the file position before reading the comment token, so each Comment records
		/// where it starts.
		/// </summary>
		public static readonly TokenListParser<Token, Comment> CommentParser =
			Sequence(
				CommonParsers.GetFilePositionParser(),
				EqualTo(Token.Comment))
			.Select(t =>
				new Comment(
					StringHelpers.ExtractComment(t.Item2.ToStringValue()),
					t.Item1));

		/// <summary>
		/// Accepts either a bare symbol or a string token, and unquotes the token text.
		/// </summary>
		public static readonly TokenListParser<Token, Identifier> IdentifierParser =
			Sequence(
				CommonParsers.GetFilePositionParser(),
				EqualTo(Token.Symbol)
				.Or(EqualTo(Token.String)))
			.Select(t =>
				new Identifier(
					StringHelpers.Unquote(t.Item2.ToStringValue()),
					t.Item1));

		public static readonly TokenListParser<Token, Property> PropertyParser =
			Sequence(
				IdentifierParser,
				ValueParsers.valueParser,
				CommentParser.Many(),
				NewLines)
			.Select(t => new Property(t.Item1, t.Item2, t.Item3));

		public static readonly TokenListParser<Token, TableHeader2> TableHeaderParser =
			Sequence(
				IdentifierParser.AtLeastOnce(),
				CommentParser.Many(),
				NewLines)
			.Select(t => new TableHeader2(t.Item1, t.Item2));

		/// <summary>
		/// Matches a table that has no header or rows, only comment lines between the identifier
		/// line and the end keyword; EndPosition is read after the final line breaks.
		/// </summary>
		public static readonly TokenListParser<Token, Table2> TableWithKeywordParser =
			Sequence(
				KeywordParsers.TableParser,
				IdentifierParser,
				CommentParser.Many(),
				NewLines,
				Sequence(
					CommentParser.IgnoreNewLineSeparator().Many(),
					KeywordParsers.EndParser,
					CommentParser.Many(),
					NewLines,
					CommonParsers.GetFilePositionParser()))
			.Select(t =>
				new Table2(
					t.Item2,
					t.Item3.Concat(t.Item5.Item1).Concat(t.Item5.Item3))
				{
					CommentAtBegin = t.Item3.FirstOrDefault(),
					CommentAtEnd = t.Item5.Item3.FirstOrDefault(),
					EndPosition = t.Item5.Item5
				});

		/// <summary>
		/// The header's column count sets the width of every row, so a header of three names makes
		/// each data row need exactly three values.
		/// </summary>
		public static readonly TokenListParser<Token, Table2> TableByFieldsParser =
			from keyword in KeywordParsers.TableParser
			from identifier in IdentifierParser
			from beginComment in CommentParser.Many()
			from newLine in NewLines
			from insideComments in CommentParser.IgnoreNewLineSeparator().Many()
			from header in TableHeaderParser
			from rows in RowParser(header.ColumnNames.Count).Many()
			from end in KeywordParsers.EndParser
			from endComment in CommentParser.Many()
			from trailingNewLine in NewLines
			from endPosition in CommonParsers.GetFilePositionParser()
			select new Table2(
				identifier,
				beginComment
				.Concat<Node>(insideComments.Concat<Node>(rows.Prepend<Node>(header)))
				.Concat(endComment))
			{
				// Only the first comment on the table's opening line is stored here; every comment
				// is still included among the children.
				CommentAtBegin = beginComment.FirstOrDefault(),
				CommentAtEnd = endComment.FirstOrDefault(),
				EndPosition = endPosition
			};

		/// <summary>
		/// When the keyword-only form reaches a header line after consuming the keyword and
		/// identifier, Try rewinds the input so TableByFieldsParser can start again from the
		/// keyword.
		/// </summary>
		public static readonly TokenListParser<Token, Table2> TableParser =
			TableWithKeywordParser.Try()
			.Or(TableByFieldsParser);

		/// <summary>
		/// Ref defers reading NodeParser until parse time, because NodeParser is initialised later
		/// and itself refers to SectionParser.
		/// </summary>
		public static TokenListParser<Token, Block2> SectionParser =
			Sequence(
				KeywordParsers.BlockParser,
				IdentifierParser,
				CommentParser.Many(),
				NewLines,
				Sequence(
					Ref(() => NodeParser.Many()),
					KeywordParsers.EndParser,
					CommentParser.Many(),
					NewLines))
			.Select(t =>
				new Block2(
					t.Item2,
					t.Item3.Concat<Node>(t.Item5.Item1).Concat(t.Item5.Item3))
				{
					CommentAtBegin = t.Item3.FirstOrDefault(),
					CommentAtEnd = t.Item5.Item3.FirstOrDefault()
				});

		/// <summary>
		/// Wraps each alternative with Cast so all of them yield Node; a comment line here must be
		/// followed by line breaks.
		/// </summary>
		public static TokenListParser<Token, Node> NodeParser =
			OneOf(
				PropertyParser.Cast(),
				TableParser.Cast(),
				SectionParser.Cast(),
				CommentParser.IgnoreNewLineSeparator().Cast());

		/// <summary>
		/// A document is leading comment lines, exactly one root section, then trailing comment
		/// lines; AtEnd makes parsing fail if any tokens remain.
		/// </summary>
		public static readonly TokenListParser<Token, SptxDocument> DocumentParser =
			Sequence(
				CommentParser.IgnoreNewLineSeparator().Many(),
				SectionParser,
				CommentParser.IgnoreNewLineSeparator().Many().AtEnd())
			.Select(t =>
				new SptxDocument
				{
					Root = t.Item2,
					CommentsBeforeRoot = t.Item1.ToList(),
					CommentsAfterRoot = t.Item3.ToList()
				});
	}
}
