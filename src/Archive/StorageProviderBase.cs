namespace Archive
{
    /// <summary>
    /// Base of the providers that read and write storage archives; the archive readers receive it
    /// as the caller of a load or write.
    /// </summary>
    public abstract class StorageProviderBase
    {
    }
}
