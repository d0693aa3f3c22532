/*
 * Defines an import failure that passes its message, identifier, component and two error codes to
 * BaseException and adds a flag marking failures raised by model validation, plus a holder for two
 * optional version numbers attached to a legacy reader.
 */
using System;
using Failures;
using MeldaZa.CoreAssets.Infrastructure.Exceptions;

namespace CadDocument
{
    internal sealed class ModelMetadata
    {
        public int? PlateCrackingVersion { get; set; }

        public int? PlateDesignCriteriaVersion { get; set; }
    }

    internal sealed class ImportException : BaseException
    {
        private readonly bool _validationException;

        public ImportException(string message, string guid, Component component, ErrorCode severity, ErrorCode2 type)
            : base(message, guid, component, severity, type)
        {
        }

        public ImportException(string message, string guid, Component component, ErrorCode severity, ErrorCode2 type, Exception inner)
            : base(message, guid, component, severity, type, inner)
        {
        }

        /// <summary>
        /// This is the only constructor that sets the validation flag; the other two leave it
        /// false.
        /// </summary>
        public ImportException(string message, string guid, bool validationException, Component component, ErrorCode severity, ErrorCode2 type)
            : base(message, guid, component, severity, type)
        {
            _validationException = validationException;
        }

        public bool ValidationException => _validationException;
    }
}
