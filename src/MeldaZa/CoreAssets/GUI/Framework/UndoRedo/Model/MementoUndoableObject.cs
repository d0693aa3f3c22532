using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Model
{
    /// <summary>
    /// Undoable object that implements memento design pattern to capture and restore the object state
    /// and <see cref="IUndoManager"/> to enable undo and redo functionality.
    /// </summary>
    /// <seealso cref="MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API.IUndoable" />
    public class MementoUndoableObject : MementoUndoableBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MementoUndoableObject" /> class.
        /// </summary>
        /// <param name="undoManager">undo manager</param>
        public MementoUndoableObject(IUndoManager undoManager) : base(undoManager)
        {
        }

        /// <summary>
        /// Raises the undoable property changed.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public new void RaiseUndoablePropertyChanged(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Pass propertyName explicitly; otherwise CallerMemberName in the base would give this
            // wrapper's name. This runs the MementoUndoableBase version, which pushes no property
            // action.
            base.RaiseUndoablePropertyChanged(oldValue, newValue, propertyName);
        }

        /// <summary>
        /// Raises the undoable property changing.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public new void RaiseUndoablePropertyChanging(object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Call this before assigning the value, because the owner snapshot is taken now and
            // would otherwise hold the new state.
            base.RaiseUndoablePropertyChanging(oldValue, newValue, propertyName);
        }

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public new void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            // These hide the protected members with new rather than override, so calls made inside
            // the base classes do not reach these wrappers.
            base.RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the property changing.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public new void RaisePropertyChanging([CallerMemberName] string propertyName = null)
        {
            // A plain notification that records nothing for undo.
            base.RaisePropertyChanging(propertyName);
        }
    }
}
