// Stand-in for devDept Eyeshot: devDept.Eyeshot.Labels (screen labels; they draw nothing).
using System;
using System.Drawing;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot.Labels
{
    /// <summary>
    /// Labels that draw nothing: Regen is empty and TextOnly ignores all its arguments, unlike
    /// Eyeshot's rendered labels.
    /// </summary>
    public class Label : IDisposable
    {
        public virtual void Regen(RenderContextBase renderContext, float sizeScale)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class TextOnly : Label
    {
        public TextOnly(Point3D anchorPoint, string text, Font font, Color color)
        {
        }
    }
}
