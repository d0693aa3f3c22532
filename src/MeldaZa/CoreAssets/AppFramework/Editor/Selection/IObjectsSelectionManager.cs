using System;

namespace MeldaZa.CoreAssets.AppFramework.Editor.Selection
{
    /// <summary>
    /// The interface for an objects selection manager. Used to manage the 
    /// selection state of objects in the editor.
    /// </summary>
    public interface IObjectsSelectionManager : IDisposable
    {
		/// <summary>
		/// Property that provides/sets the number of selected objects in the view manager.
		/// </summary>
		int NoOfSelectedObjects { get; set; }
		/// <summary>
		/// Property that provides whether there any selected objects in the view manager. 
		/// </summary>
		bool Empty { get; }
		/// <summary>
		/// Property that provides whether there is any selected objects in the view manager or not.
		/// </summary>
		bool Any { get; }
		#region Methods
	
        /// <summary>
       	/// Method to check whether there is a selection.
       	/// </summary>
       	bool HasSelection();
		/// <summary>
       	/// Method to check whether the selection can be undone.
       	/// </summary>
       	bool CanUndoSelection();
		/// <summary>
       	/// Method to toggle the selection state.
       	/// </summary>
       	bool ToggleSelection(bool pSnapToTarget = true);
		/// <summary>
		/// Method to set the selection state.
		/// </summary>
		/// <param name="pRedrawScene">
		/// Determines whether the scene will be redrawn or not.
		/// </param>
		/// <param name="pClearSelection">
		/// Determines whether the selected objects collection will be cleared or not.
		/// </param>
		void SetSelectionState(bool pRedrawScene,
	   		bool pClearSelection);
		#endregion Methods
    }
}
