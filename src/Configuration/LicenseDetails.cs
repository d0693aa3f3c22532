/*
 * Holds a license type, a feature mask and a product. Getters for type and mask are public, but
 * every setter is internal, so only this assembly fills it. The product has no getter here. Until
 * set, the mask is 0 and the product is null.
 */
namespace Configuration
{
    using MeldaZa.CoreAssets.Licensing;

    public sealed class LicenseDetails
    {
        private LicenseType licenseType;
        private uint featureMask;
        private ProductIdentity product;

        public LicenseType GetLicenseType()
        {
            return this.licenseType;
        }

        internal void SetLicenseType(LicenseType value)
        {
            this.licenseType = value;
        }

        public uint GetFeatureMask()
        {
            return this.featureMask;
        }

        internal void SetFeatureMask(uint value)
        {
            this.featureMask = value;
        }

        internal void SetProduct(ProductIdentity value)
        {
            this.product = value;
        }
    }
}
