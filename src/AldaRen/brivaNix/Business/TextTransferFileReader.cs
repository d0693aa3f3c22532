/*
 * Parses the comma-separated text transfer format into a TransferFile. Either Read overload loads
 * all lines into memory, then ReadFile walks them with one cursor, currentLine. It takes the first
 * line starting with "!" as the file header, which must begin "!!" and give the file type. It then
 * repeatedly finds a table header "!code,rowCount" and reads up to rowCount following data lines.
 * Each data token is typed by the column types TableSchemas lists for that table code, and the
 * parsed row is added to the result.
 */
using App.WallTransfer;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace AldaRen.brivaNix.Business
{
    internal sealed class TextTransferFileReader
    {
        private enum ControlLineType
        {
            FileHeader,
            TableHeader,
        }

        private readonly string[] lines;
        private readonly char[] separators = new[] { ',' };
        private readonly Dictionary<ControlLineType, ColumnType[]> controlLineColumnTypes = new Dictionary<ControlLineType, ColumnType[]>() {
                    { ControlLineType.FileHeader, new[] { ColumnType.Int_S32 } },
                    { ControlLineType.TableHeader, new[] { ColumnType.Int_S32, ColumnType.Int_S32 } }
                };
        private int currentLine;

        private TextTransferFileReader( string fileName )
        {
            this.lines = File.ReadAllLines( fileName );
        }

        private TextTransferFileReader( Stream stream )
        {
            var reader = new StreamReader( stream );
            var data = new List<string>();
            // ReadLine returns null at the end of the stream, which fails the type pattern and
            // ends the loop.
            while (reader.ReadLine() is string line)
            {
                data.Add( line );
            }
            this.lines = data.ToArray();
        }

        internal static TransferFile Read( string fileName )
        {
            var reader = new TextTransferFileReader( fileName );
            return reader.ReadFile();
        }

        internal static TransferFile Read( Stream stream )
        {
            var reader = new TextTransferFileReader( stream );
            return reader.ReadFile();
        }

        private void ResetPosition()
        {
            // An empty file or stream throws here, before any code indexes into lines.
            this.currentLine = this.lines == null || this.lines.Length == 0 ? -1 : 0;
            if (this.currentLine < 0)
            {
                throw new Exception( "File is empty." );
            }
        }

        private bool IsLastLine()
        {
            return this.currentLine == this.lines.Length - 1;
        }

        /// <summary>
        /// Stops on the first line at or after the cursor that starts with "!", without trimming,
        /// or on the last line when none does, so callers still check the line it lands on.
        /// </summary>
        private void MoveToControlLine()
        {
            while (this.lines[this.currentLine].StartsWith( "!" ) == false)
            {
                if (this.IsLastLine())
                {
                    break;
                }
                this.currentLine += 1;
            }
        }

        /// <summary>
        /// Always advances at least one line before testing, and counts a line starting with "!" as
        /// data; returns false, left on the last line, once the file runs out.
        /// </summary>
        private bool MoveToNextDataLine()
        {
            while (this.IsLastLine() == false)
            {
                this.currentLine += 1;
                var trimmedLine = this.lines[this.currentLine].Trim();
                if (trimmedLine != string.Empty && trimmedLine.StartsWith( @"\\" ) == false)
                {
                    return true;
                }
            }

            return false;
        }

        private string RemoveControlMarks( string line )
        {
            return line.Replace( "!", "" );
        }

        /// <summary>
        /// Token i is converted by columnTypes[i], so the result has one boxed value per token;
        /// Bool is true only for the exact token "1". Example: "4,1,0" under Int_Index, Bool, Bool
        /// gives 4u, true, false.
        /// </summary>
        private object[] ParseTokens( string line, ColumnType[] columnTypes )
        {
            var tokens = line.Split( this.separators, StringSplitOptions.RemoveEmptyEntries );
            var values = new object[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                switch (columnTypes[i])
                {
                    case ColumnType.Bool:
                        values[i] = tokens[i] == "1";
                        break;
                    case ColumnType.Int_U8:
                        values[i] = byte.Parse( tokens[i] );
                        break;
                    case ColumnType.Int_S32:
                        values[i] = int.Parse( tokens[i] );
                        break;
                    case ColumnType.Int_Index:
                        values[i] = uint.Parse( tokens[i] );
                        break;
                    case ColumnType.Float_Double:
                        // Parsed with the invariant culture, as TextStorage writes it.
                        values[i] = double.Parse( tokens[i], System.Globalization.CultureInfo.InvariantCulture );
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            return values;
        }

        private void CheckTokenCount( int expectedCount, object[] tokens, string context )
        {
            if (expectedCount != tokens.Length)
            {
                throw new Exception( $"{expectedCount} token(s) expected, but {tokens.Length} exists at line {this.currentLine + 1} ({context})." );
            }
        }

        /// <summary>
        /// Every "!" in the line is removed before splitting, so "!!2" parses as 2 and "!7,3" as 7
        /// and 3. Returns false without moving the cursor when the prefix is missing, and throws
        /// when the token count is wrong.
        /// </summary>
        private bool TryReadControlLine( ControlLineType lineType, out object[] values )
        {
            string beginToken;
            int tokenNumber;
            switch (lineType)
            {
                case ControlLineType.FileHeader:
                    beginToken = "!!";
                    tokenNumber = 1;
                    break;
                case ControlLineType.TableHeader:
                    beginToken = "!";
                    tokenNumber = 2;
                    break;
                default:
                    throw new NotImplementedException();
            }

            var line = this.lines[this.currentLine];
            if (!line.StartsWith( beginToken ))
            {
                values = null;
                return false;
            }
            values = this.ParseTokens( this.RemoveControlMarks( line ), this.controlLineColumnTypes[lineType] );
            this.CheckTokenCount( tokenNumber, values, lineType.ToString() );
            return true;
        }

        private void ReadFileHeader( out TransferFileType fileType )
        {
            this.MoveToControlLine();
            if (!this.TryReadControlLine( ControlLineType.FileHeader, out object[] values ))
            {
                throw new Exception( "Header not found" );
            }
            fileType = ( TransferFileType )values[0];
            // Steps past the header; otherwise the table search would stop on the "!!" line, which
            // also starts with "!", and fail the two-token check.
            if (!this.IsLastLine())
            {
                this.currentLine += 1;
            }
        }

        private void ReadTable( TransferFile transferFile )
        {
            this.MoveToControlLine();
            if (this.TryReadControlLine( ControlLineType.TableHeader, out object[] values ))
            {
                var tableCode = ( TableCode )values[0];
                var columnTypes = TableSchemas.GetColumns( tableCode ).Select( column => column.ColumnType ).ToArray();
                int rowCount = ( int )values[1];
                int rowIndex = 0;
                // Example: after "!3,2" and two data rows, the third call lands on the next "!"
                // line, rowIndex 2 breaks the loop, and the cursor stays there for the next
                // ReadTable; extra non-control rows are passed over by MoveToControlLine.
                while (this.MoveToNextDataLine())
                {
                    if (rowIndex >= rowCount)
                    {
                        break;
                    }

                    values = this.ParseTokens( this.lines[this.currentLine], columnTypes );
                    transferFile.AddRow( tableCode, values );
                    rowIndex += 1;
                }
            }
        }

        private TransferFile ReadFile()
        {
            ResetPosition();

            ReadFileHeader( out TransferFileType value );

            var content = new TransferFile( value, StorageKind.Object );

            // Each ReadTable call moves the cursor forward or finds it on the last line, so this
            // loop ends.
            while (!IsLastLine())
            {
                ReadTable( content );
            }

            return content;
        }
    }
}
