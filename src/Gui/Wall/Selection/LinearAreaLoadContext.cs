/*
 * Presents the area-load editor context through the IValidatable and IAreaLoadEditor interfaces.
 * It passes its four dependencies unchanged to the base constructor and adds no behaviour beyond
 * the interface mapping.
 */
namespace Gui.Wall.Selection
{
	using System.ComponentModel;
	using MeldaZa.CoreAssets.GUI.Framework.UndoRedo.API;
	using MeldaZa.Products.Wall.Editor.Loads.LinearAreaLoad;
	using global::EditorSupport;
	using global::LinearAreaLoads;
	using global::ViewportState;
	using global::LoadCaseSelection;

	internal sealed class LinearAreaLoadContext : LinearAreaLoadEditorContext, INotifyPropertyChanged, IValidatable, IAreaLoadEditor
	{
	#region Constructors (1) 

		public LinearAreaLoadContext(IUndoManager undoManager, IWallProjectContext projectContext, ViewportManager viewports, LoadsContext2 loadsContext)
		: base(undoManager, projectContext, viewports, loadsContext)
		{
		}

	#endregion Constructors 

		#region Members (1) 

		/// <summary>
		/// Explicit implementation, so callers holding an IValidatable read the inherited IsValid
		/// value.
		/// </summary>
		bool IValidatable.IsValid => IsValid;

	#endregion 
	}
}
