using MeldaZa.CoreAssets.DataExchange.SPTX.Model;
using System;
using System.Collections.Generic;

namespace SptxLoading
{
    /// <summary>
    /// Represents User-defined exception that is thrown by the SPTX Deserialization
    /// </summary>
    internal sealed class ParseException : Exception
    {

        /// <summary>
        /// The errors
        /// </summary>
        private readonly List<ParseError> errors = new List<ParseError>();
        /// <summary>
        /// The base message and the single recorded error both carry the same text and position.
        /// </summary>
        public ParseException(string message, FilePosition filePosition) : base($"{message} at {filePosition}")
        {
            Errors.Add(new ParseError(message, filePosition));
        }

        /// <summary>
        /// Wraps a non-parse failure; Errors stays empty, so callers must not assume at least one
        /// entry.
        /// </summary>
        public ParseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Carries several positioned errors at once; the base Exception message is the default
        /// one, not built from the errors.
        /// </summary>
        public ParseException(IEnumerable<ParseError> errors)
        {
            Errors.AddRange(errors);
        }

        /// <summary>
        /// Gets Error List.
        /// </summary>
        /// <value>Error List</value>
        /// <returns>Returns a <see cref="List{ParseError}"/> object</returns>
        public List<ParseError> Errors
        {
            get
            {
                return errors;
            }
        }
    }
}
