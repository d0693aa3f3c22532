/*
 * Holds the header text, command parameter and icon of one context menu item and reports each
 * change through the base class's changing and changed notifications. Every setter skips
 * notification when the new value equals the current one. Otherwise it raises the changing event,
 * stores the value, then raises the changed event, so listeners see the old value first and the
 * new one after.
 */
using MeldaZa.CoreAssets.GUI.DesktopControls;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;
using System.Diagnostics.CodeAnalysis;

namespace MeldaZa.CoreAssets.GUI.Framework.Items
{
    /// <summary>
    /// Contains data to construct context menu item.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "DataBase", Justification = "It is not database")]
    public class ContextMenuItemBase : NotifyPropertyChangedObjectBase, IContextMenuItemBase
    {
        #region Properties

        private string header;
        /// <summary>
        /// The text of the item. 
        /// </summary>
        public string Header
        {
            get { return header; }
            set
            {
                // String inequality compares contents, so assigning an equal string held in
                // another instance raises nothing.
                if (header != value)
                {
                    RaisePropertyChanging(nameof(Header));
                    header = value;
                    RaisePropertyChanged(nameof(Header));
                }
            }
        }

        private object commandParameter;
        /// <summary>
        /// The parameter to send with the command of the item.
        /// </summary>
        public object CommandParameter
        {
            get { return commandParameter; }
            set
            {
                // Both sides are typed object, so this compares references: assigning a boxed 5
                // twice creates two boxes and raises both notifications.
                if (commandParameter != value)
                {
                    RaisePropertyChanging(nameof(CommandParameter));
                    commandParameter = value;
                    RaisePropertyChanged(nameof(CommandParameter));
                }
            }
        }

        private object icon;
        /// <summary>
        /// The image of the item.
        /// </summary>
        public object Icon
        {
            get { return icon; }
            set
            {
                if (icon != value)
                {
                    RaisePropertyChanging(nameof(Icon));
                    icon = value;
                    RaisePropertyChanged(nameof(Icon));
                }
            }
        }
        #endregion Properties
    }
}
