using MeldaZa.CoreAssets.GUI.DesktopControls.Editor;

namespace MeldaZa.CoreAssets.Wall.Core.Rendering.Core
{
	/// <summary>
	/// Base of the helpers that draw labels over an editor's overlay.
	/// </summary>
	public abstract class LabelsRenderHelperBase<TEditor> where TEditor : EyeshotEditor
	{
		public abstract TEditor Editor { get; }

		/// <summary>
		/// Draws the labels; the base draws nothing.
		/// </summary>
		public virtual void Render()
		{
		}
	}
}
