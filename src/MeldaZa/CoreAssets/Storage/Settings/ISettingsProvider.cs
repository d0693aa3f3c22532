namespace MeldaZa.CoreAssets.Storage.Settings
{
    /// <summary>
    /// Reads and writes settings as strings by key.
    /// </summary>
    public interface ISettingsProvider
    {
        /// <summary>
        /// Reads a setting; returns false, with the default value, when the setting was not stored.
        /// </summary>
        bool TryReadSetting(string key, string defaultValue, out string value);

        void WriteSetting(string key, string value);
    }
}
