using System.Collections.Generic;

namespace Validation
{
	/// <summary>
	/// This class contains some constants and lists of some constants
	/// </summary>
	internal static class SptxKeywords
	{
		public const string BlockKeyword = "BLOCK";

		public const string TableKeyword = "TABLE";

		public const string EndKeyword = "END";

		public const string CommentMarker = "--";

		public const string TrueLiteral = "true";

		public const string FalseLiteral = "false";

		/// <summary>
		/// Text matching any of these, ignoring case, is always quoted when written, so it cannot
		/// be read back as a keyword.
		/// </summary>
		public static readonly List<string> ReservedWords = new List<string>
		{
			BlockKeyword , TableKeyword , EndKeyword , CommentMarker , TrueLiteral , FalseLiteral
		};
	}
}
