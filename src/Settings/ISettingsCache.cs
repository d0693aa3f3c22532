namespace Settings
{
    /// <summary>
    /// Caches setting values by key for a settings provider.
    /// </summary>
    public interface ISettingsCache
    {
        bool ContainsKey(string propertyName);

        string GetValue(string propertyName);

        void SetValue(string propertyName, string propertyValue);
    }
}
