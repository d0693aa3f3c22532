namespace MeldaZa.Kernel.Fem.ResFiles.Output
{
	/// <summary>
	/// The product whose results files are named: "mats0001.res" or "wall0001.res".
	/// </summary>
	public enum OutputFileKind
	{
		Mats,
		Wall
	}
}
