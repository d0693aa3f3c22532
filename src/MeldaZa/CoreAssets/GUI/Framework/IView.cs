/*
 * View with a title, its view model and a way to assign one.
 */
namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IView
{
	string Title { get; }

	IViewModel ViewModel { get; }

	void SetViewModel(IViewModel viewModel);
}
