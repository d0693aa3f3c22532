namespace CoreUtilities
{
    /// <summary>
    /// Loads the native libraries the spatial types need before the first geometry call.
    /// </summary>
    internal static class NativeLibrariesHelper
    {
        /// <summary>
        /// The spatial types come from the managed stand-in in stubs/SqlServerTypes, which has no
        /// native library, so there is nothing to load from the application folder.
        /// </summary>
        public static void LoadNativeSqlServerTypesAssemblies(string rootApplicationPath)
        {
        }
    }
}
