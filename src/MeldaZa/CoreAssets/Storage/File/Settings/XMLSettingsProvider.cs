namespace MeldaZa.CoreAssets.Storage.File.Settings {
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using global::Exceptions;
    using global::Failures;
    using global::RegistrySettings;
    using global::Settings;
    using global::StorageAccess;
    using MeldaZa.CoreAssets.Infrastructure.Exceptions;
    using MeldaZa.CoreAssets.Infrastructure.Extensions;
    using MeldaZa.CoreAssets.Storage.Settings;
    using Strings = MeldaZa.CoreAssets.Localizer.Strings;

    /// <summary>
    /// <para>
    /// Provides a setting storage using XML files
    /// </para>
    /// </summary>
    public sealed class XMLSettingsProvider : ISettingsProvider, IFileSettingsProvider {
        /// <summary>
        /// <para>
        /// Defines whether the file will be physically changed when a new setting is set.
        /// </para>
        /// </summary>
        private bool autoFlush = true;

        /// <summary>
        /// Last known settings file content
        /// </summary>
        private string settings;

        /// <summary>
        /// The manifest resource for the xml schema used to validate the settings xml
        /// </summary>
        private const string SchemaResourceName = "MeldaZa.CoreAssets.Storage.File.Settings._XML_Schemes.SettingsXmlSchema.xsd";

        /// <summary>
        /// The root element name "Settings"
        /// </summary>
        private const string RootElementName = "Settings";

        /// <summary>
        /// The setting element name "Setting"
        /// </summary>
        private const string SettingElementName = "Setting";

        /// <summary>
        /// The setting key attribute name "Key"
        /// </summary>
        private const string KeyAttributeName = "Key";

        /// <summary>
        /// The setting value element name "Value"
        /// </summary>
        private const string ValueElementName = "Value";

        /// <summary>
        /// The cache provider for the current settings provider
        /// </summary>
        private readonly ISettingsCache cacheProvider;

        /// <summary>
        /// The path of the settings file
        /// </summary>
        private readonly string settingFilePath;

        /// <summary>
        /// Delegates creation of the settings content to someone else.
        /// </summary>
        private readonly bool delegatesContentCreation;

        /// <summary>
        /// <para>
        /// The physical settings file in XML format
        /// </para>
        /// </summary>
        private XDocument physicalFile;

        /// <summary>
        /// Loads or creates the file, then rejects it if it fails the schema or has duplicate keys;
        /// every failure surfaces as a DefaultWarningException.
        /// </summary>
        public XMLSettingsProvider(string settingFilePath, ISettingsCache cacheProvider) {
            CoreUtilities.Guard.RequireNotEmpty(settingFilePath, "settingFilePath", Component.StorageFile, "{41042D19-1639-40EB-B4FB-2699E6DB35D7}");
            CoreUtilities.Guard.RequireNotNull(cacheProvider, "cacheProvider", Component.StorageFile, "{70BC975D-78B2-4C53-A08B-3980BC15696B}");

            this.settingFilePath = settingFilePath;

            delegatesContentCreation = false;
            this.cacheProvider = cacheProvider;

            try {
                // A missing file is created with an empty root and saved here, before validation
                // runs.
                LoadPhysicalFile();
                ValidateSchema(physicalFile);
                EnsureUniqueKeys(physicalFile);
            } catch (System.Xml.XmlException ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{79E1AA0A-51CA-455E-9818-1BC931EC4C67}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (InvalidSettingsException ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{849DD0EA-FB4D-4318-A000-7D0B267ECD0B}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (Exception ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{4013E925-3789-44D5-928A-6690D7AC29DC}", Component.StorageFile, ErrorCode.None, ex);
            }
        }

        /// <summary>
        /// Works on supplied XML only; with no file path, Save never writes and always returns
        /// false.
        /// </summary>
        public XMLSettingsProvider(XDocument xmlData, ISettingsCache cacheProvider) {
            CoreUtilities.Guard.RequireNotNull(xmlData, "xmlData", Component.StorageFile, "{4E11A4FE-22E1-4779-AFC1-386A3CE46F6B}");
            CoreUtilities.Guard.RequireNotNull(cacheProvider, "cacheProvider", Component.StorageFile, "{C68B0CA4-1BFD-4A63-B092-164DB5E1968F}");

            physicalFile = xmlData;

            delegatesContentCreation = true;
            this.cacheProvider = cacheProvider;

            try {
                ValidateSchema(physicalFile);
                EnsureUniqueKeys(physicalFile);
            } catch (System.Xml.XmlException ex) {
                throw new DefaultWarningException(Strings.StringTheProvidedSettingsFileIsNotAValidXMLFile.ShortPath(), @"{79E1AA0A-51CA-455E-9818-1BC931EC4C67}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (InvalidSettingsException ex) {
                throw new DefaultWarningException(Strings.StringTheProvidedSettingsDoesNotContainValidSettingsData.ShortPath(), @"{AFC09F7F-8917-4FC8-AB0A-2AD1ACBDD0BE}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (DefaultWarningException ex) {
                throw new DefaultWarningException(Strings.StringTheProvidedSettingsDoesNotContainValidSettingsData.ShortPath(), @"{3A39FF41-193F-49C1-92AE-567F61BB08D0}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (Exception ex) {
                throw new DefaultWarningException(Strings.StringAnUnexpectedErrorOccurredWhileReadingTheSettingsFile.ShortPath(), @"{0319AF21-9F39-4F66-9F41-309C4B1C3464}", Component.StorageFile, ErrorCode.None, ex);
            }
        }

        /// <summary>
        /// <para>
        /// Gets or sets if the physical file gets updated on storing values.
        /// </para>
        /// </summary>
        public bool AutoFlush {
            get {
                return autoFlush;
            }

            set {
                autoFlush = value;
            }
        }

        /// <summary>
        /// <para>
        /// Gets a setting.
        /// </para>
        /// <para>
        /// In case the settings does not exist, it stores
        /// the setting with the default value. This value check
        /// is case sensitive.
        /// </para>
        /// </summary>
        /// <param name="key">
        /// The unique key used to store and retrieve the setting
        /// </param>
        /// <param name="defaultValue">
        /// The value which will be stored in case the key
        /// is being saved for the first time.
        /// </param>
        /// <param name="value">
        /// The value associated with the given key
        /// </param>
        /// <returns>
        /// <c>True</c> if the setting exists
        /// <c>False</c> if a new setting was created(with default value)
        /// </returns>
        public bool TryReadSetting(string key, string defaultValue, out string value) {
            CoreUtilities.Guard.RequireNotEmpty(key, "key", Component.StorageFile, "{A1F9BAA7-3A2B-419A-A58A-52C78BBCD283}");
            if (String.IsNullOrEmpty(defaultValue)) {
                defaultValue = string.Empty;
            }

            value = string.Empty;
            var result = false;
            try {
                // A cached value wins over the XML content, so only the first read of each key
                // touches the document.
                if (cacheProvider.ContainsKey(key)) {
                    value = cacheProvider.GetValue(key);
                    result = true;
                } else {
                    // An unknown key is added to the document with the default value and, when
                    // AutoFlush is on, saved.
                    result = GetOrCreateSetting(key, defaultValue, out value);
                    cacheProvider.SetValue(key, value);
                }

                return result;
            } catch (InvalidSettingsException ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{FEF6F5DA-0373-4FDD-8E2E-68A4FC19C2BC}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (Exception ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{558C3894-8BA7-4163-92D3-57BD7E326438}", Component.StorageFile, ErrorCode.None, ex);
            }
        }

        /// <summary>
        /// <para>
        /// Stores a setting.
        /// </para>
        /// <para>
        /// In case the setting already exists its value is overwritten.
        /// Else the setting is created.
        /// </para>
        /// </summary>
        /// <param name="key">The unique key used to store and retrieve the setting</param>
        /// <param name="value">The value associated with the given key</param>
        public void WriteSetting(string key, string value) {
            CoreUtilities.Guard.RequireNotEmpty(key, "key", Component.StorageFile, "{1D1A5E64-AC13-43AB-937E-53D468416F00}");
            try {
                // Looks only at direct children of the root, matching the key case sensitively.
                var settingElement = FindSetting(physicalFile.Root, key);
                if (settingElement == null) {
                    // AddSetting flushes itself, so no Flush follows in this branch.
                    AddSetting(physicalFile.Root, key, value);
                    cacheProvider.SetValue(key, value);
                } else {
                    string savedKeyValue;

                    var hasValue = TryGetSettingValue(settingElement, out savedKeyValue);
                    // An unchanged value causes no write, so repeated SetValue calls do not touch
                    // the file.
                    if (!hasValue || !string.Equals(savedKeyValue, value)) {
                        // If the Setting has no Value element, UpdateSetting writes nothing, yet
                        // the cache still takes the new value.
                        UpdateSetting(settingElement, key, value);
                        cacheProvider.SetValue(key, value);
                        Flush();
                    }
                }
            } catch (InvalidSettingsException ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{69BC5C94-48CC-4D46-853F-781B73A73884}", Component.StorageFile, ErrorCode.Error, ex);
            } catch (Exception ex) {
                throw new DefaultWarningException(Strings.StringTheSettingsRaisedAnException.ShortPath(), @"{ED196413-3B7E-4401-93B6-70879177070A}", Component.StorageFile, ErrorCode.None, ex);
            }
        }

        /// <summary>
        /// Saves the in-memory representation of settings content in the physical settings file.
        /// </summary>
        public bool Save() {
            if (delegatesContentCreation) {
                return false;
            }

            try {
                // The serialized text is compared with the last saved text to report whether the
                // content changed.
                var now = physicalFile.ToString();

                physicalFile.Save(settingFilePath);

                // The file is written even when unchanged; the result only reports whether the
                // content differs from the last save. The first save always returns true.
                var result = settings != now;

                settings = now;

                return result;
            } catch (Exception ex) {
                throw new DefaultWarningException(Strings.StringFailedToSaveTheSettingsFIle.ShortPath(), @"{9cfe3a27-f3a1-4994-ba4a-790176f44121}", Component.StorageFile, ErrorCode.None, ErrorCode2.Settings_Save_Failure, ex);
            }
        }

        /// <summary>
        /// <para>The settings xml data validation event handler.</para>
        /// </summary>
        /// <param name="sender">
        /// <para>The sender.</para>
        /// </param>
        /// <param name="e">
        /// <para>The <see cref="ValidationEventArgs" /> instance containing the xml validation data.</para>
        /// </param>
        /// <exception cref="InvalidSettingsException">
        /// <para>The xml is not compliant with the specification</para>
        /// <para>Thrown in case the xml is not compliant with the specifications</para>
        /// </exception>
        private static void OnSchemaValidation(object sender, ValidationEventArgs e) {
            // The exception we will throw
            throw new InvalidSettingsException(
                Strings.StringAnErrorOccurredWhileReadingTheSettingsXsdSchema.ShortPath() +
                e.Message, @"{6D942B95-80D5-4793-8F64-5E56709F8AC8}", Component.StorageFile, ErrorCode.Critical, ErrorCode2.XML_Std_Incorrect_XML_XSD_Contradiction);
        }

        /// <summary>
        /// <para>Ensures the specified settings are unique.</para>
        /// </summary>
        /// <param name="settings">
        /// <para>The settings.</para>
        /// </param>
        /// <exception cref="DefaultWarningException">
        /// <para>Thrown in case duplicate setting keys are found.</para>
        /// </exception>
        private static void EnsureUniqueKeys(XDocument settings) {
            // Keys are compared case sensitively and grouped over all descendants, so a Setting at
            // any depth counts. Settings with no Key attribute are ignored.
            if (settings.Root != null) {
                foreach (var keyGroup in (from element in settings.Root.Descendants(SettingElementName) where element.Attribute(KeyAttributeName) != null group element by element.Attribute(KeyAttributeName).Value)) {
                    // The first duplicated key found stops the check, e.g. a key present 3 times
                    // reports that key with count 3.
                    if (keyGroup.Count() > 1) {
                        throw new DefaultWarningException(
                            string.Format(
                                CultureInfo.InvariantCulture,
                                Strings.StringDuplicatedSettingKeysFoundId0Occurred1Times.ShortPath(),
                                keyGroup.Key,
                                keyGroup.Count()), @"{281BABD0-4D78-49A6-AE04-F20D16F9A8C8}", Component.StorageFile, ErrorCode.Error, ErrorCode2.XML_File_Redundant_Keys);
                    }
                }
            }
        }

        /// <summary>
        /// Retrieves the setting from given settings string.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="key">The setting key.</param>
        /// <returns>The setting; <c>null</c> if not found.</returns>
        private static XElement FindSetting(XElement settings, string key) {
            return settings.Elements(SettingElementName).Where(element => element.Attribute(KeyAttributeName) != null && element.Attribute(KeyAttributeName).Value == key).FirstOrDefault();
        }

        /// <summary>
        /// Sets the given setting
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        private static void UpdateSetting(XElement setting, string key, string value) {
            setting.SetAttributeValue(KeyAttributeName, key);
            var val = setting.Element(ValueElementName);
            if (val != null) {
                // The value is stored as CDATA, so any text round-trips without escaping.
                val.ReplaceNodes(new XCData(value));
            }
        }

        /// <summary>
        /// Tries to get setting value.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="value">The value. Empty <c>string</c> in case of no value.</param>
        /// <returns><c>true</c> if the setting has a value; otherwise, <c>false</c>.</returns>
        private static bool TryGetSettingValue(XElement setting, out string value) {
            value = string.Empty;
            var val = setting.Element(ValueElementName);
            if (val != null) {
                // Value returns the text of the element, so an empty Value element yields an empty
                // string and still counts as present.
                value = val.Value;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the setting value.
        /// </summary>
        /// <param name="setting">The setting.</param>
        /// <param name="defaultValue">Value to be used as default.</param>
        /// <param name="value">The value.</param>
        /// <returns><c>true</c> if the setting has a value; otherwise, <c>false</c>.</returns>
        private static bool GetSettingValue(XElement setting, string defaultValue, out string value) {
            value = string.Empty;
            var val = setting.Element(ValueElementName);
            if (val != null) {
                value = val.Value;
                return true;
            }

            // A Setting without a Value element returns the default but does not add the element
            // to the document.
            value = defaultValue;
            return false;
        }

        /// <summary>
        /// Flushes this instance.
        /// </summary>
        private void Flush() {
            // With AutoFlush off, changes stay in memory until Save is called.
            if (AutoFlush) {
                Save();
            }
        }

        /// <summary>
        /// Validates the settings against the embedded XSD schema.
        /// </summary>
        private void ValidateSchema(XDocument xDocument) {
            XmlSchema xSd = GetSchema();
            var xmlValidator = new global::StorageAccess.XmlSchemaValidator();

            // The validator's return value is not used; failure is detected from its collected
            // messages instead.
            xmlValidator.Validate(xSd, xDocument.ToString());
            if (!string.IsNullOrWhiteSpace(xmlValidator.ErrorMessage)) {
                throw new InvalidSettingsException(Strings.StringAnErrorOccurredWhileValidatingTheSettings.ShortPath() + xmlValidator.ErrorMessage, @"{70141abe-4744-418a-84d0-76134b8c72a7}", Component.StorageFile, ErrorCode.Error, ErrorCode2.Settings_XML_Read_Error);
            }
        }

        /// <summary>
        /// Gets the XSD schema used to validate the xml settings file
        /// </summary>
        /// <returns></returns>
        private XmlSchema GetSchema() {
            Stream schemaStream = null;

            try {
                // The resource name must match the embedded schema's full manifest name exactly,
                // or loading fails here.
                schemaStream = GetType().Assembly.GetManifestResourceStream(SchemaResourceName);

                if (schemaStream == null) {
                    throw new InvalidOperationException(
                        Strings.StringEmbeddedResourceXCouldNotHaveBeenFound.FormatWith(
                                SchemaResourceName).ShortPath());
                }

                return XmlSchema.Read(
                    schemaStream,
                    OnSchemaValidation);
            } finally {
                // The stream is closed in every case, including when schema reading throws.
                if (schemaStream != null) {
                    schemaStream.Close();
                }
            }
        }

        /// <summary>
        /// <para>Loads the <see cref="physicalFile" />.</para>
        /// </summary>
        /// <exception cref="InvalidSettingsException">
        /// <para>This exception is thrown in case of errors encountered while reading the settings file.</para>
        /// </exception>
        private void LoadPhysicalFile() {
            if (Alphaleonis.Win32.Filesystem.File.Exists(settingFilePath)) {
                try {
                    physicalFile = XDocument.Load(settingFilePath);
                    // The root must be named Settings exactly; any other root is rejected before
                    // schema validation.
                    if (physicalFile.Root == null || physicalFile.Root.Name != RootElementName) {
                        throw new InvalidSettingsException(Strings.StringTheProvidedSettingsFileIsNotAValidXMLFile.ShortPath(), @"{db431a7b-cdd5-402b-a6a4-335804f8357b}", Component.StorageFile, ErrorCode.Error, ErrorCode2.Settings_XML_Read_Error);
                    }
                } catch (Exception ex) {
                    // This also wraps the root-name failure above, so every read problem leaves as
                    // one InvalidSettingsException.
                    throw new InvalidSettingsException(Strings.StringAnUnexpectedErrorOccurredWhileReadingTheSettingsFile.ShortPath(), @"{4ced4ab2-a5eb-4de9-9451-18adc163749b}", Component.StorageFile, ErrorCode.Error, ErrorCode2.Settings_XML_Read_Error, ex);
                }
            } else {
                physicalFile = new XDocument();
                physicalFile.Add(new XElement(RootElementName));

                Save();
            }
        }

        /// <summary>
        /// Tries to get setting value from the setting storage. Creates a new setting in case the setting
        /// is not found.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="defaultValue">Setting value used for creating a new setting.</param>
        /// <param name="value">The setting value.</param>
        /// <returns>True in case the setting was found, False in case it was created.</returns>
        private bool GetOrCreateSetting(string key, string defaultValue, out string value) {
            value = string.Empty;
            var result = false;

            /* The physical representation of the settings in memory. */
            var settingElement = FindSetting(physicalFile.Root, key);
            if (settingElement != null) {
                result = GetSettingValue(settingElement, defaultValue, out value);
            } else {
                AddSetting(physicalFile.Root, key, defaultValue);
                value = defaultValue;
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Sets the setting.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private XElement AddSetting(XElement settings, string key, string value) {
            var newElement = new XElement(SettingElementName);
            newElement.Add(new XAttribute(KeyAttributeName, key));
            newElement.Add(new XElement(ValueElementName, new XCData(value)));

            // The new Setting goes directly under the root, where FindSetting looks for it.
            settings.Add(newElement);
            Flush();

            return newElement;
        }
    }
}
