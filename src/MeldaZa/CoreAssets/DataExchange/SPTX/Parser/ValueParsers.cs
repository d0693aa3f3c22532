/*
 * Turns single SPTX tokens into typed Value objects that carry the position where each token
 * starts. Each parser reads the position first and then consumes one token of its kind.
 * valueParser combines all five into one parser with the common result type Value, so callers can
 * read any cell or property value without knowing its kind in advance.
 */
using Superpower;
using Superpower.Parsers;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model.Values;
using Sptx.ValueTypes;
using Validation;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
    internal static class ValueParsers
    {
        /// <summary>
        /// Upcasts a parser's result to Value so that parsers of different result types can be
        /// combined by OneOf.
        /// </summary>
        private static TokenListParser<Token, Value> AsValue<T>(this TokenListParser<Token, T> parser) where T : Value =>
            parser.Cast<Token, T, Value>();

        /// <summary>
        /// Both quoted strings and bare identifiers become strings. The token text still holds its
        /// quotes, which StringHelpers.Unquote is applied to.
        /// </summary>
        public static readonly TokenListParser<Token, StringValue> stringParser =
            from position in CommonParsers.GetFilePositionParser()
            from value in Superpower.Parsers.Token.EqualTo(Token.String).Or(Superpower.Parsers.Token.EqualTo(Token.Symbol))
            select new StringValue(StringHelpers.Unquote(value.ToStringValue()), position);

        public static readonly TokenListParser<Token, IntegerValue> integerParser =
            from position in CommonParsers.GetFilePositionParser()
            from value in Superpower.Parsers.Token.EqualTo(Token.Integer).Apply(Superpower.Parsers.Numerics.IntegerInt32)
            select new IntegerValue(value, position);

        public static readonly TokenListParser<Token, EmptyValue2> emptyParser =
            from position in CommonParsers.GetFilePositionParser()
            from value in Superpower.Parsers.Token.EqualTo(Token.EmptyValue)
            select new EmptyValue2(position);

        public static readonly TokenListParser<Token, DoubleValue> doubleParser =
            from position in CommonParsers.GetFilePositionParser()
            from value in Superpower.Parsers.Token.EqualTo(Token.Double).Apply(Superpower.Parsers.Numerics.DecimalDouble)
            select new DoubleValue(value, position);

        public static readonly TokenListParser<Token, BooleanValue> booleanParser =
            from position in CommonParsers.GetFilePositionParser()
            from value in Superpower.Parsers.Token.EqualTo(Token.Boolean)
            select new BooleanValue(System.Boolean.Parse(value.ToStringValue()), position);

        /// <summary>
        /// Each alternative expects a different token kind, so for a given token at most one of
        /// them can match.
        /// </summary>
        public static readonly TokenListParser<Token, Value> valueParser =
            Parse.OneOf(
                stringParser.AsValue(),
                integerParser.AsValue(),
                emptyParser.AsValue(),
                doubleParser.AsValue(),
                booleanParser.AsValue());
    }
}
