/*
 * Runs a caller's action inside a composite memento action of an undo manager. On an unexpected
 * exception it calls Undo(false) and wraps the exception in UndoActionException; an
 * UndoActionException passes through unchanged. Each run that finishes pushes a flag onto the
 * manager's transaction changes stack. The Func<bool> form uses these flags to discard an empty
 * outermost composite, and lets RevertActionException through without undoing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// Undo action
    /// </summary>
    public static class UndoAction
    {
        /// <summary>
        /// Run the action under undo manager control
        /// </summary>
        /// <param name="undoManager">undo manager</param>
        /// <param name="action">action</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static void Run(IUndoManager undoManager, Action action)
        {
            if (undoManager == null)
            {
                throw new ArgumentNullException(nameof(undoManager));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            try
            {
                // Opened inside the try, so the finally block closes it on every exit path.
                undoManager.BeginCompositeMementoAction();
                action();
                // Pushed only after the action returns normally; this overload always records a
                // change.
                undoManager.TransactionInfo.TransactionChanges.Push(true);
            }
            catch (UndoActionException)
            {
                // Rethrown as is, with no second Undo or wrapping; Run throws it only after
                // undoing, so nested Run calls undo once.
                throw;
            }
            catch (Exception ex)
            {
                // Undo runs before wrapping, and the original exception is kept as InnerException.
                undoManager.Undo(false);
                throw new UndoActionException(ex.Message, ex);
            }
            finally
            {
                undoManager.CompleteCompositeMementoAction();
             }
        }

        /// <summary>
        /// Run the action under undo manager control
        /// </summary>
        /// <param name="undoManager">undo manager</param>
        /// <param name="action">action</param>
        /// <returns>true if any change was made, otherwise false</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "undoManager")]
        public static bool Run(IUndoManager undoManager, Func<bool> action)
        {
            if (undoManager == null)
            {
                throw new ArgumentNullException(nameof(undoManager));
            }
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            var callerDone = false;
            var rootInvocation = false;
            var completeMemento = true;
            try
            {
                undoManager.BeginCompositeMementoAction();
                // Read after Begin, so depth 1 means this call opened the outermost composite;
                // nested calls see a larger depth.
                rootInvocation = undoManager.TransactionDepth == 1;
                var hasChanges = action();
                // The action's own result is pushed, so returning false marks this level as having
                // made no change.
                undoManager.TransactionInfo.TransactionChanges.Push(hasChanges);
                return hasChanges;
            }
            catch (RevertActionException)
            {
                // Closes the composite here and clears completeMemento, so the finally block
                // neither discards nor completes a second time; no Undo is called.
                completeMemento = false;
                undoManager.CompleteCompositeMementoAction();
                throw;
            }
            catch (UndoActionException)
            {
                // callerDone keeps the finally block from discarding the composite after a
                // failure.
                callerDone = true;
                throw;
            }
            catch (Exception ex)
            {
                callerDone = true;
                undoManager.Undo(false);
                throw new UndoActionException(ex.Message, ex);
            }
            finally
            {
                // True if any flag on the stack is true, including flags from nested runs; for
                // example, flags {false, true} give true.
                var hasChanges = undoManager.TransactionInfo.TransactionChanges.Any(item => item);
                if (completeMemento)
                {
                    // Only an outermost run that made no recorded change and did not fail drops
                    // its composite, so an empty edit leaves no undo step.
                    if (!hasChanges && !callerDone && rootInvocation)
                    {
                        undoManager.DiscardLastCompositeUndoAction();
                    }
                    undoManager.CompleteCompositeMementoAction();
                }
            }
        }

        /// <summary>
        /// Undo action exception
        /// </summary>
        [Serializable]
        [SuppressMessage("Microsoft.Naming", "CA1716: Identifiers should not match keywords", MessageId = "Undo")]
        [SuppressMessage("Microsoft.Usage", "CA2237:Mark ISerializable types with serializable", Justification = "No need to serialize")]
        public sealed class UndoActionException : Exception
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="UndoActionException"/> class.
            /// </summary>
            public UndoActionException()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="UndoActionException"/> class.
            /// </summary>
            /// <param name="message">message</param>
            public UndoActionException(string message) : base(message)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="UndoActionException"/> class.
            /// </summary>
            /// <param name="message">message</param>
            /// <param name="innerException">inner exception</param>
            public UndoActionException(string message, Exception innerException) : base(message, innerException)
            {
            }
        }
    }
}
