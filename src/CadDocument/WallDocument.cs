using System.Linq;
using LegacyRecords;
using Serialization;

namespace CadDocument
{
    /// <summary>
    /// Root of a legacy project archive: the project data (header, definitions, loads,
    /// combinations), then the grid with its elements.
    /// </summary>
    internal sealed class WallDocument : ArchiveObjectBase
    {
        public MaterialDataSet WallData { get; } = new MaterialDataSet();

        public GridLayout Grid { get; } = new GridLayout();

        /// <summary>
        /// Grid elements that carry a thickness, that is the plates the import creates.
        /// </summary>
        public int CountThickElements()
        {
            return Grid.Elements.Count(element => element.Thick >= 0);
        }

        public override void Load(ArchiveReader archive)
        {
            base.Load(archive);
            archive.ReadObject(WallData);
            archive.ReadObject(Grid);
        }
    }
}
