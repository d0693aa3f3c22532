namespace DxfImport.Drawing
{
    /// <summary>
    /// A layer of a drawing: its name and colour.
    /// </summary>
    internal sealed class bsh
    {
        public bsh(string name, bsc color)
        {
            Name = name;
            Color = color;
        }

        public string Name { get; }

        public bsc Color { get; }
    }
}
