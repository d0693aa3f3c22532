/*
 * Gathers small internal helpers: a disposable that runs actions on creation and disposal,
 * debug-only tracing, disposal that swallows exceptions, property-by-property equality through
 * reflection, and two cancellation checkers, one driven by a predicate and one by a
 * CancellationToken. SuppressMessageAttribute is conditional on CODE_ANALYSIS, so defining the
 * symbol keeps those attributes in the assembly. The only shared state is the static stack trace
 * provider in DebugHelpers.
 */
#define CODE_ANALYSIS

namespace Runtime.Utilities
{
    #region D2 / <D2File>CleanUp.cs

    /// <summary>
    /// Runs one action when created and another when disposed, for use in a using block. Example:
    /// using (ActionDisposable.Create(Begin, End)) { ... } calls Begin at once and End when the
    /// block exits, including by exception.
    /// </summary>
    internal sealed class ActionDisposable : System.IDisposable
    {
        #region Fields

        private readonly System.Action disposeAction;

        #endregion

        #region Constructors

        /// <summary>
        /// The enter action runs inside the constructor. If it throws, no instance is returned and
        /// the dispose action never runs.
        /// </summary>
        private ActionDisposable(System.Action a, System.Action b)
        {
            this.disposeAction = b;
            if (a != null)
            {
                a();
            }
        }

        #endregion

        #region Members

        public static System.IDisposable OnDispose(System.Action a)
        {
            return new ActionDisposable(null, a);
        }

        public static System.IDisposable OnEnter(
            System.Action a)
        {
            return new ActionDisposable(a, null);
        }

        public static System.IDisposable Create(
            System.Action a,
            System.Action b)
        {
            return new ActionDisposable(a, b);
        }

        /// <summary>
        /// Every call runs the stored action, so disposing twice runs it twice. With no stored
        /// action, this does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.disposeAction != null)
            {
                this.disposeAction();
            }
        }

