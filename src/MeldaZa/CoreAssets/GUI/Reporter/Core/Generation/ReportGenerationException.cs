/*
 * Defines the exception type for report-generation failures, with the standard constructors plus
 * the serialization constructor that lets instances be rebuilt from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace MeldaZa.CoreAssets.GUI.Reporter.Core.Generation
{
    [Serializable]
    public sealed class ReportGenerationException : Exception
    {
        public ReportGenerationException()
        {
        }

        public ReportGenerationException(string message) : base(message)
        {
        }

        public ReportGenerationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Called during deserialization; it restores the message and inner exception that the base
        /// class saved.
        /// </summary>
        protected ReportGenerationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
