using MeldaZa.CoreAssets.DataExchange.SPTX.Model;

namespace SptxLoading
{
    /// <summary>
    /// Represent Detailed information about an SptxDeserializer error
    /// </summary>
    internal sealed class ParseError
    {
        /// <summary>
        /// Gets or sets Description of the error.
        /// </summary>
        /// <value>Error Message</value>
        /// <returns>Returns a string representing a message</returns>
        private string message;
        /// <summary>
        /// Builds the full message from the short message and the position, so Message reads
        /// "&lt;short&gt; at &lt;position&gt;".
        /// </summary>
        public ParseError(string shortMessage, FilePosition filePosition)
        {
            ShortMessage = shortMessage;
            FilePosition = filePosition;
            // Message is computed once here; later changes to ShortMessage or FilePosition do not
            // update it.
            Message = $"{shortMessage} at {filePosition}";
        }

        public string Message
        {
            get
            {
                return message;
            }

            set
            {
                message = value;
            }
        }

        /// <summary>
        /// Holds the text without the position suffix, for callers that report the position
        /// separately.
        /// </summary>
        private string shortMessage;
        /// <summary>
        /// Gets or sets a Short message describing the error.
        /// </summary>
        /// <value>Short Message</value>
        /// <returns>Returns a string representing a message</returns>
        public string ShortMessage
        {
            get
            {
                return shortMessage;
            }

            set
            {
                shortMessage = value;
            }
        }

        private FilePosition filePosition;
        /// <summary>
        /// Gets or sets Specifies the position in the original file where the error has been detected.
        /// </summary>
        /// <value>File Position</value>
        public FilePosition FilePosition
        {
            get
            {
                return filePosition;
            }

            set
            {
                filePosition = value;
            }
        }

        /// <summary>
        /// Gets whether FilePositionAvailable.
        /// </summary>
        /// <value>File Position Available</value>
        /// <returns>True if File Position Available</returns>
        public bool HasPositionAvailable
        {
            get
            {
                // A null position means the error was created without a known location in the
                // file.
                return FilePosition != null;
            }
        }

    }
}
