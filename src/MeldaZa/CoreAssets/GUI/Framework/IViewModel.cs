/*
 * View model typed by its covariant view, exposing that view and its title.
 */
using System.ComponentModel;

namespace MeldaZa.CoreAssets.GUI.Framework;

public interface IViewModel<out TView> : INotifyPropertyChanged, IViewModel where TView : IView
{
	TView View { get; }

	string ViewTitle { get; }
}
