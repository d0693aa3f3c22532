/*
 * Report diagram options, serialized by data contract, with defaults set in Init both on
 * construction and before deserialization so that absent members keep their defaults. Every option
 * starts enabled and the label font size starts at 10. Clone gives an independent copy,
 * AnySelected says whether any diagram content is chosen, and CompareTo orders two settings member
 * by member.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace MeldaZa.Products.Wall.Services.Settings
{
    [DataContract(Name = "WallReporterSettings", Namespace = "https://meldaza.org/schemas/xml/settings/wall/201807")]
    internal sealed class ReporterSettings : IComparable<ReporterSettings>
    {
        public ReporterSettings()
        {
            Init();
        }

        public static ReporterSettings Default
        {
            get { return new ReporterSettings(); }
        }

        [DataMember(Order = 0)]
        public bool IncludeDiagramExtrude3DView { get; set; }

        [DataMember(Order = 10)]
        public bool IncludePlatesAndStiffenersID { get; set; }

        [DataMember(Order = 30)]
        public bool IncludeDiagramNodesID { get; set; }

        [DataMember(Order = 40)]
        public bool IncludeDiagramRestraints { get; set; }

        [DataMember(Order = 50)]
        public bool IncludeDiagramLoads { get; set; }

        [DataMember(Order = 60)]
        public bool DiagramShowGrid { get; set; }

        [DataMember(Order = 70)]
        public int LabelFontSize { get; set; }

        /// <summary>
        /// Data-contract deserialization doesn't run the constructor, so Init here supplies
        /// defaults for members the stored data lacks.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            Init();
        }

        /// <summary>
        /// Only the five Include flags count; with all of them off this returns false even when
        /// DiagramShowGrid is true or a font size is set.
        /// </summary>
        public bool AnySelected()
        {
            return IncludeDiagramExtrude3DView ||
                   IncludePlatesAndStiffenersID ||
                   IncludeDiagramNodesID ||
                   IncludeDiagramRestraints ||
                   IncludeDiagramLoads;
        }

        /// <summary>
        /// Copies all seven properties; any property not listed here would keep its Init default in
        /// the clone.
        /// </summary>
        public ReporterSettings Clone()
        {
            return new ReporterSettings
            {
                IncludeDiagramLoads = IncludeDiagramLoads,
                IncludeDiagramExtrude3DView = IncludeDiagramExtrude3DView,
                IncludeDiagramNodesID = IncludeDiagramNodesID,
                DiagramShowGrid = DiagramShowGrid,
                LabelFontSize = LabelFontSize,
                IncludeDiagramRestraints = IncludeDiagramRestraints,
                IncludePlatesAndStiffenersID = IncludePlatesAndStiffenersID
            };
        }

        /// <summary>
        /// Orders by the members in declaration order with false before true, and the first
        /// difference decides; a null other sorts before this instance. For example, two settings
        /// that differ only in LabelFontSize, 10 here and 12 in other, compare as negative.
        /// </summary>
        public int CompareTo(ReporterSettings other)
        {
            if (ReferenceEquals(this, other)) return 0;
            if (ReferenceEquals(null, other)) return 1;
            var includeDiagramExtrude3DViewComparison = IncludeDiagramExtrude3DView.CompareTo(other.IncludeDiagramExtrude3DView);
            if (includeDiagramExtrude3DViewComparison != 0) return includeDiagramExtrude3DViewComparison;
            var includePlatesAndStiffenersIDComparison = IncludePlatesAndStiffenersID.CompareTo(other.IncludePlatesAndStiffenersID);
            if (includePlatesAndStiffenersIDComparison != 0) return includePlatesAndStiffenersIDComparison;
            var includeDiagramNodesIDComparison = IncludeDiagramNodesID.CompareTo(other.IncludeDiagramNodesID);
            if (includeDiagramNodesIDComparison != 0) return includeDiagramNodesIDComparison;
            var includeDiagramRestraintsComparison = IncludeDiagramRestraints.CompareTo(other.IncludeDiagramRestraints);
            if (includeDiagramRestraintsComparison != 0) return includeDiagramRestraintsComparison;
            var includeDiagramLoadsComparison = IncludeDiagramLoads.CompareTo(other.IncludeDiagramLoads);
            if (includeDiagramLoadsComparison != 0) return includeDiagramLoadsComparison;
            var diagramShowGridComparison = DiagramShowGrid.CompareTo(other.DiagramShowGrid);
            if (diagramShowGridComparison != 0) return diagramShowGridComparison;
            return LabelFontSize.CompareTo(other.LabelFontSize);
        }

        private void Init()
        {
            IncludeDiagramExtrude3DView = true;
            IncludePlatesAndStiffenersID = true;
            IncludeDiagramNodesID = true;
            IncludeDiagramRestraints = true;
            IncludeDiagramLoads = true;
            DiagramShowGrid = true;
            LabelFontSize = 10;
        }
    }
}
