namespace Parsing
{
    /// <summary>
    /// Settings for building the tokenizer.
    /// </summary>
    internal sealed class TokenizerSettings
    {
        /// <summary>
        /// Used as keywords
        /// </summary>
        public string[] AvailableKeywords { get; set; }
    }
}
