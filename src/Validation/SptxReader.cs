/*
 * Turns SPTX text into a validated SptxDocument. The text is tokenized, parsed by
 * StructureParsers.DocumentParser and then checked by TreeValidator. A parse failure becomes a
 * ParseException that names the unexpected token and the expected ones.
 */
using System;
using System.Linq;
using Sptx.Documents;
using SptxLoading;
using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using MeldaZa.CoreAssets.DataExchange.SPTX.Parser;
using Superpower.Model;

namespace Validation
{
	internal sealed class SptxReader
	{
		public SptxDocument Parse( string text )
		{
			// A newline is appended so the last line ends with a newline token even when the input
			// has no trailing line break.
			TokenList<Token> tokenList = SptxTokenizer.Tokenize( text + Environment.NewLine );
			TokenListParserResult<Token, SptxDocument> result = StructureParsers.DocumentParser( tokenList );
			if ( !result.HasValue ) {
				Token<Token> remainder = result.Remainder.FirstOrDefault();
				string tokenString = remainder.Kind.ToString().ToLowerInvariant();
				string tokenText = remainder.HasValue ? remainder.ToStringValue() : string.Empty;
				// A newline token is shown by its kind alone, as in "Unexpected newline, expected
				// …". Other tokens also show their text in backticks.
				string errorToken = remainder.Kind == Token.NewLine ? tokenString : tokenString + " `" + tokenText + "`";
				string expectedTokens = string.Join( " or " , result.Expectations ?? Array.Empty<string>() );
				string errorMsg = $"Unexpected {errorToken}, expected {expectedTokens}";
				var errorPosition = new FilePosition( result.ErrorPosition.Line , result.ErrorPosition.Column );
				throw new ParseException( errorMsg, errorPosition );
			}
			
			TreeValidator.Validate( result.Value );
			return result.Value;
		}
	}
}
