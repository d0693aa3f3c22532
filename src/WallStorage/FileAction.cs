namespace WallStorage
{
	/// <summary>
	/// The user's answer when a save would overwrite a project written by a newer version.
	/// </summary>
	public enum FileAction
	{
		Cancel,
		OverwriteFile,
		SaveInSuggestedLocation
	}
}
