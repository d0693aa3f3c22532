/*
 * Immutable name, version and primary-flag triple. The constructor trims name and version and
 * throws ArgumentNullException for either one when null, so the getters never return null or
 * surrounding whitespace. For example, the name " X " is stored as "X".
 */
namespace Configuration
{
    using System;

    public sealed class ProductIdentity
    {
        private readonly string name;
        private readonly string version;
        private readonly bool isPrimary;

        public ProductIdentity(string name, string version, bool isPrimary)
        {
            this.isPrimary = isPrimary;
            this.name = (name != null ? name.Trim() : throw new ArgumentNullException("name"));
            this.version = (version != null ? version.Trim() : throw new ArgumentNullException("version"));
        }

        public string GetName()
        {
            return this.name;
        }

        public string GetVersion()
        {
            return this.version;
        }

        public bool GetIsPrimary()
        {
            return this.isPrimary;
        }
    }
}
