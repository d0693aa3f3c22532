namespace UnitFormatting
{
    /// <summary>
    /// Represent the result of a <see cref="IFormattedValueFactory.FormatValue"/> operation.
    /// </summary>
    public sealed class RangeCheckResult
    {
        /// <summary>
        /// Returns a <see cref="RangeCheckResult"/> indicating that a <see cref="IFormattedValueFactory.FormatValue"/> operation was successful.
        /// </summary>
        /// <value>A <see cref="RangeCheckResult"/> indicating that a <see cref="IFormattedValueFactory.FormatValue"/> operation was successful.</value>
        public static RangeCheckResult Success
        {
            get { return SuccessInstance; }
        }

        /// <summary>
        /// One shared success result, with IsValid true and ErrorMessage null.
        /// </summary>
        private static readonly RangeCheckResult SuccessInstance = new RangeCheckResult(true);

        private bool isValid;

        private string errorMessage;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RangeCheckResult"/> class with a given error.
        /// </summary>
        /// <param name="errorMessage">A <see cref="string"/> representing the result of the unit validation.</param>
        public RangeCheckResult(string errorMessage)
        {
            // The message alone decides validity. Null, empty or whitespace-only means valid, so "
            // " gives IsValid true with that text kept as ErrorMessage.
            this.ErrorMessage = errorMessage;
            this.IsValid = string.IsNullOrWhiteSpace(errorMessage);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RangeCheckResult"/> class with a given validity.
        /// </summary>
        /// <param name="validationResult"><see langword="true"/> if the value was valid.</param>
        public RangeCheckResult(bool validationResult)
        {
            // ErrorMessage stays null, so false gives an invalid result with no message.
            this.IsValid = validationResult;
        }

        public bool IsValid
        {
            get
            {
                return this.isValid;
            }

            private set
            {
                this.isValid = value;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            private set
            {
                this.errorMessage = value;
            }
        }
    }
}
