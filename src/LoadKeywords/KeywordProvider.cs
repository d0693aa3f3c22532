/*
 * Builds a WallTokenizer whose settings recognize only the three load section keywords that the
 * public constants also declare.
 */
using Parsing;

namespace LoadKeywords;

internal sealed class KeywordProvider
{
	public const string LoadCasesKeyword = "LOADCASES";

	public const string PointsKeyword = "POINTS";

	public const string LoadsKeyword = "LOADS";

	public static WallTokenizer CreateKeywords()
	{
		TokenizerSettings settings = new TokenizerSettings();
		settings.AvailableKeywords = new string[3]
		{
			"LOADCASES",
			"POINTS",
			"LOADS"
		};
		return new WallTokenizer(settings);
	}
}
