using System;
using MeldaZa.CoreAssets.AppFramework.Viewports.API;

namespace DockedViewports
{
	/// <summary>
	/// Provides data for an event in <see cref="T:MeldaZa.CoreAssets.AppFramework.Viewports.API.IViewportCore" />.
	/// </summary>
	public abstract class ViewportPaneBase : EventArgs
	{
		// Fields
		private readonly IViewportCore viewport;

		// Constructors
		protected ViewportPaneBase(IViewportCore viewport)
		{
			// No null check is made, so Viewport is null when a subclass passes null.
			this.viewport = viewport;
        }

		// Properties
        public IViewportCore Viewport
		{
			get
			{
				return viewport;
			}
		}
    }
}
