/*
 * Holds an immutable line and column pair that the model and the parser use to point back into the
 * source text.
 */
using System.Diagnostics;

namespace MeldaZa.CoreAssets.DataExchange.SPTX.Model
{
    [DebuggerDisplay("Pos: Ln {Line} Col {Column}")]
    public sealed class FilePosition
    {
        private readonly int _line;
        private readonly int _column;

        public FilePosition(int line, int column)
        {
            _line = line;
            _column = column;
        }

        public int Line
        {
            get { return _line; }
        }

        public int Column
        {
            get { return _column; }
        }

        /// <summary>
        /// Builds a new instance at 0, 0 on every call, so two reads of Empty are never the same
        /// reference.
        /// </summary>
        public static FilePosition Empty
        {
            get { return new FilePosition(0, 0); }
        }

        public override string ToString()
        {
            return $"line {Line}, column {Column}";
        }
    }
}
