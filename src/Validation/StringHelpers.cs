/*
 * Collects ordinal, case-insensitive string comparisons and the quoting rules for SPTX string
 * values. Quote escapes backslashes and double quotes, then wraps the result in quotes unless it
 * already reads as a bare identifier that is not a reserved word. Unquote strips the outer quotes
 * and unescapes what is inside. ExtractComment removes a leading // marker.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MeldaZa.CoreAssets.DataExchange.SPTX.Parser;
using Superpower;
using Superpower.Model;

namespace Validation
{
	internal static class StringHelpers
	{
		private static readonly Regex SingleLineCommentRegex = new Regex( @"^\/\/(.*)$" );

		private static readonly char[] EscapableStringSymbols = { '\\' , '"' };

		/// <summary>
		/// Checks that the collection contains an element considering the case insensitivity
		/// </summary>
		/// <param name="collection">The collection</param>
		/// <param name="element">The element</param>
		/// <returns></returns>
		public static bool ContainsIgnoreCase( this ICollection<string> collection , string element )
		{
			// Null elements compare like any other value, so a null element matches a null
			// argument.
			return collection.Any( e => EqualsIgnoreCase( e , element ) );
		}

		public static bool StartsWithIgnoreCase( this string text , string item )
		{
			return text.StartsWith( item , System.StringComparison.OrdinalIgnoreCase );
		}

		public static int IndexOfIgnoreCase( this string text , string item )
		{
			return text.IndexOf( item , System.StringComparison.OrdinalIgnoreCase );
		}

		public static bool EqualsOrdinal( this string left , string right )
		{
			return string.Equals( left , right , System.StringComparison.Ordinal );
		}

		public static bool EqualsIgnoreCase( this string left , string right )
		{
			return string.Equals( left , right , System.StringComparison.OrdinalIgnoreCase );
		}

		/// <summary>
		/// Removes leading and ending quotes mark (") if the string is quoted.
		/// </summary>
		/// <returns></returns>
		public static string Unquote( this string text )
		{
			// The text is trimmed first, so surrounding whitespace is lost even when no quotes are
			// removed. A null argument throws here.
			text = text.Trim();
			if ( text.Length >= 2 ) {
				char firstChar = text.First();
				// Text that does not begin with a double quote comes back trimmed but otherwise
				// unchanged. Strings shorter than two characters are never unescaped.
				if ( firstChar != '"' ) {
					return text;
				}

				// For example, the text "a\"b" loses its outer quotes to give a\"b, which
				// unescapes to a"b.
				text = text.Substring( 1 , text.Length - 2 );
				text = UnescapeSpecialSymbols( text );
			}

			return text;
		}

		/// <summary>
		/// Converts the string to a new spReport document compatible string
		/// </summary>
		/// <param name="text"></param>
		public static string Quote( string text )
		{
			string escapedText = EscapeSpecialSymbols( text ?? string.Empty );
			// IsQuoted here means the text can stand unquoted. So hello is returned as is, while
			// hello world, BLOCK and the empty string all get wrapped in quotes.
			return IsQuoted( escapedText ) ? escapedText : WrapInQuotes( escapedText );
		}

		/// <summary>
		/// Returns the text after a leading "//" comment sign. Returns the text argument
		/// if there is no such sign.
		/// </summary>
		/// <returns></returns>
		public static string ExtractComment( this string text )
		{
			Match matchResult = SingleLineCommentRegex.Match( text );
			// Group 1 is everything after the two slashes, so "// note" gives " note" with its
			// leading space kept.
			return !matchResult.Success ? text : matchResult.Groups[ 1 ].Value;
		}

		private static string WrapInQuotes( string text )
		{
			return "\"" + text + "\"";
		}

		private static string UnescapeSpecialSymbols( string text )
		{
			if ( string.IsNullOrWhiteSpace( text ) ) {
				return text;
			}

			StringBuilder builder = null;
			// The scan runs right to left over each pair (i, i+1), so removing a character never
			// shifts positions still to be visited. When text[i] is a backslash and text[i+1] is a
			// backslash or quote, the backslash at i is dropped and i skips one more. So a\\b
			// becomes a\b rather than losing both backslashes.
			for ( int i = text.Length - 2 ; i >= 0 ; i-- ) {
				if ( text[ i + 1 ] != EscapableStringSymbols[ 0 ] && text[ i + 1 ] != EscapableStringSymbols[ 1 ] ) {
					continue;
				}

				if ( text[ i ] != '\\' ) {
					continue;
				}

				if ( builder == null ) {
					builder = new StringBuilder( text );
				}

				builder.Remove( i , 1 );
				i--;
			}

			return builder == null ? text : builder.ToString();
		}

		private static string EscapeSpecialSymbols( string text )
		{
			var symbols = new[] { @"\" , "\"" };
			string escapedText = text;
			foreach ( string symbol in symbols ) {
				string escapedSymbol = "\\" + symbol;
				// Backslashes are escaped before quotes. In the reverse order, the backslash added
				// for each quote would be doubled, and a"b would end up as a\\"b instead of a\"b.
				escapedText = escapedText.Replace( symbol , escapedSymbol );
			}

			return escapedText;
		}

		private static bool IsQuoted( string text )
		{
			// AtEnd makes the identifier parser succeed only when it consumes the whole text.
			return CommonParsers.IdentifierTextParser.AtEnd()( new TextSpan( text ) ).HasValue && !IsKeyword( text );
		}

		private static bool IsKeyword( string text )
		{
			// Reserved words match case-insensitively, so block and True are also treated as
			// keywords.
			return SptxKeywords.ReservedWords.Any( w => EqualsIgnoreCase( w , text ) );
		}
	}
}
