using MeldaZa.CoreAssets.Storage.Settings;

namespace App.Bootstrap
{
    // A class for returning default settings from the settings provider

    internal sealed class NullSettingsProvider : ISettingsProvider
    {
        // Return a specific setting and indicate that the setting doesn't exist to the caller
        public bool TryReadSetting( string keyPath, string defaultSettingValue, out string value ) {

            // The caller always receives its own default value.
            value = defaultSettingValue;

            // False tells the caller the setting was not found, so nothing is ever read from
            // storage.
            return false;
        }

        // Do nothing
        public void WriteSetting( string keyPath, string settingValue ) {
        }
    }
}
