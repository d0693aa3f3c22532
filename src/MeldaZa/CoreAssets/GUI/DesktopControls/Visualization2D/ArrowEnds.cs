/*
 * Flag set for arrowheads; Both is 3, the bitwise union of Start (1) and End (2).
 */
namespace MeldaZa.CoreAssets.GUI.DesktopControls.Visualization2D
{
	[System.FlagsAttribute]
	public enum ArrowEnds
	{
		None = 0,
		Start,
		End,
		Both = Start | End,
	}
}
