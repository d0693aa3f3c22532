using DockedViewports;

namespace MeldaZa.CoreAssets.AppFramework.Viewports.API
{
    /// <summary>
    /// The interface for the <c>host</c> virtual implementation of 
    /// viewport objects manager used to manage the data contained in the viewport.
    /// </summary>
    public interface IViewportCore
    {
		/// <summary>
		/// Property to provide the view object.
		/// </summary>
		object View { get; }

		/// <summary>
		/// Property to determine whether the viewport is the 
		/// active viewport or not.
		/// </summary>
		bool IsActive { get; set; }
		/// <summary>
		/// Property to provide the host for the viewport manager.
		/// </summary>
		ViewportDockPane Host { get; set; }
		/// <summary>
		/// Property will return the unique counter identifier.
		/// </summary>
		int AutoIdentifier { get; }
		/// <summary>
		/// Property to determine whether the viewport was 
		/// marked for deletion/closing or not.
		/// </summary>
		bool MarkedForClosing { get; set; }
		#region Methods
	
        /// <summary>
       	/// Used to invalidate the viewport.
       	/// </summary>
        void Invalidate();
		#endregion Methods
    }
}
