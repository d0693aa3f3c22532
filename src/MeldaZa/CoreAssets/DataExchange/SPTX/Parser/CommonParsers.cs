/*
 * Supplies shared Superpower parsers: a text parser for identifier spans, and a token-list parser
 * that reports where the next token sits without consuming it.
 */
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using Superpower;
using Superpower.Model;
using Superpower.Parsers;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
	/// <summary>
	/// Common parsers used through the library
	/// </summary>
	internal static class CommonParsers
	{
		/// <summary>
		/// The matched span starts with a letter or underscore, followed by any mix of letters,
		/// digits and _ - ( ) . characters. So a_b-1(x).y matches, while 1abc does not.
		/// </summary>
		public static readonly TextParser<TextSpan> IdentifierTextParser = Span.MatchedBy(
			Character.Letter.Or( Character.EqualTo( '_' ) )
				.IgnoreThen( Character.LetterOrDigit.Or( Character.In( '_' , '-' , '(' , ')' , '.' ) ).Many() ) );

		public static TokenListParser<Token, FilePosition> GetFilePositionParser()
		{
			return tokens => {
				if ( !tokens.Any() ) {
					// Input with no tokens yields position (0, 0) instead of failing.
					return TokenListParserResult.Value<Token , FilePosition>( new FilePosition( 0 , 0 ) , tokens , tokens );
				}

				Token<Token> token = tokens.First();
				var value = new FilePosition( token.Position.Line , token.Position.Column );
				// Because the input is returned as the remainder, nothing is consumed, and the
				// parser can run just before another one to capture its start position.
				return TokenListParserResult.Value<Token , FilePosition>( value , tokens , tokens );
			};
		}
	}
}
