/*
 * Turns load combination text into a LoadCombinations model: the text is tokenized, parsed by a
 * chain of Superpower combinators, then checked by LoadCombinationsValidator against the
 * validation context and wall limits. The grammar reads the COMBINATIONS keyword, a self-weight
 * flag, then a count of service combinations followed by exactly that many definition lines, then
 * the same for ultimate combinations. Tokenizing, parsing and validation failures each come back
 * as a failed ParseResult and are not thrown.
 */
using App.WallModelValidation;
using FluentValidation;
using FluentValidation.Results;
using LoadCombinationSupport;
using Parsing;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;
using MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations.Model;
using MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Validation;
using MeldaZa.CoreAssets.Localizer;
using Superpower;
using Superpower.Parsers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.LoadCombinations
{
    internal sealed class LoadCombinationsParser : ILoadCombinationsProvider
    {
        /// <summary>
        /// Kept only to build a new LoadCombinationsValidator on each successful parse.
        /// </summary>
        private readonly ValidationContext2 _validationContext;
        private readonly IWallLimits _wallLimits;

        public LoadCombinationsParser(ValidationContext2 validationContext, IWallLimits wallLimits)
        {
            _validationContext = validationContext;
            _wallLimits = wallLimits;
        }

        private static readonly TokenListParser<TokenKind, string> LcKeywordCombinations =
            from preceding in CommonParsers.KeywordParser(TokenKind.Keyword, CombinationsTokenizerFactory.CombinationsKeyword).Many()
            from keyword in Token.EqualToValue(TokenKind.Keyword, CombinationsTokenizerFactory.CombinationsKeyword).Named("keyword COMBINATIONS")
            from u in CommonParsers.NewLinesParser
            select keyword.Span.ToString();

        private static readonly TokenListParser<TokenKind, bool> LcOptialySelfWeightTrueFlag =
            from selfWeight in CommonParsers.BoolParser()
            from u in CommonParsers.NewLinesParser
            select selfWeight;

        /// <summary>
        /// Rejects a negative count with a localized message, so Repeat never receives a negative
        /// number; zero is allowed and yields an empty list.
        /// </summary>
        private static readonly TokenListParser<TokenKind, int> LcCountOfDefinitions =
            from count in TokenParserExtensions.Validate(
                    Token.EqualTo(TokenKind.Integer)
                        .Apply(Superpower.Parsers.Numerics.IntegerInt32)
                        .Named("count of combinations"),
                    c => c >= 0,
                    Strings.StringNumberOfLoadCombinationsShouldBeGreaterThanOrEqualToZero)
            from u in CommonParsers.NewLinesParser
            select count;

        private static readonly TokenListParser<TokenKind, string> LcLoadCombinationLabelToken =
            Token.EqualTo(TokenKind.Label)
                .Named("load combination label")
                .Select(column => TextHelpers.Unquote(column.Span.ToStringValue()));

        /// <summary>
        /// Integer tokens are accepted too and read as doubles, so a coefficient written as 1
        /// parses the same as 1.0.
        /// </summary>
        private static readonly TokenListParser<TokenKind, double> LcCoefficientToken =
            Token.EqualTo(TokenKind.Decimal)
                .Or(Token.EqualTo(TokenKind.Integer))
                .Apply(Superpower.Parsers.Numerics.DecimalDouble)
                .Named("coefficient")
                .Select(z => z);

        /// <summary>
        /// The position is taken before the label, so each definition records where its line
        /// starts; AtLeastOnce makes a label with no coefficients a parse error.
        /// </summary>
        private static readonly TokenListParser<TokenKind, CombinationDefinition> LcCombinationDefinition =
            from filePosition in CommonParsers.PositionParser<TokenKind>()
            from label in LcLoadCombinationLabelToken
            from coefficients in LcCoefficientToken.AtLeastOnce()
            from eol in CommonParsers.NewLinesParser
            select new CombinationDefinition
            {
                Label = label,
                Coefficients = coefficients.ToList(),
                FilePosition = filePosition,
            };

        /// <summary>
        /// Counts must match the lines that follow: with a service count of 2, exactly two
        /// definition lines are read before the next token must be the ultimate count, so a third
        /// definition line fails at its label.
        /// </summary>
        private static readonly TokenListParser<TokenKind, Model.LoadCombinations> LocatingForceCashingParser =
            from keyword in LcKeywordCombinations
            from selfWeight in LcOptialySelfWeightTrueFlag
            from serviceCount in LcCountOfDefinitions
            from serviceDefinitions in LcCombinationDefinition.Repeat(serviceCount)
            from ultimateCount in LcCountOfDefinitions
            from ultimateDefinitions in LcCombinationDefinition.Repeat(ultimateCount)
            select new Model.LoadCombinations()
            {
                SelfWeight = selfWeight,
                ServiceDefinitions = new List<CombinationDefinition>(serviceDefinitions),
                UltimateDefinitions = new List<CombinationDefinition>(ultimateDefinitions),
            };

        public ParseResult<Model.LoadCombinations> LoadCombinations(string input)
        {
            // The line parsers each end with CommonParsers.NewLinesParser, so the extra line break
            // lets a final line with no line break of its own still parse.
            input += Environment.NewLine;

            var tokenResult = CombinationsTokenizerFactory.CreateTokenizer().Tokenize(input);

            if (!tokenResult.IsSuccess)
            {
                // Tokenizer errors are passed through unchanged, before any parsing is tried.
                return ParseResult<Model.LoadCombinations>.Failure(tokenResult.Error);
            }

            var parseResult = LocatingForceCashingParser(tokenResult.Value);

            if (parseResult.HasValue)
            {
                // Validation runs only on a parsed model, so structural errors are always reported
                // ahead of range or limit errors.
                var validResult = new LoadCombinationsValidator(_validationContext, _wallLimits).Validate(parseResult.Value);
                if (validResult.IsValid)
                {
                    return ParseResult<Model.LoadCombinations>.Success(parseResult.Value);
                }
                else
                {
                    // Only the first validation error is returned, as a message with no position.
                    return ParseResult<Model.LoadCombinations>.Failure(validResult.Errors.First().ErrorMessage);
                }
            }
            else
            {
                // Grammar failures are turned into a formatted message plus the line and column
                // where Superpower stopped.
                return ParseResult<Model.LoadCombinations>.Failure(new Error
                {
                    Message = TextHelpers.FormatError<TokenKind, Model.LoadCombinations>(parseResult),
                    Position = new Position
                    {
                        Line = parseResult.ErrorPosition.Line,
                        Column = parseResult.ErrorPosition.Column,
                    },
                });
            }
        }
    }
}
