/*
 * Splits SPTX source text into Superpower tokens: newlines, comments, the keywords BLOCK, TABLE
 * and END, integers, doubles, quoted strings, booleans, the "--" empty marker and identifiers.
 * Spaces and tabs are skipped, but newlines are kept as tokens. The tokenizer is built once and
 * shared, and Tokenize is the single entry point. If any part of the text matches no rule,
 * Tokenize throws a ParseException that names the failing word and gives its line and column.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using Superpower.Tokenizers;
using SptxLoading;
using FilePosition = MeldaZa.CoreAssets.DataExchange.SPTX.Model.FilePosition;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
    public static class SptxTokenizer
    {
        private static readonly TextParser<char> Whitespace =
            Character.In(' ', '\t');

        /// <summary>
        /// Try lets "\r" backtrack when "\r\n" does not follow, so the plain "\n" branch can still
        /// be tried.
        /// </summary>
        private static readonly TextParser<TextSpan> NewLine =
            Superpower.Combinators.Or(Superpower.Combinators.Try(Span.EqualTo("\r\n")),
                                      Span.EqualTo("\n"));

        private static readonly TextParser<TextSpan> Boolean =
            Superpower.Combinators.Or(Span.EqualToIgnoreCase("true"),
                                      Span.EqualToIgnoreCase("false"));

        /// <summary>
        /// Reads one character inside quotes: \" becomes a quote and \\ becomes a backslash. Any
        /// other character except a quote is kept as it is, so \n stays as two characters.
        /// </summary>
        private static readonly TextParser<char> StringCharacter =
            Superpower.Combinators.Or(
                Superpower.Combinators.Or(
                    Superpower.Combinators.Try(Span.EqualTo(@"\""").Value('"')),
                    Superpower.Combinators.Try(Span.EqualTo(@"\\").Value('\\'))),
                Character.ExceptIn('"'));

        /// <summary>
        /// The tokenizer keeps the whole matched span as the token text, quotes included, so the
        /// string built here only decides how far the token reaches.
        /// </summary>
        private static readonly TextParser<string> String =
            from _ in Character.EqualTo('"')
            from chars in StringCharacter.Many()
            from __ in Character.EqualTo('"')
            select new string(chars);

        private static readonly Tokenizer<Token> _tokenizer = CreateTokenizer();

        public static TokenList<Token> Tokenize(string source)
        {
            var tokenizationResult = _tokenizer.TryTokenize(source);
            if (!tokenizationResult.HasValue)
            {
                var whitespaces = new Regex(@"\s");
                // The rest of the input is split on whitespace and the first piece is reported, so
                // a remainder of "@x 5" is reported as `@x`.
                var unrecognizedToken = whitespaces.Split(tokenizationResult.Remainder.ToStringValue()).FirstOrDefault() ?? string.Empty;
                var pos = new FilePosition(tokenizationResult.ErrorPosition.Line, tokenizationResult.ErrorPosition.Column);
                throw new SptxLoading.ParseException($"Unrecognized token `{unrecognizedToken}`", pos);
            }

            return tokenizationResult.Value;
        }

        /// <summary>
        /// Rules are tried in the order they are registered, so the keywords, booleans and "--"
        /// come before the identifier rule and "end" becomes End rather than Symbol. The rules
        /// marked true must be followed by a delimiter, so "3.5" cannot be taken as the integer 3
        /// and then fall through to the double rule. Comment here is Superpower's comment parser,
        /// not the model class.
        /// </summary>
        private static Tokenizer<Token> CreateTokenizer() =>
            new TokenizerBuilder<Token>()
                .Ignore(Whitespace)
                .Match(NewLine, Token.NewLine)
                .Match(Comment.CPlusPlusStyle, Token.Comment)
                .Match(Span.EqualToIgnoreCase("BLOCK"), Token.Block, true)
                .Match(Span.EqualToIgnoreCase("TABLE"), Token.Table, true)
                .Match(Span.EqualToIgnoreCase("END"), Token.End, true)
                .Match(Superpower.Parsers.Numerics.IntegerInt32, Token.Integer, true)
                .Match(Superpower.Parsers.Numerics.DecimalDouble, Token.Double, true)
                .Match(String, Token.String, true)
                .Match(Boolean, Token.Boolean, true)
                .Match(Span.EqualToIgnoreCase("--"), Token.EmptyValue, true)
                .Match(CommonParsers.IdentifierTextParser, Token.Symbol, true)
                .Build();
    }
}
