/*
 * Holds seven process-wide boolean switches that are read-only once the type is initialized. The
 * static constructor sets every one to false, so each flag reads false for the whole run, and
 * changing a flag means editing its assignment there.
 */
using System.Diagnostics.CodeAnalysis;

namespace Internal
{
    internal static class FeatureFlags
    {
        public static readonly bool FeatureOne;
        public static readonly bool FeatureTwo;
        public static readonly bool FeatureThree;
        public static readonly bool FeatureFour;
        public static readonly bool FeatureFive;
        public static readonly bool FeatureSix;
        public static readonly bool FeatureSeven;

        /// <summary>
        /// The attribute silences the analysis rule that prefers inline field initializers over a
        /// static constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static FeatureFlags()
        {
            FeatureOne = false;
            FeatureTwo = false;
            FeatureThree = false;
            FeatureFour = false;
            FeatureFive = false;
            FeatureSix = false;
            FeatureSeven = false;
        }
    }
}
