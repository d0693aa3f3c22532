namespace App.Diagrams;

/// <summary>
/// The panel view model of an editing scope, hosting a view of type <typeparamref name="TView"/>.
/// </summary>
internal interface IScopeViewModel<TView>
{
}
