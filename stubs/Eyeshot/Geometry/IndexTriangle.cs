// Stand-in for devDept Eyeshot: devDept.Geometry triangle index types.
using System;

namespace devDept.Geometry
{
    public class IndexTriangle : ICloneable
    {
        public int V1 { get; set; }
        public int V2 { get; set; }
        public int V3 { get; set; }

        public IndexTriangle() { }

        public IndexTriangle(int v1, int v2, int v3)
        {
            V1 = v1;
            V2 = v2;
            V3 = v3;
        }

        public virtual object Clone() => new IndexTriangle(V1, V2, V3);

        public override string ToString() => $"{V1}, {V2}, {V3}";
    }

    public class ColorTriangle : IndexTriangle
    {
        public int Color { get; set; }

        public ColorTriangle(int v1, int v2, int v3, int color) : base(v1, v2, v3)
        {
            Color = color;
        }

        public ColorTriangle(int v1, int v2, int v3, System.Drawing.Color color) : this(v1, v2, v3, color.ToArgb()) { }

        public override object Clone() => new ColorTriangle(V1, V2, V3, Color);
    }

    public class IndexLine
    {
        public int V1 { get; set; }
        public int V2 { get; set; }

        public IndexLine(int v1, int v2)
        {
            V1 = v1;
            V2 = v2;
        }
    }
}
