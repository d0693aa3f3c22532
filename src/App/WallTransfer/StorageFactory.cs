/*
 * Maps a StorageKind to the per-table storage used while building a transfer and to the writer
 * that saves one. Text gives TextStorage and TextTransferFileWriter; Object gives RowTableWriter
 * for tables and has no writer.
 */
using AldaRen.brivaNix.Business;

using System;

namespace App.WallTransfer
{
    internal static class StorageFactory
    {
        internal static TableStorage CreateStorage( StorageKind kind, TableCode tableCode )
        {
            switch (kind)
            {
                case StorageKind.Text:
                    return new TextStorage( tableCode );
                case StorageKind.Object:
                    return new RowTableWriter( tableCode );
                default:
                    // Any other kind, in either method, throws NotImplementedException.
                    throw new NotImplementedException();
            }
        }

        internal static TransferWriter CreateWriter( StorageKind kind )
        {
            switch (kind)
            {
                case StorageKind.Text:
                    return new TextTransferFileWriter();
                case StorageKind.Object:
                    throw new InvalidOperationException( "ObjectStorage is not meant to write files. Use TextStorage or BinaryStorage" );
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
