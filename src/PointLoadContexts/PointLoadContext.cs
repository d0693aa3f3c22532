/*
 * Exposes the inherited point-load editor context through the IPointLoadContextBase and
 * ILoadValidator contracts, passing the constructor arguments straight to the base class.
 */
using LoadCaseSelection;
using EditorSupport;
using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
using MeldaZa.Products.Wall.Editor.Loads.PointLoad;
using ViewportState;

namespace PointLoadContexts
{
    internal sealed class PointLoadContext : PointLoadEditorContext, System.ComponentModel.INotifyPropertyChanged, IPointLoadContextBase, ILoadValidator
    {
        public PointLoadContext(IUndoManager undoManager, IWallProjectContext projectContext, ViewportManager viewports, LoadsContext2 loadsContext)
            : base(undoManager, projectContext, viewports, loadsContext)
        {
        }

        /// <summary>
        /// Forwards the explicit ILoadValidator.IsValid to the inherited IsValid.
        /// </summary>
        bool ILoadValidator.IsValid => IsValid;
    }
}
