/*
 * Keeps string settings in memory in a dictionary keyed by property name. Reset discards every
 * value by replacing the dictionary. Like the dictionary itself, a null property name throws.
 */
using System.Collections.Generic;

namespace Settings
{
    internal sealed class DictionarySettingsStore : ISettingsCache
    {
        private Dictionary<string, string> values; 
     
        public DictionarySettingsStore()
        {
         this.values = new Dictionary<string, string>();
        }

        public void Reset()
        {
            // A new empty dictionary replaces the old one, so references to earlier contents are
            // not shared.
            this.values = new Dictionary<string, string>();
        }

        public string GetValue(string propertyName)
        {
            // A missing key returns null rather than throwing; a stored null value also returns
            // null, so use ContainsKey to tell the two apart.
            if (this.values.ContainsKey(propertyName))
            {
                return this.values[propertyName];
            }

            return null;
        }

        public bool ContainsKey(string propertyName)
        {
            return this.values.ContainsKey(propertyName);
        }

        public void SetValue(string propertyName, string propertyValue)
        {
            // Overwrites the value when the key exists and adds it otherwise, so repeated sets
            // never throw for a duplicate key.
            if (this.values.ContainsKey(propertyName))
            {
                this.values[propertyName] = propertyValue;
            }
            else
            {
                this.values.Add(propertyName, propertyValue);
            }
        }
    }
}
