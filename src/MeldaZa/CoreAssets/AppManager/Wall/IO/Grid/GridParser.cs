/*
 * Turns grid text into a Grid model in three stages: tokenizing with a grid-specific tokenizer,
 * matching the tokens against a Superpower token-list grammar, then checking the model with
 * GridValidator. The grammar reads the GRID keyword, then a non-negative count of vertical lines
 * followed by that many label/location lines, then the same pair for horizontal lines. A failure
 * at any stage ends the parse and comes back as a failed ParseResult, and only the first
 * validation error is reported.
 */
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Grid.Model;
using static MeldaZa.CoreAssets.AppManager.Wall.IO.Common.CommonParsers;
using MeldaZa.CoreAssets.Localizer;
using FluentValidation.Results;
using System.Linq;
using GridKeywords;
using Parsing;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Grid
{
    public sealed class GridParser : ParserBase
    {
        /// <summary>
        /// Returns success only when tokenizing, grammar matching and validation all pass, and each
        /// failing stage stops the later ones from running.
        /// </summary>
        public ParseResult<Model.Grid> Parse(string text)
        {
            var gr = tokenizer.Tokenize(text);

            if (!gr.IsSuccess)
            {
                // Tokenizer errors are passed on as they are, so their message and position are
                // whatever the tokenizer reported.
                return ParseResult<Model.Grid>.Failure(gr.Error);
            }

            var result = GridDefinitionParser.Invoke(gr.Value);

            // HasValue is false when the grammar could not match, for example a missing GRID
            // keyword or a negative count.
            if (result.HasValue)
            {
                // A new validator is built on each call, and it applies the label-uniqueness,
                // location-uniqueness (within 0.001), label-length (at most 20) and per-direction
                // count rules to both line arrays.
                var validator = new GridValidator();
                var validationResult = validator.Validate(result.Value);

                // Only the first validation message is returned; these messages carry the
                // offending line's FilePosition inside their text, not as a separate position.
                return validationResult.IsValid ?
                    ParseResult<Model.Grid>.Success(result.Value) :
                    ParseResult<Model.Grid>
                        .Failure(
                            validationResult.Errors.First().ErrorMessage);
            }
            else
            {
                // For grammar failures the message comes from TextHelpers.FormatError and the line
                // and column are copied from the parse result's error position.
                return ParseResult<Model.Grid>.Failure(
                    new Error
                    {
                        Message = TextHelpers.FormatError(result),
                        Position = new Common.Position
                        {
                            Line = result.ErrorPosition.Line,
                            Column = result.ErrorPosition.Column
                        }
                    });
            }
        }


        #region fields and properties
        /// <summary>
        /// Each GridParser instance gets its own tokenizer built from the grid keyword settings.
        /// </summary>
        private readonly WallTokenizer tokenizer =
            GridKeywordSettingsFactory.CreateGridSettings();

        /// <summary>
        /// Gets a value indicating the grid identifier.
        /// </summary>
        public static string GridKeyword =
            "GRID";

        /// <summary>
        /// Gets the grid keyword parser.
        /// </summary>
        public static TokenListParser<TokenKind, string> KeywordParser =
            (from _ in CommonParsers.KeywordParser<TokenKind>(TokenKind.Keyword, GridKeyword).Many()
             from grid in Token.EqualToValue(TokenKind.Keyword, GridKeyword).Named("keyword GRID")
             select grid.Span.ToString());

        /// <summary>
        /// Gets the grid count parser.
        /// </summary>
        public static TokenListParser<TokenKind, int> CountParser =
            (from _ in CommonParsers.NewLinesParser
             from count in
                   Token.EqualTo(TokenKind.Integer)
                       .Apply(Superpower.Parsers.Numerics.IntegerInt32)
                       .Named("count of grid lines")
                       .Validate(
                           c => c >= 0,
                           Strings.StringNumberOfGridLinesShouldBeGreaterThanOrEqualToZero)
             select count);

        /// <summary>
        /// Gets the grid line label parser.
        /// </summary>
        public static TokenListParser<TokenKind, string> LabelParser =
            (from label in
                   Token.EqualTo(TokenKind.QuotedString)
                       .Or(Token.EqualTo(TokenKind.Integer))
                       .Or(Token.EqualTo(TokenKind.Number))
                       .Named("label of grid line")
             select TextHelpers.Unquote(label.Span.ToString()));

        /// <summary>
        /// Gets the grid line location parser.
        /// </summary>
        public static TokenListParser<TokenKind, double> LocationParser =
            (from location in
                   Token.EqualTo(TokenKind.Number)
                       .Apply(Superpower.Parsers.Numerics.DecimalDouble)
                       .Named("location of grid line")
             select location);

        /// <summary>
        /// Gets the grid line parser.
        /// </summary>
        public static TokenListParser<TokenKind, Model.GridLine> GridLineParser =
            from _ in CommonParsers.NewLinesParser
            from filePosition in CommonParsers.PositionParser<TokenKind>()
            from label in LabelParser
            from location in LocationParser
            select new Model.GridLine
            {
                // Label holds the text of a quoted-string, integer or number token, passed through
                // TextHelpers.Unquote, so an integer token 3 yields the label "3".
                Label = label,
                Location = location,
                FilePosition = filePosition
            };

        /// <summary>
        /// Gets the grid parser.
        /// </summary>
        public static TokenListParser<TokenKind, Model.Grid> GridDefinitionParser =
            (from grid in KeywordParser
             from verticalCount in CountParser
             from verticalLines in
                GridLineParser.Repeat(verticalCount)
             from horizontalCount in CountParser
             from horizontalLines in
                GridLineParser.Repeat(horizontalCount)
             select new Model.Grid
             {
                 // Repeat uses the count just parsed, so counts 2 then 1 read two vertical lines
                 // and then one horizontal line, and a count of 0 reads no lines for that
                 // direction.
                 VerticalLines = verticalLines,
                 HorizontalLines = horizontalLines,
             });
    }
    #endregion
}
