/*
 * Turns wall input text into a token list, skipping C++-style comments, spaces and tabs, and
 * keeping line breaks as NewLine tokens. Tokenize wraps the outcome in a ParseResult, turning a
 * tokenizer ParseException into a failure instead of letting it propagate.
 */
using System;
using Superpower;
using Superpower.Model;
using Superpower.Tokenizers;
using MeldaZa.CoreAssets.AppManager.Wall.IO.Common;

namespace Parsing
{
    internal sealed class WallTokenizer
    {
        /// <summary>
        /// The tokenizer is built once per instance. An empty keyword array makes KeywordSpanParser
        /// throw, and so this constructor throws too.
        /// </summary>
        public WallTokenizer(TokenizerSettings settings) => _tokenizer = CreateTokenizer(settings);

        public ParseResult<TokenList<TokenKind>> Tokenize(string input)
        {
            try
            {
                return ParseResult<TokenList<TokenKind>>.Success(_tokenizer.Tokenize(input));
            }
            catch (ParseException parseException)
            {
                // An empty error position carries no location, so the failure is built without
                // line and column and its Error.Position stays null.
                if (parseException.ErrorPosition.Equals(Superpower.Model.Position.Empty))
                    return ParseResult<TokenList<TokenKind>>.Failure(parseException.Message);

                return ParseResult<TokenList<TokenKind>>.Failure(parseException.Message, parseException.ErrorPosition.Line, parseException.ErrorPosition.Column);
            }
        }
        private static Tokenizer<TokenKind> CreateTokenizer(TokenizerSettings settings)
        {
            // Recognizers are tried in the order added. Listed keywords win over bare words, and a
            // whole number becomes Integer before Decimal is tried. Quoted strings and bare words
            // both yield String tokens.
            return new TokenizerBuilder<TokenKind>().Ignore(Superpower.Parsers.Comment.CPlusPlusStyle)
                                            .Ignore(CommonParsers.BlankParser)
                                            .Match(CommonParsers.NewLineSpanParser, TokenKind.NewLine)
                                            .Match(Superpower.Parsers.QuotedString.CStyle, TokenKind.String, requireDelimiters: true)
                                            .Match(CommonParsers.KeywordSpanParser(settings.AvailableKeywords), TokenKind.KeyWord, requireDelimiters: true)
                                            .Match(Superpower.Parsers.Numerics.IntegerInt32, TokenKind.Integer, requireDelimiters: true)
                                            .Match(Superpower.Parsers.Numerics.DecimalDouble, TokenKind.Decimal, requireDelimiters: true).Match(CommonParsers.WordParser, TokenKind.String, requireDelimiters: true)
                                            .Build();
        }
        private readonly Tokenizer<TokenKind> _tokenizer;
    }
}
