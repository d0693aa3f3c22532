/*
 * Stores a table as text lines in the format TextTransferFileReader parses. AddRow formats each
 * value by its schema column type, joins the values with commas and appends the line. GetContent
 * returns the list itself, which TextTransferFileWriter.WriteObject casts back to List<string>.
 */
using AldaRen.brivaNix.Business;

using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.WallTransfer
{
    internal sealed class TextStorage : TableStorage
    {
        internal TextStorage( TableCode tableCode ) : base( tableCode )
        {
        }

        private List<string> rows = new List<string>();

        internal override int AddRow( object[] values )
        {
            string line = "";
            for (int i = 0; i < values.Length; i++)
            {
                switch (base.Columns[i].ColumnType)
                {
                    case ColumnType.Bool:
                        // Written as "1" or "0" because the reader treats only "1" as true.
                        line += ( ( bool )values[i] ) ? "1" : "0"; 
                        break;
                    case ColumnType.Int_U8:
                    case ColumnType.Int_S32:
                    case ColumnType.Int_Index:
                        line += values[i];
                        break;
                    case ColumnType.Float_Double:
                        // Ten significant digits, so values like 0.1234567890123 lose their last
                        // digits on a round trip; the result always uses the invariant culture's
                        // decimal separator.
                        line += ( ( double )values[i] ).ToString( "g10", CultureInfo.InvariantCulture );
                        break;
                    default:
                        throw new NotImplementedException();
                }
                // No comma follows the schema's last column, so a Nodes row {1.5, 0.0, 3.0}
                // becomes "1.5,0,3".
                if (i != base.Columns.Length - 1)
                {
                    line += ",";
                }
            }
            this.rows.Add( line );
            // Both counters rise together, so the returned index is RowCount - 1: the third row
            // added returns 2.
            base.RowCount += 1;
            base.CurrentRowIndex += 1;
            return base.CurrentRowIndex;
        }

        internal override object[] ReadRow( int rowIndex )
        {
            throw new NotImplementedException();
        }

        internal override object[] ReadAllRows()
        {
            throw new NotImplementedException();
        }

        internal override object GetContent()
        {
            return this.rows;
        }
    }
}
