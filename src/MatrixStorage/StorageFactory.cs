namespace MatrixStorage
{
    /// <summary>
    /// Static-only factory; the private constructor prevents instances.
    /// </summary>
    internal sealed class StorageFactory
    {
        private const string FactoryName = "StorageFactory";

        private StorageFactory()
        {
            // no creation allowed
        }

        /// <summary>
        /// Creates an instance of the storage implementation
        /// </summary>
        ///	<returns>A valid storage implementation object</returns>
        public static IStorage CreateStorage()
        {
            // Always returns SimpleFileStorage; IndexedFileStorage is not chosen here.
            return new SimpleFileStorage();
        }
    }
}
