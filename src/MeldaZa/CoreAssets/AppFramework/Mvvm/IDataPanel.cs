namespace MeldaZa.CoreAssets.AppFramework.Mvvm
{
    using VisualTree;
    /// <summary>
    /// Provides the base for the common operations required to be 
    /// implemented in a data panel.
    /// </summary>
    public interface IDataPanel
    {

		#region Properties
		/// <summary>
		/// Property to return the editor name.
		/// </summary>
		string Name { get; }
		/// <summary>
		/// Gets the view object.
		/// </summary>
		IDockLayoutHost ViewObject { get; }
		#endregion Properties
		#region Methods
	
        /// <summary>
        /// Implementers act on the panel's view data; this reports whether any exists.
        /// </summary>
        bool IsViewDataDefined();
       	/// <summary>
       	/// By default the close is forced; pass false to let the panel refuse.
       	/// </summary>
       	bool TryClose(bool pForce = true);
		void Refresh();
		void UnregisterShortcuts();
		void AddLocalEventHandlers();
		/// <summary>
		/// Reset, Save and Validate work on the panel data and are separate from Close.
		/// </summary>
		void Reset();
		void Save();
		void Validate();
		void Close();
		#endregion Methods
    }
}
