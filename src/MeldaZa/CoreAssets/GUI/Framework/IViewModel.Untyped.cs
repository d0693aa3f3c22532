namespace MeldaZa.CoreAssets.GUI.Framework;

/// <summary>
/// A view model, whatever its view type.
/// </summary>
public interface IViewModel
{
}
