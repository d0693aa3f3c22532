using System.Collections.Generic;
using devDept.Eyeshot.Entities;

namespace MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Core.Entities
{
    /// <summary>
    /// An entity drawn at the same size on screen at every zoom (load arrows, restraint symbols,
    /// stiffener quads): its world geometry is recomputed from the editor's screen-to-world scale.
    /// </summary>
    public interface IInvariantScreenSizeEntity
    {
    }

    /// <summary>
    /// A screen-sized entity that also stands for real geometry, which world-space logic (snapping,
    /// selection) uses instead of the screen-sized shape.
    /// </summary>
    public interface IInvariantScreenSizeEntityWithRealPosition : IInvariantScreenSizeEntity
    {
        IList<Entity> GetRealEntities();
    }

    /// <summary>
    /// A mesh whose vertices are recomputed by Update after a zoom or a change of its points.
    /// </summary>
    public interface IUpdatableMeshEntity
    {
        void Update();
    }
}
