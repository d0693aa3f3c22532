/*
 * Acts as a settings cache that stores nothing: every lookup misses and every write is dropped.
 */
namespace Settings
{
    internal sealed class NullSettingsStore : ISettingsCache
    {
        public void Reset()
        {
        }

        public string GetValue(string propertyName)
        {
            return null;
        }

        public bool ContainsKey(string propertyName)
        {
            return false;
        }

        public void SetValue(string propertyName, string propertyValue)
        {
        }
    }
}
