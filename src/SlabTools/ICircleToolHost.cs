using EditorContracts;

using Telerik.Windows.Data;

using MeldaZa.Products.Wall.Editor.Plates.Tools;

namespace SlabTools
{
    internal interface ICircleToolHost : IEditorTool
    {
        CircleToolViewModel SelectedTool
        {
            get;
            set;
        }

        /// <summary>
        /// Has no setter, so the collection is changed in place. RadObservableCollection raises
        /// change notifications for those edits.
        /// </summary>
        RadObservableCollection<CircleToolViewModel> Tools
        {
            get;
        }

        void Activate();
    }

    /// <summary>
    /// The contract the program registers AddSlabCircleTool under: the circle tool of the plates
    /// toolbar.
    /// </summary>
    internal interface ICircleSlabTool : ICircleToolHost
    {
    }
}
