using System;

namespace MeldaZa.CoreAssets.AppManager.Wall.Geometry.Meshing
{
    /// <summary>
    /// Carries a Code so callers can tell capacity and element-count failures apart without parsing
    /// the localized message.
    /// </summary>
    [Serializable]
    public sealed class AnalyticalModelException : Exception
    {
        #region Constructors (3)

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticalModelException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="code">The code.</param>
        public AnalyticalModelException(string message, AnalyticalModelExceptionCode code)
            : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticalModelException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="code">The code.</param>
        /// <param name="innerException">The inner exception.</param>
        public AnalyticalModelException(string message, AnalyticalModelExceptionCode code, Exception innerException)
            : base(message, innerException)
        {
            Code = code;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticalModelException"/> class.
        /// </summary>
        public AnalyticalModelException()
        {
        }
        #endregion Constructors

        #region Properties (1)

        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public AnalyticalModelExceptionCode Code { get; }

        #endregion Properties
    }
}
