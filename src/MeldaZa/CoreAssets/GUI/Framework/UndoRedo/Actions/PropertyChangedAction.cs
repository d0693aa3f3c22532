namespace MeldaZa.CoreAssets.GUI.Framework.UndoRedo.Actions
{
    using System;
    using System.Globalization;
    using System.Reflection;
    using API;
    using CoreUtilities;
    using Infrastructure.Exceptions;

    /// <summary>
    /// UndoRedo data for a property change.
    /// </summary>
    public sealed class PropertyChangedAction : IEditingAction
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyChangedAction"/> class.
        /// </summary>
        /// <param name="undoable">The undoable.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public PropertyChangedAction(IUndoable undoable, string propertyName, object oldValue, object newValue)
        {
            Guard.RequireNotNull(undoable, "undoable", Component.GUIFramework, "{DAAE46D9-98C1-4D13-9B08-C81A52DC1DA9}");
            // The name must not be empty because it is resolved by reflection each time the action
            // is undone or redone.
            Guard.RequireNotEmpty(propertyName, "propertyName", Component.GUIFramework, "{B1E6FFC3-A859-4D40-8677-48FA72DE0153}");

            this.Undoable = undoable;
            this.PropertyName = propertyName;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.Sequence = UndoActionCounter.NextSequence();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the undoable.
        /// </summary>
        public IUndoable Undoable { get; private set; }

        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets the old value.
        /// </summary>
        public object OldValue { get; private set; }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        public object NewValue { get; private set; }

        /// <summary>
        /// Gets the sequence.
        /// </summary>
        public long Sequence { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Redoes this instance.
        /// </summary>
        public void Redo()
        {
            this.MyChangeValue(this.NewValue);
        }

        /// <summary>
        /// Undoes the specified flags.
        /// </summary>
        /// <param name="flags">The flags.</param>
        public void Undo(UndoManagerFlags flags)
        {
            // Undo and redo share one setter path and differ only in which stored value they pass.
            this.MyChangeValue(this.OldValue);
        }

        /// <see cref="object.ToString"/>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "PropertyChanged: {0}: from {1} to {2}", this.PropertyName, this.OldValue, this.NewValue);
        }

        /// <summary>
        /// Changes the property value.
        /// </summary>
        /// <param name="value">The new value.</param>
        private void MyChangeValue(object value)
        {
            // Recording is switched off so that setting the property here is not recorded as a new
            // action.
            this.Undoable.UndoEnabled = false;
            // The lookup uses the runtime type of the undoable and finds only public properties
            // with exactly this case-sensitive name. Several public properties sharing the name
            // make it throw.
            PropertyInfo propertyInfo = this.Undoable.GetType().GetProperty(this.PropertyName);
            if (propertyInfo == null)
            {
                throw new InvalidOperationException("Property '" + this.PropertyName + " not found.");
            }

            // The stored value is passed as is, so a null old value sets the property back to
            // null. A value of an incompatible type makes SetValue throw.
            propertyInfo.SetValue(this.Undoable, value, null);
            this.Undoable.UndoEnabled = true;
        }

        #endregion
    }
}
