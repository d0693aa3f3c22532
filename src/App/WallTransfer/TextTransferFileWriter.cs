/*
 * Builds a text transfer file in memory, one string per line, and saves it with WriteMessage.
 * Calls must come in file order: SetFileType before any OpenTable, and each OpenTable followed by
 * WriteObject with that table's rows.
 */
using AldaRen.brivaNix.Business;

using System.Collections.Generic;
using System.IO;

namespace App.WallTransfer
{
    internal sealed class TextTransferFileWriter : TransferWriter
    {
        private List<string> lines = new List<string>();

        internal override void SetSourceName( string name )
        {
            // The line starts with two backslashes, which the reader skips as a comment.
            this.lines.Add( $"\\\\ {name}" );
        }

        internal override void WriteMessage( string path )
        {
            File.WriteAllLines( path, this.lines );
        }

        internal override bool IsComplete()
        {
            return true;
        }

        internal override void SetFileType( TransferFileType fileType )
        {
            this.lines.Add( $"!!{( int )fileType}" );
        }

        internal override void WriteObject( object content )
        {
            this.lines.AddRange( ( List<string> )content );
        }

        internal override void OpenTable( TableCode tableCode, int rowCount )
        {
            this.lines.Add( $"!{( int )tableCode},{rowCount}" );
        }
    }
}
