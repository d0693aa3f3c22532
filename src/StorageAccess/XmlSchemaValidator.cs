/*
 * Checks XML text, an XmlDocument or a file against an XmlSchema and reports problems as data
 * rather than exceptions. Each public Validate passes its argument guards, then calls ResetState
 * so the count, messages and loaded document describe only the current call. Schema violations
 * reach OnValidation through the reader's handler and are appended one per line. Exceptions raised
 * while loading or validating are caught and added as one more error. Callers read the boolean
 * result, ErrorsCount and ErrorMessage afterwards; an empty ErrorMessage means no error was
 * recorded.
 */
namespace StorageAccess {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml;
    using System.Xml.Schema;
    using Alphaleonis.Win32.Filesystem;
    using Failures;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using Strings = MeldaZa.CoreAssets.Localizer.Strings;

    internal sealed class XmlSchemaValidator {
        #region Fields

        /// <summary>
        /// Holds one line per recorded error. ErrorMessage returns its text, which stays empty when
        /// validation passes; ResetState replaces the builder rather than clearing it.
        /// </summary>
        private System.Text.StringBuilder errorMessages;

        private int errorsCount;

        /// <summary>
        /// Set only by the file overload of Validate; the other overloads leave it null after
        /// ResetState.
        /// </summary>
        private XmlDocument xmlDocument;

        #endregion Fields

        //---------------------------------------------------

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlSchemaValidator" /> class.
        /// </summary>
        public XmlSchemaValidator() {
            ErrorsCount = 0;
            errorMessages = new System.Text.StringBuilder();
        }

        #endregion Constructors

        //---------------------------------------------------

        #region Methods

        /// <summary>Handles the ValidationEventHandler event</summary>
        private void OnValidation(object sender, ValidationEventArgs e) {
            // Appending instead of throwing lets reading continue, so every schema violation in
            // one document is gathered into a single message.
            errorMessages.AppendLine(e.Message);
            ErrorsCount++;
        }

        /// <summary>Validates the xml of a string resource using the provided schema.</summary>
        /// <param name="xmlSchema">The XmlSchema.</param>
        /// <param name="xml">The string resource.</param>
        /// <returns>
        /// <c>true</c> if the string is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool Validate(
            XmlSchema xmlSchema, string xml) {
            CoreUtilities.Guard.RequireNotNull(xmlSchema, "xmlSchema", Component.StorageFile, "{AA5DAB73-14FE-42FC-88B5-D4F7D0378885}");
            CoreUtilities.Guard.RequireNotEmpty(xml, "xml", Component.StorageFile, "{32111496-1A14-41A4-A0EC-EAF39CFBA454}");

            // Without this reset, a second call on the same instance would also report the
            // previous call's errors.
            ResetState();
            return ValidateXml(xmlSchema, xml);
        }

