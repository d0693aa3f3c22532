namespace WallInfrastructure
{
	/// <summary>
	/// A view model that creates and holds its view.
	/// </summary>
	public interface IViewHost<TView>
	{
		/// <summary>
		/// Gets the view, created on first access.
		/// </summary>
		TView View { get; }
	}
}
