// Stand-in for devDept Eyeshot: devDept.Graphics.Material (named colours only).
using System.Drawing;

namespace devDept.Graphics
{
    public class Material
    {
        public Material(string name, Color diffuse)
        {
            Name = name;
            Diffuse = diffuse;
        }

        /// <summary>
        /// Ambient, specular and shininess are dropped here; Eyeshot's Material keeps them.
        /// </summary>
        public Material(string name, Color ambient, Color diffuse, Color specular, float shininess) : this(name, diffuse)
        {
        }

        public string Name { get; }
        public Color Diffuse { get; set; }
    }
}
