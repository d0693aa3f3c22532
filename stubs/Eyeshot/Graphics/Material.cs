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
            Ambient = diffuse;
            Specular = Color.Black;
        }

        public Material(string name, Color ambient, Color diffuse, Color specular, float shininess) : this(name, diffuse)
        {
            Ambient = ambient;
            Specular = specular;
            Shininess = shininess;
        }

        public string Name { get; }
        public Color Ambient { get; set; }
        public Color Diffuse { get; set; }
        public Color Specular { get; set; }
        public float Shininess { get; set; }
    }
}
