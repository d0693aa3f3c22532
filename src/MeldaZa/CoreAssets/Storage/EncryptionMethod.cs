namespace MeldaZa.CoreAssets.Storage
{
	/// <summary>
	/// The encryption of a storage archive, as written in its manifest.
	/// </summary>
	public enum EncryptionMethod
	{
		None
	}
}
