namespace MeldaZa.CoreAssets.Licensing
{
    using cj;

    /// <summary>
    /// The feature information a licence was activated with.
    /// </summary>
    public sealed class ActivationRecord
    {
        private readonly FeatureInfo featureInfo;

        internal ActivationRecord(FeatureInfo featureInfo)
        {
            this.featureInfo = featureInfo;
        }

        internal FeatureInfo uyl()
        {
            return featureInfo;
        }
    }
}
