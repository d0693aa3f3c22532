namespace MeldaZa.CoreAssets.GUI.Framework.Tools
{
    using Definitions;
    using Enums;
    using Interfaces.Logic;
    using Interfaces.ViewContainer;
    using Types;

    /// <summary>
    /// Base class for creation/edition tools.
    /// </summary>
    public class EditionToolBaseForAssignment : EditionToolBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditionToolBaseForAssignment"/> class.
        /// </summary>
        /// <param name="toolContext">The tool context.</param>
        protected EditionToolBaseForAssignment(IToolContext toolContext)
          : base(toolContext)
        {

        }

        /// <summary>
        /// Gets or sets selected row.
        /// </summary>
        public IDefinitionGridRow SelectedRow { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether is selection made with the left mouse button.
        /// </summary>
        protected bool IsSelectionMadeWithLeftMouseButton { get; set; }
    }
}
