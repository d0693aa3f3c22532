namespace WallInfrastructure
{
	/// <summary>
	/// A view model whose state for its view can be checked for validity.
	/// </summary>
	internal interface IValidatable<TView>
	{
		bool IsValid { get; }
	}
}
