using Parsing;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;
using System;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.IO.Common
{
    public static class CommonParsers
    {
        /// <summary>
        /// a success if the lexed string (quotes removed) is a name of the given enum
        /// </summary>
        /// <typeparam name="TKeyword"></typeparam>
        /// <returns></returns>
        public static TokenListParser<TokenKind, TKeyword> EnumParser<TKeyword>()
        {
            // Enum names are the expectations, so a failure lists every accepted keyword.
            var expectations = Enum.GetNames(typeof(TKeyword));

            return input =>
            {
                // Only string tokens are accepted; a bare keyword token never matches here.
                var token = input.ConsumeToken();
                if (token.HasValue && token.Value.Kind == TokenKind.String
                    && TryParseEnum(TextHelpers.Unquote(token.Value.Span.ToStringValue()), out TKeyword result))
                {
                    return TokenListParserResult.Value(result, input, token.Remainder);
                }

                // On failure the input is returned unconsumed, so alternatives can still try this
                // token.
                return TokenListParserResult.Empty<TokenKind, TKeyword>(input, expectations);
            };
        }
        /// <summary>
        /// a success if lexed integer is 0 or 1
        /// </summary>
        /// <returns></returns>
        public static TokenListParser<TokenKind, bool> BoolParser()
        {
            // Only the integer tokens 0 and 1 count; any other integer fails with these
            // expectations.
            var expectations = new string[] { "0", "1" };

            return input =>
            {
                var token = input.ConsumeToken();
                if (token.HasValue && token.Value.Kind == TokenKind.Integer
                    && TryParseBoolean(int.Parse(token.Value.Span.ToStringValue()), out bool result))
                {
                    return TokenListParserResult.Value(result, input, token.Remainder);
                }

                return TokenListParserResult.Empty<TokenKind, bool>(input, expectations);
            };
        }
        /// <summary>
        /// a success for any token that is not of the given kind
        /// </summary>
        public static TokenListParser<T, Token<T>> KindParser<T>(T kind)
        {
            var expectations = new string[] { "non " + kind.ToString().ToLower() };

            return input =>
            {
                var token = input.ConsumeToken();
                // Succeeds on anything except the given kind, which makes it useful for skipping
                // to a delimiter.
                if (token.HasValue && !token.Value.Kind.Equals(kind))
                {
                    // The consume result is returned as is, so the token is consumed and its
                    // remainder is kept.
                    return token;
                }

                return TokenListParserResult.Empty<T, Token<T>>(input, expectations);
            };
        }
        /// <summary>
        /// a success for any token that is not the given kind with the given value
        /// </summary>
        public static TokenListParser<T, Token<T>> KeywordParser<T>(T kind, string value)
        {
            var expectations = new string[] { "non " + value };

            return input =>
            {
                var token = input.ConsumeToken();
                // A token passes if its kind differs or its text differs; only the exact kind and
                // value pair stops it.
                if (token.HasValue && (!token.Value.Kind.Equals(kind) || !string.Equals(value, token.Value.ToStringValue())))
                {
                    return token;
                }

                return TokenListParserResult.Empty<T, Token<T>>(input, expectations);
            };
        }
        #region Position
        /// <summary>
        /// Gets the first token position, or the start of file position if tokenlist is empty
        /// </summary>
        public static TokenListParser<TKind, Position> PositionParser<TKind>() => new TokenListParser<TKind, Position>(tokens => tokens.Any()
                ? TokenListParserResult.Value(new Position() { Line = tokens.First().Position.Line, Column = tokens.First().Position.Column }, tokens, tokens)
                : TokenListParserResult.Value(Position.Origin, tokens, tokens));
        #endregion
        /// <summary>
        /// matches the first of the given keywords (TextParser<TextSpan>)
        /// </summary>
        /// <param name="keywords"></param>
        /// <returns></returns>
        public static TextParser<TextSpan> KeywordSpanParser(params string[] keywords)
        {
            // An empty list would make a parser that can never match, so it is rejected when
            // built.
            if (keywords.Length == 0)
            {
                throw new InvalidOperationException("At least one keyword must be provided");
            }

            string[] expectations = keywords;

            return input =>
            {
                // Keywords are tried in the given order and the first match wins, so a keyword
                // that is a prefix of another must come after it.
                foreach (var keyword in keywords)
                {
                    var result = Superpower.Parsers.Span.EqualTo(keyword)(input);
                    if (result.HasValue)
                    {
                        var remainder = result.Remainder;
                        // The span covers only the matched keyword text, from the start of input
                        // to the remainder.
                        return Result.Value(input.Until(remainder), input, remainder);
                    }
                }

                return Result.Empty<TextSpan>(input, expectations);
            };
        }
        /// <summary>
        /// Matches exactly one new line token and drops its value.
        /// </summary>
        public static TokenListParser<TokenKind, Unit> NewLineParser = from token in Token.EqualTo(TokenKind.NewLine).Named("new line")
                                                                       select Unit.Value;
        /// <summary>
        /// One or more consecutive new lines count as a single separator.
        /// </summary>
        public static TokenListParser<TokenKind, Unit> NewLinesParser = from _ in NewLineParser.AtLeastOnce().Named("new line")
                                                                        select Unit.Value;
        /// <summary>
        /// Only spaces and tabs; new lines are tokens and must not be ignored.
        /// </summary>
        public static readonly TextParser<char> BlankParser = Character.In(' ', '\t');
        /// <summary>
        /// Matches "\r\n" or a lone "\n", whatever the platform line ending.
        /// </summary>
        public static readonly TextParser<TextSpan> NewLineSpanParser = Superpower.Parsers.Span.EqualTo("\r\n").Try().Or(Superpower.Parsers.Span.EqualTo("\n"));
        /* BELOW PARSERS are TextLevel Parsers*/
        public static readonly TextParser<string> WordParser = (from start in Character.ExceptIn('"', ' ', '\n', '\r', '\t').AtLeastOnce()
                                                                select new string(start));
        #region Private Helper Functions
        /// <summary>
        /// Tries to parse a keyword, encapsulates Enum.IsDefined and Enum.Parse calls. Helper function used for return value in Parser Extension
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parsedWord"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool TryParseEnum<T>(string parsedWord, out T result)
        {
            result = default(T);
            // IsDefined is case sensitive, so the text must match the enum name exactly; numeric
            // text is not a name and fails.
            bool isStarField = Enum.IsDefined(typeof(T), parsedWord);
            if (isStarField == false) return false;
            result = (T)Enum.Parse(typeof(T), parsedWord);
            return true;
        }
        /// <summary>
        /// Tries to parse a boolean, helper function used for return value in Parser Extension
        /// </summary>
        /// <param name="parsedWord"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        private static bool TryParseBoolean(int parsedWord, out bool result)
        {
            result = default(bool);

            // Values other than 0 or 1 are rejected rather than treated as true.
            if (parsedWord != 0 && parsedWord != 1) return false;
            result = parsedWord == 1;
            return true;
        }
        #endregion
    }
}
