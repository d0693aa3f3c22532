/*
 * Holds one literal read from template text as a boxed bool, int, double or string, and converts
 * it to the type that a template parameter type expects.
 */
using System;
using MeldaZa.CoreAssets.AppManager.Wall.Templates;

namespace TemplateParsing
{
    /// <summary>
    /// A literal parameter value read from template text.
    /// </summary>
    public sealed class ParameterValue
    {
        private readonly object value;

        public ParameterValue(bool value)
        {
            this.value = value;
        }

        public ParameterValue(int value)
        {
            this.value = value;
        }

        public ParameterValue(double value)
        {
            this.value = value;
        }

        public ParameterValue(string value)
        {
            this.value = value;
        }

        /// <summary>
        /// The value as the parameter type holds it: bool, int, double or string.
        /// </summary>
        public object ToValue(TemplateParameterType type)
        {
            switch (type)
            {
                case TemplateParameterType.Boolean:
                    return Convert.ToBoolean(value);
                // List types convert to their element type. Convert.ToInt32 rounds a double to the
                // nearest even integer, so 2.5 gives 2, and a string that does not parse throws
                // FormatException.
                case TemplateParameterType.Integer:
                case TemplateParameterType.IntegerList:
                    return Convert.ToInt32(value);
                case TemplateParameterType.Double:
                case TemplateParameterType.DoubleList:
                    return Convert.ToDouble(value);
                // Other parameter types get the stored object unchanged.
                default:
                    return value;
            }
        }
    }
}
