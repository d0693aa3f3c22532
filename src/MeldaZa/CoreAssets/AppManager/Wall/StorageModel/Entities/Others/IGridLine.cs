using System;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    /// <summary>
    /// Represents a <c>grid line</c>.
    /// </summary>
    public interface IGridLine : IGridRendererRenderData
    {
        #region Properties
        /// <summary>
        /// Unique identifier.
        /// </summary>
        string Guid { get; set; }
        #endregion Properties
    }
}
