/*
 * Chooses whether a save writes through every adapter, which is the default, or only the
 * default-version adapter.
 */
namespace WallStorage
{
    public sealed class CompatibilitySettings
    {
        public bool EnableCompatibilityMode { get; set; } = true;
    }
}
