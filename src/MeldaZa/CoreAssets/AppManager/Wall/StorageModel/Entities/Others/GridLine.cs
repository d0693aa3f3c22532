/*
 * Describes one structural grid line by location, spacing, label and direction, with a string id
 * in Guid that is also serialized. The value and default constructors draw a new id from
 * IdHelpers.GenerateId. The copy constructor instead derives the id from the source's Guid through
 * IdHelpers.GetOrCreateId.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Wall.Project;
using SchemaAndOptions;
using MeldaZa.CoreAssets.GUI.DesktopControls.Editor.Grid.Models;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities.Others
{
    [DataContract(Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class GridLine : IGridLine, IGridRendererRenderData
    {
        public GridLine(double location, double spacing, string label, bool isHorizontal)
        {
            Location = location;
            Spacing = spacing;
            Label = label;
            IsHorizontal = isHorizontal;
            // Deserialization does not run this or the other constructors, so a loaded line keeps
            // its stored Guid, and a stream without one leaves it null.
            Guid = IdHelpers.GenerateId();
        }
        
        public GridLine()
        {
            Guid = IdHelpers.GenerateId();
        }

        public GridLine(IGridLine other)
        {
            if (other == null) throw new ArgumentNullException(nameof(other));
            Location = other.Location;
            Spacing = other.Spacing;
            Label = other.Label;
            IsHorizontal = other.IsHorizontal;
            Guid = IdHelpers.GetOrCreateId(other.Guid);
        }

        [DataMember(Order = 0, Name = "Location")]
        public double Location { get; set; }

        [DataMember(Order = 10, Name = "Spacing")]
        public double Spacing { get; set; }

        [DataMember(Order = 20, Name = "Label")]
        public string Label { get; set; }

        [DataMember(Order = 30, Name = "IsHorizontal")]
        public bool IsHorizontal { get; set; }

        [DataMember(Order = 40, Name = "Guid")]
        public string Guid { get; set; }
    }
}
