using System.Collections.Generic;
using System.Linq;
using MeldaZa.CoreAssets.DataExchange.DXF.Legacy;
using DxfImport;

namespace DxfEntities
{
    /// <summary>
    /// A polyline: the first group is the POLYLINE entity (bit 1 of code 70 closes it), each
    /// following group one VERTEX.
    /// </summary>
    internal sealed class Polyline : DxfEntity
    {
        public Polyline(List<List<GroupPair>> info)
            : base(info.First())
        {
            ResetBounds();
            IsClosed = info[0].Where(pair => pair.GroupCode == 70).Any(pair => (DxfHelper.ParseInt(pair.GetValueText()) & 1) == 1);
            Points = new List<DxfEntity>();
            // The groups are copied into vertices here, as the caller reuses its list.
            foreach (List<GroupPair> vertexInfo in info.Skip(1))
            {
                var point = new Vertex(vertexInfo);
                Points.Add(point);
                ExpandBounds(point.X, point.Y);
            }
        }

        public List<DxfEntity> Points { get; }

        public bool IsClosed { get; }
    }
}
