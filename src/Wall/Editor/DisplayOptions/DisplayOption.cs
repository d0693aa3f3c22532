using System.Collections.Generic;
using MeldaZa.CoreAssets.GUI.DesktopControls.Data;

namespace Wall.Editor.DisplayOptions
{
    /// <summary>
    /// One check box of the display options popup, bound to a flag of the viewport's render options
    /// by its property path; child options depend on it (disabled while it is unchecked).
    /// </summary>
    internal sealed class DisplayOption : NotifyPropertyChangedObjectBase
    {
        private bool isChecked;
        private bool isEnabled = true;

        public DisplayOption(string renderOptionProperty)
        {
            RenderOptionProperty = renderOptionProperty;
        }

        /// <summary>
        /// Gets the path of the render options flag the option shows and sets.
        /// </summary>
        public string RenderOptionProperty { get; }

        public bool IsChecked
        {
            get => isChecked;
            set => SetProperty(ref isChecked, value);
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        /// <summary>
        /// Gets the options that depend on this one.
        /// </summary>
        public List<DisplayOption> ChildOptions { get; } = new List<DisplayOption>();
    }
}
