using System.ComponentModel;

namespace MeldaZa.CoreAssets.GUI.Framework;

/// <summary>
/// Represents a basic options panel.
/// </summary>
public interface IBasicSettingsPanel : INotifyPropertyChanged
{
	bool HasErrors { get; }

	/// <summary>
	/// Only CommitChanges reports an outcome; Cancel and Reset return nothing.
	/// </summary>
	SettingsCommitResult CommitChanges();

	void Cancel();

	void Reset();
}
