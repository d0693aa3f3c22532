/*
 * Holds model-wide settings as a serializable data contract: units, design code, project text,
 * date, grid edge extensions and grid label styling. A caller can copy one from any IModelInfo.
 * ConvertToGridRendererModelInfo passes the edge extensions and label locations to the grid
 * renderer model, mapping each storage location enum to the renderer's enum with Left and Top as
 * fallbacks. Deserialization presets the label fields so that streams omitting them still get
 * defined values.
 */
using System;
using System.Runtime.Serialization;
using Wall.Project;

namespace MeldaZa.CoreAssets.AppManager.Wall.StorageModel.Entities
{
    [DataContract(Namespace = "http://meldaza.org/schemas/xml/spSPL/Wall_10_0_0/")]
    public sealed class ModelInfo : IModelInfo
    {
        public ModelInfo(IModelInfo other)
        {
            // Rejects a null source, then assigns all eleven properties from it, so the new object
            // carries every stored setting of the source.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            UnitSystem = other.UnitSystem;
            DesignCode = other.DesignCode;
            Project = other.Project;
            Description = other.Description;
            Date = other.Date;
            EdgeExtensionHorizontal = other.EdgeExtensionHorizontal;
            EdgeExtensionVertical = other.EdgeExtensionVertical;
            VerticalLabelOrderAndType = other.VerticalLabelOrderAndType;
            HorizontalLabelOrderAndType = other.HorizontalLabelOrderAndType;
            VerticalLabelsLocation = other.VerticalLabelsLocation;
            HorizontalLabelsLocation = other.HorizontalLabelsLocation;
        }

        public ModelInfo()
        {
        }

        [DataMember(Order = 0, Name = "UnitSystem")]
        public MeldaZa.CoreAssets.Units.UnitSystem UnitSystem { get; set; }

        [DataMember(Order = 10, Name = "DesignCode")]
        public DesignCode DesignCode { get;  set; }

        [DataMember(Order = 20, Name = "Project")]
        public string Project { get; set; }

        [DataMember(Order = 30, Name = "Description")]
        public string Description { get; set; }

        [DataMember(Order = 40, Name = "Date")]
        public DateTime Date { get; set; }

        /// <summary>
        /// The stored element is named EdgeExtension, not EdgeExtensionVertical, so changing this
        /// DataMember name would stop existing data from filling this value.
        /// </summary>
        [DataMember(Order = 50, Name = "EdgeExtension", IsRequired = false)]
        public double EdgeExtensionVertical { get; set; }

        [DataMember(Order = 60, Name = "EdgeExtensionHorizontal", IsRequired = false)]
        public double EdgeExtensionHorizontal { get; set; }

        [DataMember(Order = 70, Name = "VerticalLabelOrderAndType", IsRequired = true)]
        public LabelOrderAndType VerticalLabelOrderAndType { get; set; }

        [DataMember(Order = 80, Name = "HorizontalLabelOrderAndType", IsRequired = true)]
        public LabelOrderAndType HorizontalLabelOrderAndType { get; set; }
        
        [DataMember(Order = 90, Name = "VerticalLabelsLocation", IsRequired = false)]
        public VerticalLocation VerticalLabelsLocation { get; set; }
        
        [DataMember(Order = 100, Name = "HorizontalLabelsLocation", IsRequired = false)]
        public HorizontalLocation HorizontalLabelsLocation { get; set; }
        
        [OnDeserializing]
        private void OnDeserializing(StreamingContext context)
        {
            VerticalLabelOrderAndType = LabelOrderAndType.LetterAscending;
            HorizontalLabelOrderAndType = LabelOrderAndType.NumericalAscendingFromZero;
            VerticalLabelsLocation = VerticalLocation.Top;
            HorizontalLabelsLocation = HorizontalLocation.Left;
        }

        public GUI.DesktopControls.Editor.Grid.Models.GridRendererModelInfo ConvertToGridRendererModelInfo()
        {
            // Only the two edge extensions and the two label locations go to the renderer model;
            // unit system, design code, texts, date and label order settings are not passed.
            return new GUI.DesktopControls.Editor.Grid.Models.GridRendererModelInfo()
            {
                EdgeExtensionHorizontal = EdgeExtensionHorizontal,
                EdgeExtensionVertical = EdgeExtensionVertical,
                HorizontalLabelsLocation = GetGridRendererHorizontalLocation(),
                VerticalLabelsLocation = GetGridRendererVerticalLocation()
            };
        }

        private GUI.DesktopControls.Editor.Grid.Models.GridRendererHorizontalLocation GetGridRendererHorizontalLocation()
        {
            // Maps Left and Right one to one; any other value, such as an undefined number cast to
            // HorizontalLocation, yields Left, the same as the deserialization default.
            switch (HorizontalLabelsLocation)
            {
                case HorizontalLocation.Left:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererHorizontalLocation.Left;

                case HorizontalLocation.Right:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererHorizontalLocation.Right;
                default:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererHorizontalLocation.Left;
            }
        }

        private GUI.DesktopControls.Editor.Grid.Models.GridRendererVerticalLocation GetGridRendererVerticalLocation()
        {
            // Maps Bottom and Top one to one and sends any other value to Top, the same value a
            // stream without VerticalLabelsLocation gets.
            switch (VerticalLabelsLocation)
            {
                case VerticalLocation.Bottom:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererVerticalLocation.Bottom;
                case VerticalLocation.Top:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererVerticalLocation.Top;
                default:
                    return GUI.DesktopControls.Editor.Grid.Models.GridRendererVerticalLocation.Top;
            }
        }

    }
}
