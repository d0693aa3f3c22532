/*
 * Builds the tokenizer for load combination text, with COMBINATIONS as its only keyword; each call
 * returns a new tokenizer.
 */
using Parsing;

namespace LoadCombinationSupport
{
    internal sealed class CombinationsTokenizerFactory
    {
        public const string CombinationsKeyword = "COMBINATIONS";

        public static WallTokenizer CreateTokenizer()
        {
            var lexer = new TokenizerSettings
            {
                AvailableKeywords = new string[] { CombinationsKeyword },
            };
            return new WallTokenizer(lexer);
        }
    }
}
