namespace AldaRen.brivaNix.Business
{
    /// <summary>
    /// How a transfer file keeps its tables: Text formats rows as lines for writing, Object keeps
    /// the row values as read.
    /// </summary>
    internal enum StorageKind
    {
        Text,
        Object
    }
}
