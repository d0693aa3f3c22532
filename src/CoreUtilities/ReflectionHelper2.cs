namespace CoreUtilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Text.RegularExpressions;

    using MeldaZa.CoreAssets.Infrastructure.Extensions;

    /// <summary>
    /// Helper class to work with <see cref="System.Reflection"/>
    /// </summary>
    /// <typeparam name="T">The type that declares the property.</typeparam>
    internal static class PropertyResolver<T>
    {
        #region Methods

        /// <summary>
        /// The property info for the given property expression.
        /// </summary>
        /// <typeparam name="TSource">The property type.</typeparam>
        /// <param name="selector">The property expression.</param>
        /// <returns>The property info of the accessed property.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
        public static PropertyInfo GetPropertyInfo<TSource>(Expression<Func<T, TSource>> selector)
        {
            Guard.RequireNotNull(selector, "selector", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{2ACF9518-55DD-4AAF-957E-E355790F031A}");

            Expression body = selector is LambdaExpression ? ((LambdaExpression)selector).Body : selector;
            if (body.NodeType != ExpressionType.MemberAccess)
            {
                throw new InvalidOperationException();
            }

            return (PropertyInfo)((MemberExpression)body).Member;
        }

        #endregion Methods
    }

    /// <summary>
    /// Utilities for helping with XML serializations.
    /// </summary>
    internal static class XmlSerialization
    {
        #region Methods

        /// <summary>
        /// Serializes the provided object to XML and returns the XML as a string.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="objectToSerialize">The object to serialize.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns>The XML as a string.</returns>
        public static string SerializeToString<T>(T objectToSerialize, IEnumerable<Type> knownTypes)
        {
            // A null object is rejected for reference types; a value type is boxed and always
            // passes.
            Guard.RequireNotNull(objectToSerialize, "objectToSerialize", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{CAD91469-CDBC-48A2-A8B5-1C1B0129BDCC}");

            // create a data protocol serializer
            System.Runtime.Serialization.DataContractSerializer serializer = knownTypes != null ?
                new System.Runtime.Serialization.DataContractSerializer(typeof(T), knownTypes) :
                new System.Runtime.Serialization.DataContractSerializer(typeof(T));

            // XmlWriter over a StringBuilder writes UTF-16 text, so the Encoding setting does not
            // change the string and the declaration may still say utf-16.
            var sb = new System.Text.StringBuilder();

            // use the XML Writer to handle writing XML
            var settings = new System.Xml.XmlWriterSettings() { Encoding = System.Text.Encoding.UTF8 };
            using (var writer = System.Xml.XmlWriter.Create(sb, settings))
            {
                // store the object to the writer
                serializer.WriteObject(writer, objectToSerialize);
                // Without flushing, buffered output could be missing from the builder when its
                // text is read.
                writer.Flush();

                // return the string of the XML
                return sb.ToString();
            }
        }

        /// <summary>
        /// Serializes the object to the given stream.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="data">The data to serialize.</param>
        /// <param name="sinkStream">The sink stream.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <param name="namespaces">The namespaces.</param>
        /// <exception cref="Failures.NullValueException">
        /// If the <paramref name="data"/> or <paramref name="sinkStream"/> are null.
        /// </exception>
        public static void SerializeToStream<T>(T data, Stream sinkStream, IList<Type> knownTypes = null, IDictionary<string, string> namespaces = null)
            where T : class
        {
            Guard.RequireNotNull(data, "data", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{5A67E89E-305B-4362-89EF-E7151DC0FEA5}");
            Guard.RequireNotNull(sinkStream, "sinkStream", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{580E94FD-D5B2-4141-9934-E8C1FA93C269}");

            // create a data protocol serializer
            if (knownTypes == null)
            {
                // An empty list gives the same serializer as passing no known types, and lets one
                // constructor serve both cases.
                knownTypes = new List<Type>();
            }

            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T), knownTypes);

            // use the XML Writer to handle writing XML
            var settings = new System.Xml.XmlWriterSettings() { Encoding = System.Text.Encoding.UTF8, CloseOutput = false, NamespaceHandling = System.Xml.NamespaceHandling.OmitDuplicates };
            using (var writer = System.Xml.XmlWriter.Create(sinkStream, settings))
            {
                // The root element is started on its own so the extra namespace declarations can
                // be written as its attributes before its content.
                serializer.WriteStartObject(writer, data);
                if (namespaces != null)
                {
                    foreach (var i in namespaces)
                    {
                        // Each entry becomes xmlns:key="value" on the root; OmitDuplicates then
                        // lets child elements reuse these prefixes instead of declaring them
                        // again.
                        writer.WriteAttributeString("xmlns", i.Key, null, i.Value);
                    }
                }

                serializer.WriteObjectContent(writer, data);
                serializer.WriteEndObject(writer);
                writer.Flush();
            }
        }

        /// <summary>
        /// Resurrects a serialized object from the given stream.
        /// </summary>
        /// <typeparam name="T">The object type.</typeparam>
        /// <param name="sourceStream">The source stream.</param>
        /// <returns>The object read from the XML.</returns>
        /// <exception cref="Failures.NullValueException">If <paramref name="sourceStream"/> is null.</exception>
        public static T DeserializeFromStream<T>(Stream sourceStream)
            where T : class
        {
            Guard.RequireNotNull(sourceStream, "sourceStream", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{FA17978B-4FF9-46A0-BBE3-2E4836016BEB}");

            // create a data contract serializer
            var serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));

            // use the XML reader to handle read the contents of the stream
            var settings = new System.Xml.XmlReaderSettings() { IgnoreComments = true };
            // Disposing the reader leaves the caller's stream open, since XmlReaderSettings does
            // not close input by default.
            using (var reader = System.Xml.XmlReader.Create(sourceStream, settings))
            {
                // return the item in the XML file
                return (T)serializer.ReadObject(reader);
            }
        }

        /// <summary>
        /// Resurrects a serialized object from the given XML string.
        /// </summary>
        /// <typeparam name="T">The type of object.</typeparam>
        /// <param name="xmlString">The XML string.</param>
        /// <param name="knownTypes">The known types.</param>
        /// <returns>The object read from the XML.</returns>
        /// <exception cref="Failures.NullValueException">If <paramref name="xmlString"/> is null.</exception>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "XML Reader simply closes the text reader.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
        public static T DeserializeFromString<T>(string xmlString, IEnumerable<Type> knownTypes)
        {
            // An empty string passes this check and fails later in the reader when no root element
            // is found.
            Guard.RequireNotNull(xmlString, "xmlString", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{AC60BA99-C16B-46C8-AA43-8AB22A238518}");

            // create a data contract serializer
            var serializer = knownTypes != null ?
                new System.Runtime.Serialization.DataContractSerializer(typeof(T), knownTypes) :
                new System.Runtime.Serialization.DataContractSerializer(typeof(T));

            // that might throw an exception, pass it up the stack
            using (var sw = new System.IO.StringReader(xmlString))
            {
                // use the XML reader to handle read the contents of the string
                var settings = new System.Xml.XmlReaderSettings() { IgnoreComments = true };
                // Disposing the reader already closes the string reader; disposing it again is
                // harmless.
                using (var reader = System.Xml.XmlReader.Create(sw, settings))
                {
                    // return the item in the XML file
                    return (T)serializer.ReadObject(reader);
                }
            }
        }

        #endregion Methods
    }

    /// <summary>
    /// Implements utility methods that work with labels, of an object or item. In this context,
    /// a label represents: "1", "2", or "1a", "2b".
    /// </summary>
    internal static class LabelSequencer
    {
        #region Fields

        /// <summary>
        /// A static compiled regular expression to parse a label.
        /// </summary>
        private static readonly Regex LabelParsingExpression = new Regex(@"^(?<BaseLabel>.*?)(?<Number>\d+)?$", RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// A constant that represents the number of letters in the English alphabet.
        /// </summary>
        private const int Alphabet = 26;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Finds a suitable label to add to the given collection.
        /// </summary>
        /// <param name="existingLabels">The existing labels.</param>
        /// <param name="initialLabel">The initial label.</param>
        /// <param name="defaultLabel">The default label.</param>
        /// <returns>
        /// A suitable unused label based on the given <paramref name="initialLabel"/> or
        /// <paramref name="defaultLabel"/>.
        /// </returns>
        /// <exception cref="Failures.NullValueException">
        /// If the <paramref name="existingLabels"/> parameter is null.
        /// </exception>
        public static string GenerateUniqueCode(IList<string> existingLabels, string initialLabel, string defaultLabel)
        {
            // ensure we have something to work with
            Guard.RequireNotNull(existingLabels, "existingCodes", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{77251D6C-CA7F-4969-BB0F-665202F1F515}");

            // if our label is empty, we'll assume this is a "new" item
            bool isNew = false;
            // A blank label counts as a new item and is built from the default label; a null
            // default yields labels that are only numbers.
            if (string.IsNullOrWhiteSpace(initialLabel))
            {
                isNew = true;
                initialLabel = defaultLabel;
            }

            // start with the first integer
            int count = 1;

            // we'll start simple with the default /initial label them tweak it for uniqueness
            var newLabel = isNew ? initialLabel + count.ToString() : initialLabel;
            // New items get the number appended directly, as "Beam1", "Beam2"; existing labels get
            // it in brackets, as "Beam (1)".
            var format = isNew ? "{0}{1}" : "{0} ({1})";
            // Matching ignores case, so "beam1" already in the list blocks "Beam1".
            while (existingLabels.Any(x => string.Equals(x, newLabel, StringComparison.OrdinalIgnoreCase)))
            {
                // For a new item the first retry builds the same text as the first try, since
                // count is still 1; it only moves on with the next pass.
                newLabel = format.Format(initialLabel, count);
                count++;
            }

            return newLabel;
        }

        /// <summary>
        /// Determines whether the specified string is all upper case.
        /// </summary>
        /// <param name="code">The string to check.</param>
        /// <returns>A value indicating whether or not the given string is upper case.</returns>
        public static bool IsAllUpperCase(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return false;
            }

            return code.ToCharArray().All(char.IsUpper);
        }

        /// <summary>
        /// Attempts to create the next suitable label based on the given previous label.
        /// </summary>
        /// <param name="existingLabels">The existing labels.</param>
        /// <param name="previousLabel">A reference to the previous label available.</param>
        /// <param name="prefix">The separator and the prefix should be placed between a label prefix and a numeric label.</param>
        /// <returns>
        /// true when the given label is properly formed, otherwise false. The value of the
        /// <paramref name="previousLabel"/> will always be a suitable unique label.
        /// </returns>
        public static bool TryIncrementLabel(IList<string> existingLabels, ref string previousLabel, string prefix = "-")
        {
            if (existingLabels == null)
            {
                throw new ArgumentNullException("existingLabels");
            }

            if (string.IsNullOrWhiteSpace(previousLabel))
            {
                return false;
            }

            string newLabel;

            // TEST: integer
            int number;
            // Whole numbers are tried before decimals so "7" becomes "8" rather than a decimal
            // form.
            if (int.TryParse(previousLabel?.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                newLabel = (++number).ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Unlike GenerateUniqueCode, these lookups are case sensitive and use the list's
                // own equality.
                while (existingLabels.Contains(newLabel))
                {
                    newLabel = (++number).ToString(System.Globalization.CultureInfo.InvariantCulture);
                }

                previousLabel = newLabel;
                return true;
            }

            // TEST: double
            double interval;
            if (double.TryParse(previousLabel?.Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out interval))
            {
                // Adding one keeps the fraction: "2.5" becomes "3.5"; with Any, thousands
                // separators and a currency sign are also accepted.
                newLabel = (++interval).ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                while (existingLabels.Contains(newLabel))
                {
                    newLabel = (++interval).ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                }

                previousLabel = newLabel;
                return true;
            }

            // not a number, get the base pattern
            var match = LabelParsingExpression.Match(previousLabel);
            if (!match.Success)
            {
                return false;
            }

            // TEST: base
            var baseLabel = match.Groups["BaseLabel"].Value;

            // do we have a number?
            int labelNumber = 1;

            // try to parse it out if we have it, otherwise leave it as one
            if (match.Groups["Number"].Success && !int.TryParse(match.Groups["Number"].Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out labelNumber))
            {
                return false;
            }

            // build a new label from the base and number
            newLabel = FormatLabel(baseLabel, prefix, labelNumber);
            while (existingLabels.Contains(newLabel))
            {
                labelNumber++;
                newLabel = FormatLabel(baseLabel, prefix, labelNumber);
            }

            // return the new value
            previousLabel = newLabel;
            return true;
        }

        /// <summary>
        /// Helper to format
        /// </summary>
        /// <param name="baseLabel">The base label.</param>
        /// <param name="prefix">The prefix.</param>
        /// <param name="labelNumber">The label number.</param>
        /// <returns>An updated prefix.</returns>
        internal static string FormatLabel(string baseLabel, string prefix, int labelNumber)
        {
            // If base label already has the prefix, then don't use the prefix. It is an indication that
            // user is giving the prefix and he doesn't want it to be added by the system.
            if (baseLabel.EndsWith(prefix))
                return string.Format("{0}{1}", baseLabel, labelNumber);
            else
                return string.Format("{0}{1}{2}", baseLabel, prefix, labelNumber);
        }

        /// <summary>
        /// Finds a suitable code based on a prefix. Commonly used to produce F1, F2, etc. for a
        /// factor variable.
        /// </summary>
        /// <param name="existingCodes">The existing codes.</param>
        /// <param name="prefix">The prefix.</param>
        /// <returns>
        /// An updated prefix.
        /// </returns>
        public static string GetNextPrefixedCode(IList<string> existingCodes, string prefix)
        {
            Guard.RequireNotNull(existingCodes, "existingCodes", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{AF838302-522A-41BB-A60F-4FF89B19D702}");
            Guard.RequireNotNull(prefix, "prefix", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.GUI, "{3FADDAE1-1DE7-485E-9373-24646BBCEF80}");

            var currentCodeNumbers = new List<int>();

            foreach (var currentCode in existingCodes)
            {
                // The prefix is put into the pattern unescaped, so regex characters in it change
                // the match; with "F", codes "F1", "f7" and "F03" match and "F1a" does not.
                var pattern = "^" + prefix + @"(\d+)$";
                var regexMatches = Regex.Matches(currentCode, pattern, RegexOptions.IgnoreCase);

                if (regexMatches.Count == 1)
                {
                    int currentNumber;
                    // Digit runs too large for an int fail to parse and are skipped.
                    if (int.TryParse(regexMatches[0]?.Groups[1]?.Value, out currentNumber))
                    {
                        currentCodeNumbers.Add(currentNumber);
                    }
                }
            }

            // With no matching codes the first code is numbered 1, as "F1"; otherwise it is one
            // above the highest, not the first gap, so "F1","F5" gives "F6".
            int maxCodeNumber = 1;

            if (currentCodeNumbers.Any())
            {
                maxCodeNumber = currentCodeNumbers.Max() + 1;
            }

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", prefix, maxCodeNumber);
        }

        /// <summary>
        /// Converts an alpha label (A, B, C, AA, BA, etc.) to its integer based equivalent (e.g. 1, 2, 3).
        /// </summary>
        /// <param name="label">The label.</param>
        /// <returns>An integer based equivalent of the given alpha label</returns>
        public static int LabelToNumber(string label)
        {
            Guard.RequireNotNull(label, "label", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{152CC270-AC8C-4D11-B7C6-2AEC8D06EDEE}");

            var ordinalDigit = 0;
            var charPow = 1;
            for (var i = label.Length - 1; i >= 0; i--)
            {
                // Letters are read as a bijective base-26 number with 'A' as 1: "A" is 1, "Z" is
                // 26, "AA" is 27, "BA" is 53; only upper-case A to Z give these values.
                ordinalDigit += (label[i] - 65 + 1) * charPow;
                // Labels of more than a few letters overflow the int with no check.
                charPow *= Alphabet;
            }

            return ordinalDigit;
        }

        /// <summary>
        /// Finds a suitable load combination case based on a list of existing load codes.
        /// </summary>
        /// <param name="existingCases">The existing codes.</param>
        /// <returns>An updated alpha case (A, B, C, AA, BA, etc.).</returns>
        public static string GetNextLabel(IList<string> existingCases)
        {
            Guard.RequireNotNull(existingCases, "existingCases", MeldaZa.CoreAssets.Infrastructure.Exceptions.Component.Infrastructure, "{39C91BA1-C59A-43C4-80B0-916538D59DFE}");

            var currentCodeNumbers = new List<int>();

            foreach (var currentCase in existingCases)
            {
                // Every existing case is parsed, so an entry not made of capital letters still
                // yields some number and can push the next label far ahead.
                currentCodeNumbers.Add(LabelToNumber(currentCase));
            }

            // An empty list starts at 1, which is "A".
            int maxCodeNumber = 1;

            if (currentCodeNumbers.Any())
            {
                maxCodeNumber = currentCodeNumbers.Max() + 1;
            }

            return NumberToLabel(maxCodeNumber);
        }

        /// <summary>
        /// Converts an integer based label (e.g. 1, 2, 3) to its alpha label equivalent (A, B, C, AA, BA, etc.).
        /// </summary>
        /// <param name="ordinalDigit">The ordinal digit.</param>
        /// <returns>
        /// An alpha equivalent of the given ordinal digit.
        /// </returns>
        public static string NumberToLabel(int ordinalDigit)
        {
            int currDigit = ordinalDigit;
            string alphaReturn = string.Empty;

            // Zero and negative numbers give an empty string.
            while (currDigit > 0)
            {
                var digit = (currDigit - 1) % Alphabet;
                alphaReturn = System.Convert.ToChar(65 + digit) + alphaReturn;
                // Subtracting the digit before dividing keeps the bijective form: 27 gives digit 0
                // ('A') then 1 ('A'), so "AA"; 26 gives digit 25 ('Z') then 0, so "Z".
                currDigit = (currDigit - digit) / Alphabet;
            }

            return alphaReturn;
        }

        #endregion Methods
    }
}
