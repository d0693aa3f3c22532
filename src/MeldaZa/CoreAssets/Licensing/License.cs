/*
 * Mutable record of one license: its type and original type, activation and validation data,
 * dates, licensee contact fields, seat and user counts, trial length, hardware id and product. The
 * accessors read and write private fields directly, with no checks. Setters for activation,
 * validation, issue and expiry dates, seat count and max users are internal, and the rest are
 * public. IsPaidLicense is the only method that computes a result from the stored state.
 */
namespace MeldaZa.CoreAssets.Licensing
{
    using System;

    using Configuration;
    using ed;

    public sealed class License
    {
        private LicenseType licenseType;
        private ActivationRecord activation;
        private LicenseData validation;
        /// <summary>
        /// Issue and expiry dates are nullable and have only internal accessors.
        /// </summary>
        private DateTime? issuedAt;
        private DateTime? expiresAt;
        private string productKey;
        /// <summary>
        /// Kept apart from licenseType; IsPaidLicense reads only licenseType, never this field.
        /// </summary>
        private LicenseType originalLicenseType;
        private string licenseeName;
        private string licenseeCompany;
        private string licenseeEmail;
        private DateTime? maintenanceEnd;
        private bool allowsUpdates;
        private bool allowsOffline;
        /// <summary>
        /// seatCount is unsigned and maxUsers is signed; they are set separately and nothing in
        /// this class ties one to the other.
        /// </summary>
        private uint seatCount;
        private int maxUsers;
        /// <summary>
        /// Stays TimeSpan.Zero until SetTrialDuration is called, whatever the license type is.
        /// </summary>
        private TimeSpan trialDuration;
        private string hardwareId;
        private ProductIdentity product;

        /// <summary>
        /// Returns false for the enum's zero value and for LicenseTrial, and true for any other
        /// type. A new License with no type set returns false, and so does a trial license.
        /// </summary>
        public bool IsPaidLicense()
        {
            return (GetLicenseType() != default(LicenseType) && !(GetLicenseType() == LicenseType.LicenseTrial));
        }

        public LicenseType GetLicenseType()
        {
            return this.licenseType;
        }

        public void SetLicenseType(LicenseType value)
        {
            this.licenseType = value;
        }

        public ActivationRecord GetActivation()
        {
            return this.activation;
        }

        internal void SetActivation(ActivationRecord value)
        {
            this.activation = value;
        }

        public LicenseData GetValidation()
        {
            return this.validation;
        }

        internal void SetValidation(LicenseData value)
        {
            this.validation = value;
        }

        internal DateTime? GetIssuedAt()
        {
            return this.issuedAt;
        }

        internal void SetIssuedAt(DateTime? value)
        {
            this.issuedAt = value;
        }

        internal DateTime? GetExpiresAt()
        {
            return this.expiresAt;
        }

        internal void SetExpiresAt(DateTime? value)
        {
            this.expiresAt = value;
        }

        public string GetProductKey()
        {
            return this.productKey;
        }

        public void SetProductKey(string value)
        {
            this.productKey = value;
        }

        public LicenseType GetOriginalLicenseType()
        {
            return this.originalLicenseType;
        }

        public void SetOriginalLicenseType(LicenseType value)
        {
            this.originalLicenseType = value;
        }

        public string GetLicenseeName()
        {
            return this.licenseeName;
        }

        public void SetLicenseeName(string value)
        {
            this.licenseeName = value;
        }

        public string GetLicenseeCompany()
        {
            return this.licenseeCompany;
        }

        public void SetLicenseeCompany(string value)
        {
            this.licenseeCompany = value;
        }

        public string GetLicenseeEmail()
        {
            return this.licenseeEmail;
        }

        public void SetLicenseeEmail(string value)
        {
            this.licenseeEmail = value;
        }

        public DateTime? GetMaintenanceEnd()
        {
            return this.maintenanceEnd;
        }

        public void SetMaintenanceEnd(DateTime? value)
        {
            this.maintenanceEnd = value;
        }

        public bool GetAllowsUpdates() { return true; }

        public void SetAllowsUpdates(bool value) { this.allowsUpdates = value; }

        public bool GetAllowsOffline() { return false; }

        public void SetAllowsOffline(bool value) { this.allowsOffline = value; }

        public uint GetSeatCount()
        {
            return this.seatCount;
        }

        internal void SetSeatCount(uint value)
        {
            this.seatCount = value;
        }

        public int GetMaxUsers()
        {
            return this.maxUsers;
        }

        internal void SetMaxUsers(int value)
        {
            this.maxUsers = value;
        }

        public TimeSpan GetTrialDuration()
        {
            return this.trialDuration;
        }

        public void SetTrialDuration(TimeSpan value)
        {
            this.trialDuration = value;
        }

        public string GetHardwareId()
        {
            return this.hardwareId;
        }

        public void SetHardwareId(string value)
        {
            this.hardwareId = value;
        }

        public ProductIdentity GetProduct()
        {
            return this.product;
        }

        /// <summary>
        /// Stores the reference as given, with no null check, so GetProduct can return null.
        /// </summary>
        public void SetProduct(ProductIdentity value)
        {
            this.product = value;
        }
    }
}