        /// <summary>Validates the provided xml document using the provided schema.</summary>
        /// <param name="xmlSchema">The XmlSchema.</param>
        /// <param name="xmlDocument">The XmlDocument.</param>
        /// <returns>
        /// <c>true</c> if the xml document is valid; otherwise, <c>false</c>.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes",
            MessageId = "System.Xml.XmlNode",
            Justification = "Revieved. It is necessary.")]
        public bool Validate(
            XmlSchema xmlSchema,
            XmlDocument xmlDocument) {
            CoreUtilities.Guard.RequireNotNull(xmlSchema, "xmlSchema", Component.StorageFile, "{AD36422B-1DD0-49FE-A288-68C0B807E859}");
            CoreUtilities.Guard.RequireNotNull(xmlDocument, "xmlDocument", Component.StorageFile, "{B6BA9932-EEA2-4BCE-A8B9-BC6637162159}");
            // A document with no content is rejected here, before any state is reset.
            CoreUtilities.Guard.RequireNotEmpty(xmlDocument.InnerXml, "xmlDocument.InnerXml", Component.StorageFile, "{5C8EB32D-C045-4781-8D99-D2BEE707E34A}");

            ResetState();
            // The document is validated through its serialized text, so this overload shares the
            // string path in ValidateXml.
            return ValidateXml(xmlSchema, xmlDocument.InnerXml);
        }

        /// <summary>Validates the xml of a file using the provided schema.</summary>
        /// <param name="path">The path.</param>
        /// <param name="xmlSchema">The <see cref="XmlSchema" />.</param>
        /// <returns>
        /// <c>true</c> if the xml is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool Validate(
            string path,
            XmlSchema xmlSchema) {
            CoreUtilities.Guard.RequireNotNull(xmlSchema, "xmlSchema", Component.StorageFile, "{403FDEDE-7F9A-4848-AE04-9AC740E62086}");
            CoreUtilities.Guard.RequireNotEmpty(path, "path", Component.StorageFile, "{20CEA09C-ACA6-407E-9045-DCE0DCEB3595}");

            // A missing file throws before ResetState, so the previous call's results remain
            // visible on the instance.
            if (!File.Exists(path)) {
                throw new PathNotFoundException(path, "{bf7184df-3c01-469d-90b3-5d54b53a3c2b}", Component.StorageFile, ErrorCode.Critical);
            }

            ResetState();
            // The && short-circuits: when loading fails, schema validation is skipped and false is
            // returned, with the load error already recorded.
            return LoadXmlDocument(path) && ValidateXml(xmlSchema, XmlDocument.InnerXml);
        }
        #endregion Methods

        //---------------------------------------------------

        #region Properties

        /// <summary>Gets the errors count.</summary>
        public int ErrorsCount {
            get {
                return errorsCount;
            }

            private set {
                errorsCount = value;
            }
        }

        /// <summary>Gets the error message.</summary>
        public string ErrorMessage {
            get {
                return errorMessages.ToString();
            }
        }

        /// <summary>Gets the XmlDocument resulted after validation.</summary>
        [SuppressMessage(
            "Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes",
            MessageId = "System.Xml.XmlNode",
            Justification = "Revieved. It is necessary.")]
        public XmlDocument XmlDocument {
            get {
                return xmlDocument;
            }

            private set {
                xmlDocument = value;
            }
        }
        #endregion Properties

        #region Private Methods

        private void ResetState() {
            XmlDocument = null;
            ErrorsCount = 0;
            errorMessages = new System.Text.StringBuilder();
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Error messages are gathered in order to create a collective message.")]
        private bool LoadXmlDocument(string path) {
            bool result = true;

            try {
                // FileShare.ReadWrite allows the file to be opened while other handles have it
                // open. The reader has no schema settings, so this step only requires well-formed
                // XML.
                using (System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) {
                    XmlReader reader = XmlReader.Create(stream);

                    // The property is assigned before Load, so if Load throws it keeps an empty
                    // document rather than null.
                    XmlDocument = new XmlDocument();
                    XmlDocument.Load(reader);
                }

                if (ErrorsCount > 0) {
                    result = false;
                }
            } catch (Exception ex) {
                // Any load failure, such as malformed XML or an access error, becomes one counted
                // error made of a localized prefix and the exception message.
                errorMessages.AppendLine(Strings.StringAnErrorOccurredWhileReadingTheXmlFile.ShortPath() + ex.Message);
                ErrorsCount++;
                result = false;
            }

            return result;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Error messages are gathered in order to create a collective message.")]
        private bool ValidateXml(
            XmlSchema xSd,
            string xmlStringData) {
            bool result = true;

            try {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(xSd);
                settings.ValidationType = ValidationType.Schema;
                // With a handler attached, schema errors go to OnValidation instead of being
                // thrown.
                settings.ValidationEventHandler += new ValidationEventHandler(OnValidation);

                using (System.IO.StringReader stringReader = new System.IO.StringReader(xmlStringData)) {
                    XmlReader reader = XmlReader.Create(stringReader, settings);

#pragma warning disable 183, 152
                    // ReSharper disable RedundantStatementSemicolon
                    while (reader.Read()) {
                        ;
                    }
                    // ReSharper restore RedundantStatementSemicolon
#pragma warning restore
                }

                if (ErrorsCount > 0) {
                    result = false;
                }
            } catch (Exception ex) {
                // Malformed XML throws out of Read rather than raising a validation event. It is
                // caught and counted here, and violations collected before it stay in the message.
                errorMessages.AppendLine(Strings.StringAnErrorOccurredWhileValidatingTheXmlData.ShortPath() + ex.Message);
                ErrorsCount++;
                result = false;
            }

            return result;
        }
        #endregion Private Methods
    }
}
