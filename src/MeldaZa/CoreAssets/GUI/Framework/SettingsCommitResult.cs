namespace MeldaZa.CoreAssets.GUI.Framework;

/// <summary>
/// What <see cref="IBasicSettingsPanel.CommitChanges"/> reports.
/// </summary>
public sealed class SettingsCommitResult
{
}
