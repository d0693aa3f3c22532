namespace RegistrySettings {
    using System;
    using System.Linq;
    using System.Security;
    using Exceptions;
    using Failures;
    using Microsoft.Win32;
    using Settings;
    using StorageAccess;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Storage.Settings;
    using Strings = MeldaZa.CoreAssets.Localizer.Strings;

    /// <summary>
    /// Stores settings as string values under a current-user registry key, with the cache answering
    /// repeated reads.
    /// </summary>
    internal sealed class RegistrySettingsProvider : IDisposable, ISettingsProvider {
        private readonly ISettingsCache cacheProvider;
        /// <summary>
        /// The registry base for the current settings provider.
        /// </summary>
        private readonly RegistryKey registryKey;

        /// <summary>
        /// Starts false, so every SetValue writes to the registry until this is turned on.
        /// </summary>
        private bool saveOnlyWhenChanged;

        #region Constructors

        public RegistrySettingsProvider(
            string baseRegistryPath,
            ISettingsCache cacheProvider) {
            CoreUtilities.Guard.RequireNotNull(baseRegistryPath, "baseRegistryPath", Component.StorageFile, "{96B16A7A-A4C7-4680-81DB-F7CADF05FFFC}");

            this.cacheProvider = cacheProvider;
            SaveOnlyWhenChanged = false;
            // The key is opened or created once here and kept open until Dispose.
            registryKey = RegistryHelper.CreateOrOpenKey(Registry.CurrentUser, baseRegistryPath);
        }

        #endregion Constructors

        #region Methods

        /// <summary>Tries to get value.</summary>
        /// <remarks>In case the key does not exist in the registry the key is saved with default value.</remarks>
        [SecuritySafeCritical]
        public bool TryReadSetting(
            string key,
            string defaultValue,
            out string value) {
            #region Code Contracts

            CoreUtilities.Guard.RequireNotEmpty(key, "key", Component.StorageFile, "{7B6B795D-13A9-4634-9A9E-18227EF78387}");

            if (string.IsNullOrEmpty(defaultValue)) {
                defaultValue = string.Empty;
            }

            #endregion Code Contracts

            value = defaultValue;
            try {
                // A cached key is trusted without reading the registry, so external registry
                // changes are not seen once a key is cached.
                if (cacheProvider.ContainsKey(key)) {
                    value = cacheProvider.GetValue(key);
                    //returns from cache, so it had been set
                    return true;
                }

                //retrieves the value from the registry - no need to do a ContainsValue
                if (registryKey.GetValueNames().Any(name => string.Equals(name, key, StringComparison.Ordinal))) {
                    // Non-string registry values also come back as null through the as cast.
                    value = registryKey.GetValue(key) as string; //if its an empty string, GetValue returns Null
                    cacheProvider.SetValue(key, value);
                    return true;
                }

                //it did not exist in the registry, so the default value is stored.
                registryKey.SetValue(key, value, RegistryValueKind.String);
                cacheProvider.SetValue(key, value);
                return false;
            } catch (Exception e) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{BD680E7E-88D4-4D4A-9625-2CA1104E3745}", Component.StorageFile, ErrorCode.None, e);
            }
        }

        /// <summary>Stores a value.</summary>
        public void WriteSetting(
            string key,
            string value) {
            #region Code Contracts

            CoreUtilities.Guard.RequireNotEmpty(key, "key", Component.StorageFile, "{335A898B-2E18-4EF9-BE3D-37F9ADE50DAC}");

            #endregion Code Contracts

            try {
                bool copy = true;
                // Skipping the write needs a cached value; an uncached key is always written even
                // if unchanged.
                if (SaveOnlyWhenChanged && cacheProvider.ContainsKey(key)) {
                    copy = !String.Equals(cacheProvider.GetValue(key), value);
                }

                if (copy) {
                    registryKey.SetValue(key, value, RegistryValueKind.String);
                    cacheProvider.SetValue(key, value);
                }
            } catch (Exception e) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{FDEC9F83-10D1-4F6B-B7AA-BB80F53CCAA8}", Component.StorageFile, ErrorCode.None, e);
            }
        }

    #region IDisposable Members

    /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
    public void Dispose() {
            // Disposing closes the registry key; the provider cannot be used afterwards.
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

    /// <summary>Disposes the specified disposing.</summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected void Dispose2(bool disposing) {
            if (disposing && registryKey != null) {
                registryKey.Dispose();
            }
        }

    #endregion IDisposable Members

    #endregion Methods

        #region Properties

        /// <summary>Gets or sets a value indicating whether the settings should save data only when changed..</summary>
        public bool SaveOnlyWhenChanged {
            get {
                return saveOnlyWhenChanged;
            }

            set {
                saveOnlyWhenChanged = value;
            }
        }

#endregion Properties
    }
}
