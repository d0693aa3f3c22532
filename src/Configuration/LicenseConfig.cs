/*
 * Holds a primary product identity and a separate list of further products used for license
 * lookups; callers can modify that list directly.
 */
using System.Collections.Generic;

namespace Configuration
{
    public sealed class LicenseConfig
    {
        private ProductIdentity _primary;
        private readonly List<ProductIdentity> _products = new List<ProductIdentity>();

        /// <summary>
        /// Only additionalFeatures go into the product list; the primary is stored separately, and
        /// AddRange throws if additionalFeatures is null.
        /// </summary>
        public LicenseConfig(ProductIdentity mainFeature, ProductIdentity[] additionalFeatures)
        {
            SetPrimary(mainFeature);
            GetProducts().AddRange((IEnumerable<ProductIdentity>) additionalFeatures);
        }

        public List<ProductIdentity> GetProducts()
        {
            return _products;
        }

        public ProductIdentity GetPrimary()
        {
            return _primary;
        }

        public void SetPrimary(ProductIdentity value)
        {
            _primary = value;
        }
    }
}
