using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo
{
    /// <summary>
    /// Undo transactions
    /// </summary>
    public sealed class UndoTransactionInfo
    {
        /// <summary>
        /// Gets the transaction changes.
        /// </summary>
        /// <value>The transaction changes flag.</value>
        public ConcurrentStack<bool> TransactionChanges { get; } = new ConcurrentStack<bool>();

        /// <summary>
        /// Clears this instance.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
            Justification = "Represents an operation that does not need to be property.")]
        public void Clear()
        {
            // Clears every change flag. UndoAction.Run treats any true flag left on this stack as
            // a change in the current group.
            TransactionChanges.Clear();
        }
    }
}
