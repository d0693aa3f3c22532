/*
 * Holds a split container together with the two viewports placed in it, as an immutable record
 * whose three references are set once at construction and exposed read-only.
 */
using System;
using Telerik.Windows.Controls;
using MeldaZa.CoreAssets.AppFramework.Viewports.API;

namespace DockedViewports
{
	internal sealed class SplitViewportPair
    {

        // Fields
        private readonly RadSplitContainer container;
        private readonly IViewportCore viewport1;
        private readonly IViewportCore viewport2;

        // Constructors
        public SplitViewportPair(RadSplitContainer container, IViewportCore viewport1, IViewportCore viewport2)
		{
            // Each argument is checked for null and throws ArgumentNullException naming it, so
            // none of the three properties ever returns null.
            this.container = container ?? throw new ArgumentNullException("container");
            this.viewport1 = viewport1 ?? throw new ArgumentNullException("viewport1");
            this.viewport2 = viewport2 ?? throw new ArgumentNullException("viewport2");
        }

        // Properties
        public RadSplitContainer Container
		{
			get
			{
				return container;
			}
		}

		public IViewportCore Viewport1
		{
			get
			{
				return viewport1;
			}
		}

		public IViewportCore Viewport2
		{
			get
			{
				return viewport2;
			}
		}
    }
}
