using Superpower;
using Superpower.Model;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Parser
{
	/// <summary>
	/// Parses tokens from a text, which actually produce keywords.
	/// SPTX-specific keywords are BLOCK, TABLE and END.
	/// </summary>
	internal static class KeywordParsers
	{
		// "BLOCK"
		public static readonly TokenListParser<Token , Unit> BlockParser = Superpower.Parsers.Token.EqualTo( Token.Block ).Select( token => new Unit() );

		// "TABLE"
		public static readonly TokenListParser<Token , Unit> TableParser = Superpower.Parsers.Token.EqualTo( Token.Table ).Select( token => new Unit() );

		// "END"
		public static readonly TokenListParser<Token , Unit> EndParser = Superpower.Parsers.Token.EqualTo( Token.End ).Select( token => new Unit() );
	}
}
