/*
 * Pairs a split container with two viewports and never changes afterwards. The constructor throws
 * ArgumentNullException for any null argument, so none of the three properties can return null.
 */
using System;
using Telerik.Windows.Controls;
using MeldaZa.Products.Wall.Viewports.API;

namespace ViewportState
{
    internal sealed class SplitViewportPair
    {
        #region Private Fields

        private readonly RadSplitContainer container;
        private readonly IViewport viewport1;
        private readonly IViewport viewport2;

        #endregion //Private Fields

        #region Constructors

        public SplitViewportPair(RadSplitContainer container, IViewport viewport1, IViewport viewport2)
        {
            this.container = container ?? throw new ArgumentNullException("container");
            this.viewport1 = viewport1 ?? throw new ArgumentNullException("viewport1");
            this.viewport2 = viewport2 ?? throw new ArgumentNullException("viewport2");
        }

        #endregion Constructors

        #region Public Properties

        public RadSplitContainer Container => container;

        /// <summary>
        /// Viewport1 and Viewport2 keep the order given to the constructor; nothing here ties
        /// either one to a side of the container.
        /// </summary>
        public IViewport Viewport1 => viewport1;

        public IViewport Viewport2 => viewport2;

        #endregion //Public Properties

    }
}