        #endregion
    }

    #endregion

    #region D2 / <D2File>DebugInfo.cs

    /// <summary>
    /// Tracing helpers whose calls, including argument evaluation, are dropped from builds without
    /// DEBUG. Only WarmUpProvider and the provider property remain usable in every build.
    /// </summary>
    internal static class DebugHelpers
    {
        #region Fields

        static IStackTraceProvider stackTraceInfoProvider;

        #endregion

        #region Members

        /// <summary>
        /// The value itself is not used. Only the static type T0 is passed on, with an empty
        /// message.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceValue<T0>(
            this T0 obj)
        {
            Debug(typeof(T0), string.Empty);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceObject<T0>(
            this T0 obj)
        {
            Debug(typeof(T0), string.Empty);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceNamed<T0>(
            this T0 obj,
            string message)
        {
            Debug(typeof(T0), message);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceNamed<T0>(
            this T0 obj,
            string message,
            bool includeParameterName)
        {
            Debug(typeof(T0), message, includeParameterName);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceNamed(
            System.Type type,
            string message)
        {
            Debug(type, message);
        }

        [System.Diagnostics.Conditional("DEBUG")]
        public static void TraceNamed(
            System.Type type,
            string message,
            bool includeParameterName)
        {
            Debug(type, message, includeParameterName);
        }

        /// <summary>
        /// Not conditional, so it runs in every build. It reads StackTraceInfoProvider once and
        /// ignores any exception from doing so.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
            )]
        public static void WarmUpProvider()
        {
            try
            {
                var provider = StackTraceInfoProvider;
            }
            catch (System.Exception)
            {
                //Ignored, Debug only
            }
        }

        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
            )]
        static void Debug(
            System.Type type,
            string message,
            bool includeParameterName = false)
        {
            try
            {
                // The frame offset passed to the provider is 3 normally and 4 when
                // includeParameterName is true, which takes the description from one frame further
                // out.
                var frameOffset = 3;
                if (includeParameterName)
                {
                    frameOffset += 1;
                }

                // Falls back to "UnknownMethodName" when no provider is set, and also when the
                // provider returns null, empty or whitespace.
                var methodName = StackTraceInfoProvider != null
                    ? StackTraceInfoProvider.GetFrameDescription(
                        frameOffset)
                    : "UnknownMethodName";

                methodName = string.IsNullOrWhiteSpace(methodName)
                    ? "UnknownMethodName"
                    : methodName;
            }
            catch (System.Exception)
            {
                //Ignored, Debug only.
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static and unsynchronized, so one provider is shared by every caller in the process.
        /// Null is allowed, and Debug handles it.
        /// </summary>
        public static IStackTraceProvider StackTraceInfoProvider
        {
            get { return stackTraceInfoProvider; }
            set { stackTraceInfoProvider = value; }
        }

        #endregion
    }

    #endregion

    #region D2 / <D2File>DisposableExtensions.cs

    internal static class DisposableExtensions
    {
        #region Members

        /// <summary>
        ///     Disposes the specified instances suppressing the thrown exceptions.
        /// </summary>
        /// <param name="instance">The instance to dispose.</param>
        /// <param name="onExceptionAction"> Callback for exception handling. </param>
        public static void DisposeSafely(this System.IDisposable instance,
                                                     System.Action<string,
                                                                    System.Exception> onExceptionAction = null)
        {
            // A null instance is skipped. Any exception from Dispose is caught here and never
            // reaches the caller.
            try
            {
                if (instance != null)
                {
                    instance.Dispose();
                }
            }
            catch (System.Exception exception)
            {
                // Without a callback, the exception is dropped silently. With one, the callback
                // receives a localized failure message and the exception.
                if (onExceptionAction != null)
                {
                    onExceptionAction.Invoke(
                        MeldaZa.CoreAssets.Infrastructure.Extensions.StringExtensions.
                            Localize("Failed to dispose object"), exception);
                }
            }
        }

        #endregion
    }

    #endregion

    #region D2 / <D2File>ObjectExtensions.cs

    internal static class ObjectEquality
    {
        #region Members

        /// <summary>
        /// Reads only the public instance properties of the static type T0, not those added by a
        /// derived runtime type. Two nulls are equal, and one null against a value is not. Property
        /// values compare through Equals, so reference types without an override compare by
        /// identity. Example: {X=1,Y=2} against {X=1,Y=3} passes X and returns false at Y.
        /// </summary>
        public static bool ArePropertiesEqual<T0>(
            T0 a,
            T0 b)
        {
            if ((object)b == null && (object)a == null)
            {
                return true;
            }

            if ((object)a != null && (object)b != null)
            {
                foreach (var property in typeof(T0).GetProperties(System.Reflection.BindingFlags.Public
                                                                | System.Reflection.
                                                                  BindingFlags.Instance))
                {
                    var valueA = property.GetValue(a, null);
                    var valueB = property.GetValue(b, null);

                    // A property that is null on both sides counts as equal and is skipped.
                    if ((valueA != null) || (valueB != null))
                    {
                        if ((valueA == null) || (valueB == null))
                        {
                            return false;
                        }

                        if (!valueA.Equals(valueB))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            return false;
        }

        #endregion
    }

    #endregion

    #region D2 / <D2File>TraceCheck.cs

    /// <summary>
    /// Reports cancellation by calling a predicate on every query. With no predicate set, it never
    /// reports cancellation.
    /// </summary>
    internal sealed class PredicateCancellationSignal : CancellationChecker
    {
        #region Fields

        System.Func<bool> func;

        #endregion

        #region Properties

        public System.Func<bool> Func
        {
            get { return func; }
            set { func = value; }
        }

        public bool IsCancellationRequested
        {
            get
            {
                return Func == null ? false : Func();
            }
        }

        /// <summary>
        /// Always null, because no CancellationToken backs this signal.
        /// </summary>
        public System.Nullable<System.Threading.CancellationToken> InternalToken
        {
            get { return null; }
        }

        #endregion

        #region Members

        public void ThrowIfCancellationRequested()
        {
            if (IsCancellationRequested)
            {
                // Thrown without a token, since none exists here. Reading IsCancellationRequested
                // calls the predicate once.
                throw new System.OperationCanceledException();
            }
        }

        #endregion
    }

    #endregion

    #region D2 / <D2File>TraceCheckFactory.cs

    internal sealed class TokenCancellationSignal : CancellationChecker
    {
        #region Fields

        /// <summary>
        /// A shared instance over CancellationToken.None, which can never be cancelled.
        /// </summary>
        static readonly CancellationChecker none =
            new TokenCancellationSignal(System.Threading.CancellationToken.None);

        readonly System.Threading.CancellationToken token;

        #endregion

        #region Constructors

        public TokenCancellationSignal(System.Threading.CancellationToken token)
        {
            this.token = token;
        }

        #endregion

        #region Properties

        public static CancellationChecker None
        {
            get { return none; }
        }

        public bool IsCancellationRequested
        {
            get
            {
                return this.token.IsCancellationRequested;
            }
        }

        public System.Nullable<System.Threading.CancellationToken> InternalToken
        {
            // Wraps the token, so this checker, unlike the predicate-based one, always exposes a
            // token.
            get { return new System.Nullable<System.Threading.CancellationToken>(this.token); }
        }

        #endregion

        #region Members

        public void ThrowIfCancellationRequested()
        {
            // Throws OperationCanceledException carrying this token once the token is cancelled.
            this.token.ThrowIfCancellationRequested();
        }

        #endregion
    }

    #endregion
}
