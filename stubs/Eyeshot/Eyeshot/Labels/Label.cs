// Stand-in for devDept Eyeshot: devDept.Eyeshot.Labels (screen labels; they keep their text and draw nothing).
using System;
using System.Drawing;
using devDept.Geometry;
using devDept.Graphics;

namespace devDept.Eyeshot.Labels
{
    public class Label : IDisposable
    {
        protected Label(Point3D anchorPoint)
        {
            AnchorPoint = anchorPoint;
        }

        public Point3D AnchorPoint { get; set; }

        public virtual void Regen(RenderContextBase renderContext, float sizeScale)
        {
        }

        public virtual void Dispose()
        {
        }
    }

    public class TextOnly : Label
    {
        public TextOnly(Point3D anchorPoint, string text, Font font, Color color) : base(anchorPoint)
        {
            Text = text;
            Font = font;
            Color = color;
        }

        public string Text { get; set; }
        public Font Font { get; set; }
        public Color Color { get; set; }
    }
}
