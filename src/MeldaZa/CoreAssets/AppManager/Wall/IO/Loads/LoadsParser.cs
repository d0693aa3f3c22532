/*
 * Turns a wall loads text into load cases, points and point load assignments with Superpower
 * token-list parsers. The constructor tokenizes the input once. ParseLoadCases, ParsePoints and
 * ParseLoadAssignments each run their section parser over that same token list, starting from its
 * beginning. ParseLoads merges the three results, runs LoadsValidator on the combined model and
 * reports at most one error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LoadKeywords;
using Parsing;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Loads.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using Position = MeldaZa.CoreAssets.AppManager.Wall.IO.Common.Position;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Loads
{
    public sealed class LoadsParser : ILoadsParser
    {
        /// <summary>
        /// The token list produced in the constructor, shared by all three Parse* methods through
        /// its Value.
        /// </summary>
        private readonly ParseResult<TokenList<TokenKind>> tokenListResult;
        private readonly LoadsValidator loadsValidator;

        public LoadsParser(IWallLimits wallLimits, string input)
        {
            // Adds a line break after the last line so that it ends the same way as every other
            // line, which the line-ending parsers below expect.
            input += Environment.NewLine;
            WallTokenizer tokenizer = KeywordProvider.CreateKeywords();
            this.tokenListResult = tokenizer.Tokenize(input);
            this.loadsValidator = new LoadsValidator(wallLimits);
        }

        public ParseResult<Model.Loads> ParseLoads()
        {
            // The three sections are parsed independently, and all three run even if an earlier
            // one fails.
            ParseResult<Model.LoadCases> loadCasesResult = this.ParseLoadCases();
            ParseResult<List<Point>> pointsResult = this.ParsePoints();
            ParseResult<List<LoadAssignment>> loadAssignmentsResult = this.ParseLoadAssignments();

            if (loadCasesResult.IsSuccess && pointsResult.IsSuccess && loadAssignmentsResult.IsSuccess)
            {
                Model.Loads loads = new Model.Loads
                {
                    LoadCases = loadCasesResult.Value,
                    Points = pointsResult.Value,
                    PointLoads = loadAssignmentsResult.Value
                };

                // Validation runs only when all three sections parsed, and only the first
                // validation error's message is kept as the failure.
                var validationResult = this.loadsValidator.Validate(loads);
                return validationResult.IsValid
                    ? ParseResult<Model.Loads>.Success(loads)
                    : ParseResult<Model.Loads>.Failure(validationResult.Errors.First().ErrorMessage);
            }

            // Reports the first non-null error in the order load cases, points, assignments. For
            // example, if points and assignments both fail, only the points error is returned.
            return ParseResult<Model.Loads>.Failure(new[]
            {
                loadCasesResult.Error, pointsResult.Error, loadAssignmentsResult.Error
            }.FirstOrDefault(it => it != null));
        }

        /// <summary>
        /// Runs the load cases parser over the whole token list from the start, so the result does
        /// not depend on other calls.
        /// </summary>
        public ParseResult<LoadCases> ParseLoadCases() =>
            ParseTokenList(loadCasesParser(tokenListResult.Value));

        public ParseResult<List<Point>> ParsePoints() =>
            ParseTokenList(pointsDefinitionParser(tokenListResult.Value));

        public ParseResult<List<LoadAssignment>> ParseLoadAssignments() =>
            ParseTokenList(loadAssignmentsParser(tokenListResult.Value));

        /// <summary>
        /// Converts a Superpower result into ParseResult. On failure, the message comes from
        /// TextHelpers.FormatError and the line and column are copied from the error position.
        /// </summary>
        private static ParseResult<TResult> ParseTokenList<TResult>(TokenListParserResult<TokenKind, TResult> result)
        {
            if (result.HasValue)
            {
                return ParseResult<TResult>.Success(result.Value);
            }

            var error = new Error
            {
                Message = TextHelpers.FormatError(result),
                Position = new Position
                {
                    Line = result.ErrorPosition.Line,
                    Column = result.ErrorPosition.Column
                }
            };
            return ParseResult<TResult>.Failure(error);
        }

        /// <summary>
        /// Heading of the load cases section: zero or more matches of KeywordParser, then the
        /// LOADCASES keyword token, then line breaks. Yields the keyword text.
        /// </summary>
        private static readonly TokenListParser<TokenKind, string> keyword =
            from skippedTokens in CommonParsers.KeywordParser(TokenKind.Keyword, "LOADCASES").Many()
            from keyword in Token.EqualToValue(TokenKind.Keyword, "LOADCASES").Named("keyword LOADCASES")
            from newLines in CommonParsers.NewLinesParser
            select keyword.Span.ToString();

        /// <summary>
        /// The line after the heading holds the self-weight flag as a bool value, followed by line
        /// breaks.
        /// </summary>
        private static readonly TokenListParser<TokenKind, bool> selfWeightParser =
            from optionalSelfWeight in CommonParsers.BoolParser()
            from newLines in CommonParsers.NewLinesParser
            select optionalSelfWeight;

        private static readonly TokenListParser<TokenKind, LoadCaseType> loadCaseType =
            from loadCaseTypeConstant in CommonParsers.EnumParser<LoadCaseType>()
            select loadCaseTypeConstant;

        /// <summary>
        /// A load case label is a Text token with its quotes removed by TextHelpers.Unquote.
        /// </summary>
        private static readonly TokenListParser<TokenKind, string> loadCaseLabelParser =
            from label in Token.EqualTo(TokenKind.Text).Named("load case label")
            select TextHelpers.Unquote(label.Span.ToStringValue());

        /// <summary>
        /// One definition line. The position is read before any token is consumed, so it points at
        /// the start of the line. Then come the load case type constant, the label and one line
        /// break.
        /// </summary>
        private static readonly TokenListParser<TokenKind, LoadCaseDefinition> loadCaseDefinitionParser =
            from filePosition in CommonParsers.PositionParser<TokenKind>()
            from loadCaseType in loadCaseType
            from loadCaseLabel in loadCaseLabelParser
            from _ in CommonParsers.NewLineParser
            select new LoadCaseDefinition
            {
                LoadCaseType = loadCaseType,
                Label = loadCaseLabel,
                FilePosition = filePosition
            };

        /// <summary>
        /// Ends each repeated list of lines: either a line break where a new entry would begin, or
        /// any keyword token such as the next section's heading.
        /// </summary>
        private static readonly TokenListParser<TokenKind, Unit> terminator =
            CommonParsers.NewLineParser
                .Or(Token.EqualTo(TokenKind.Keyword).Value(Unit.Value)).Select(_ => Unit.Value);

        /// <summary>
        /// Combines the heading, the self-weight flag and the definition lines up to the
        /// terminator.
        /// </summary>
        private static readonly TokenListParser<TokenKind, LoadCases> loadCasesParser =
            from keyword in keyword
            from optionalSelfWeight in selfWeightParser
            from loadCaseDefinitions in loadCaseDefinitionParser.Until(terminator)
            select new LoadCases {SelfWeight = optionalSelfWeight, Definitions = loadCaseDefinitions.ToList()};

        /// <summary>
        /// Same heading pattern as for load cases, but for the POINTS keyword.
        /// </summary>
        private static readonly TokenListParser<TokenKind, string> pointsKeyword =
            from skippedTokens in CommonParsers.KeywordParser(TokenKind.Keyword, "POINTS").Many()
            from keyword in Token.EqualToValue(TokenKind.Keyword, "POINTS").Named("keyword POINTS")
            from newLines in CommonParsers.NewLinesParser
            select keyword.Span.ToString();

        /// <summary>
        /// A point number must be an Integer token parsed as a 32-bit int.
        /// </summary>
        private static readonly TokenListParser<TokenKind, int> pointNumber =
            Token.EqualTo(TokenKind.Integer).Apply(Superpower.Parsers.Numerics.IntegerInt32)
                .Named("point number").Select(it => it);

        /// <summary>
        /// Only tokens of kind Decimal are accepted as coordinates.
        /// </summary>
        private static readonly TokenListParser<TokenKind, double> coordinate =
            Token.EqualTo(TokenKind.Decimal).Apply(Superpower.Parsers.Numerics.DecimalDouble).Select(it => it);

        /// <summary>
        /// One point line: position captured first, then the point number, the x and y coordinates,
        /// and finally a token of kind None.
        /// </summary>
        private static readonly TokenListParser<TokenKind, Point> pointsParser =
            from numberResult in CommonParsers.PositionParser<TokenKind>().SelectMany(_ => pointNumber,
                (position, number) => new
                {
                    filePosition = position,
                    pointNumber = number
                })
            from x in coordinate.Named("x coordinate")
            from y in coordinate.Named("y coordinate")
            from __ in Token.EqualTo(TokenKind.None)
            select new Point
            {
                PointNumber = numberResult.pointNumber,
                X = x,
                Y = y,
                FilePosition = numberResult.filePosition
            };

        /// <summary>
        /// POINTS heading followed by point lines until the terminator.
        /// </summary>
        private static readonly TokenListParser<TokenKind, List<Point>> pointsDefinitionParser =
            from keyword in pointsKeyword
            from timesResult in pointsParser.Until(terminator)
            select timesResult.ToList();

        /// <summary>
        /// Same heading pattern again, for the LOADS keyword.
        /// </summary>
        private static readonly TokenListParser<TokenKind, string> loadsKeyword =
            from skippedTokens in CommonParsers.KeywordParser(TokenKind.Keyword, "LOADS").Many()
            from keyword in Token.EqualToValue(TokenKind.Keyword, "LOADS").Named("keyword LOADS")
            from newLines in CommonParsers.NewLinesParser
            select keyword.Span.ToString();

        /// <summary>
        /// Each load component is a Decimal token parsed as double.
        /// </summary>
        private static readonly TokenListParser<TokenKind, double> load =
            Token.EqualTo(TokenKind.Decimal).Apply(Superpower.Parsers.Numerics.DecimalDouble).Select(it => it);

        /// <summary>
        /// One assignment line: position, point number and quoted load case label, then exactly
        /// seven decimals read in the order Px, Py, Pz, Ez, Mx, My, Mz, then a token of kind None.
        /// A missing value fails with that component's name.
        /// </summary>
        private static readonly TokenListParser<TokenKind, LoadAssignment> loadAssignmentParser =
            from numberAndLabelResult in CommonParsers.PositionParser<TokenKind>().SelectMany(position => pointNumber,
                (position, number) => new
                {
                    filePosition = position,
                    pointNumber = number
                }).SelectMany(_ => loadCaseLabelParser,
                (result, label) => new
                {
                    result.filePosition,
                    result.pointNumber,
                    caseLabel = label
                })
            from px in load.Named("Px")
            from py in load.Named("Py")
            from pz in load.Named("Pz")
            from ez in load.Named("Ez")
            from mx in load.Named("Mx")
            from my in load.Named("My")
            from mz in load.Named("Mz")
            from ___ in Token.EqualTo(TokenKind.None)
            select new LoadAssignment
            {
                PointNumber = numberAndLabelResult.pointNumber,
                CaseLabel = numberAndLabelResult.caseLabel,
                Px = px,
                Py = py,
                Pz = pz,
                Ez = ez,
                Mx = mx,
                My = my,
                Mz = mz,
                FilePosition = numberAndLabelResult.filePosition,
            };

        /// <summary>
        /// LOADS heading followed by assignment lines until the terminator.
        /// </summary>
        private static readonly TokenListParser<TokenKind, List<LoadAssignment>> loadAssignmentsParser =
            from keyword in loadsKeyword
            from timesResult in loadAssignmentParser.Until(terminator)
            select timesResult.ToList();
    }
}
