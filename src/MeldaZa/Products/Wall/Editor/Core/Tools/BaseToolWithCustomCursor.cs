using App.Diagrams;
using jo;

namespace MeldaZa.Products.Wall.Editor.Core.Tools
{
    /// <summary>
    /// Base of the tools that show their own mouse cursor over the editor.
    /// </summary>
    internal abstract class BaseToolWithCustomCursor : EditorToolBase
    {
        protected BaseToolWithCustomCursor(ToolServices services)
            : base(services)
        {
        }

        /// <summary>
        /// Sets the tool's cursor on the editor; the default keeps the editor's cursor.
        /// </summary>
        protected virtual void UpdateCursor()
        {
        }
    }
}
