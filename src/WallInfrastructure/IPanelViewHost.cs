namespace WallInfrastructure
{
	/// <summary>
	/// A panel view model that hosts a panel view of the given type.
	/// </summary>
	public interface IPanelViewHost<TView>
	{
	}
}
