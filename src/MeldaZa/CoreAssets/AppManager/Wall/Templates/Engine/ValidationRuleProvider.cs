using MeldaZa.CoreAssets.Units;

namespace MeldaZa.CoreAssets.AppManager.Wall.Templates.Engine
{
    /// <summary>
    /// A script condition on parameter values and the message shown when it is false.
    /// </summary>
    internal sealed class ValidationRule
    {
        public ValidationRule(string executionCode, string errorMessage)
        {
            ExecutionCode = executionCode;
            ErrorMessage = errorMessage;
        }

        public string ExecutionCode { get; }

        public string ErrorMessage { get; }
    }

    /// <summary>
    /// Turns a range bound of a parameter, a comparison such as "&gt;= 0.5" or "&lt; depth", into a
    /// rule on the parameter.
    /// </summary>
    internal sealed class ValidationRuleProvider
    {
        private readonly UnitSystem unitSystem;

        public ValidationRuleProvider(UnitSystem unitSystem)
        {
            this.unitSystem = unitSystem;
        }

        /// <summary>
        /// Null for a blank bound.
        /// </summary>
        public ValidationRule ValidateRange(string key, string expression)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return null;
            }

            var bound = expression.Trim();
            return new ValidationRule(key + " " + bound, "The value of " + key + " must be " + bound + ".");
        }
    }
}
