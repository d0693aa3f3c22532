/*
 * Holds display colors and sizes for wall model objects as a data contract, with defaults set in
 * Init. The parameterless constructor and the pre-deserialization hook both run Init, so values
 * missing from stored settings keep their defaults. The copy constructor instead takes every
 * property from another instance. PointLoadHighlightColor is not serialized, so after loading it
 * always holds the Init value.
 */
using System.Runtime.Serialization;
using System.Windows.Media;

namespace MeldaZa.CoreAssets.Wall.Core.Core.Settings
{
    [DataContract(Namespace = "https://schemas.example/schemas/xml/settings/wall/201807", Name = "WallObjectsSettings")]
    public sealed class ObjectsSettings
    {
        public ObjectsSettings()
        {
            Init();
        }

        /// <summary>
        /// Copies all 21 properties, including the unserialized PointLoadHighlightColor, without
        /// running Init. A null argument throws NullReferenceException at the first read.
        /// </summary>
        public ObjectsSettings(ObjectsSettings other)
        {
            ContourStiffenersColor = other.ContourStiffenersColor;
            ContourStiffenersWidth = other.ContourStiffenersWidth;
            LinearAreaLoadsColor = other.LinearAreaLoadsColor;
            LinearSupportCrossSize = other.LinearSupportCrossSize;
            LinearSupportNumberOfCrosses = other.LinearSupportNumberOfCrosses;
            LinearSupportsColor = other.LinearSupportsColor;
            LineLoadsColor = other.LineLoadsColor;
            NodalSupportsColor = other.NodalSupportsColor;
            NodesColor = other.NodesColor;
            NullStiffenersColor = other.NullStiffenersColor;
            OpeningsColor = other.OpeningsColor;
            PlatesColor = other.PlatesColor;
            PointLoadHighlightColor = other.PointLoadHighlightColor;
            PointLoadsColor = other.PointLoadsColor;
            PointLoadsMomentColor = other.PointLoadsMomentColor;
            SpringsColor = other.SpringsColor;
            StiffenersBorderColor = other.StiffenersBorderColor;
            StiffenersColor = other.StiffenersColor;
            StiffenerWidth = other.StiffenerWidth;
            ShowStiffenerBorder = other.ShowStiffenerBorder;
            UniformAreaLoadsColor = other.UniformAreaLoadsColor;
        }

        /// <summary>
        /// Builds a new instance on each read, so changing it does not affect other callers.
        /// </summary>
        public static ObjectsSettings Default
        {
            get { return new ObjectsSettings(); }
        }

        [DataMember(Order = 1)]
        public Color PlatesColor { get; set; }

        [DataMember(Order = 2)]
        public Color StiffenersColor { get; set; }

        [DataMember(Order = 3)]
        public Color NodesColor { get; set; }

        [DataMember(Order = 4)]
        public Color OpeningsColor { get; set; }

        [DataMember(Order = 5)]
        public Color NullStiffenersColor { get; set; }

        [DataMember(Order = 6)]
        public Color StiffenersBorderColor { get; set; }

        [DataMember(Order = 7)]
        public double StiffenerWidth { get; set; }

        [DataMember(Order = 8)]
        public Color SpringsColor { get; set; }

        [DataMember(Order = 9)]
        public Color LinearSupportsColor { get; set; }

        [DataMember(Order = 10)]
        public Color NodalSupportsColor { get; set; }

        [DataMember(Order = 11)]
        public Color PointLoadsColor { get; set; }

        [DataMember(Order = 12)]
        public Color LineLoadsColor { get; set; }

        [DataMember(Order = 13)]
        public Color UniformAreaLoadsColor { get; set; }

        [DataMember(Order = 14)]
        public Color LinearAreaLoadsColor { get; set; }

        [DataMember(Order = 15)]
        public LinearSupportNumberOfCrosses LinearSupportNumberOfCrosses { get; set; }

        [DataMember(Order = 16)]
        public LinearSupportCrossSize LinearSupportCrossSize { get; set; }

        [DataMember(Order = 17)]
        public Color PointLoadsMomentColor { get; set; }

        /// <summary>
        /// Excluded from the contract, which leaves Order 18 unused. After deserialization this
        /// holds the Init default rather than any saved value.
        /// </summary>
        [IgnoreDataMember]
        public Color PointLoadHighlightColor { get; set; }

        /// <summary>
        /// Marked not required, so stored settings that lack Orders 19 to 21 still load and keep
        /// the Init values for these three.
        /// </summary>
        [DataMember(Order = 19, IsRequired = false)]
        public Color ContourStiffenersColor { get; set; }

        [DataMember(Order = 20, IsRequired = false)]
        public double ContourStiffenersWidth { get; set; }

        [DataMember(Order = 21, IsRequired = false)]
        public bool ShowStiffenerBorder { get; set; }

        /// <summary>
        /// Runs before any members are read, because the serializer skips constructors. Every
        /// property is reset to its default, and stored values then replace them.
        /// </summary>
        [OnDeserializing]
        internal void OnDeserializingMethod(
            StreamingContext context)
        {
            Init();
        }

        private void Init()
        {
            // Object fill colors use alpha 0xBF, which is 191 of 255, or about 75 percent opacity.
            PlatesColor = Color.FromArgb(0xBF, 0xCC, 0xC8, 0xC8);
            StiffenersColor = Color.FromArgb(0xBF, 0xD4, 0xA1, 0xA0);
            NodesColor = Color.FromArgb(0xBF, 0x54, 0x8E, 0xD5);
            OpeningsColor = Color.FromArgb(0xBF, 0xFF, 0xFF, 0xFF);
            NullStiffenersColor = Color.FromArgb(0xBF, 0x9B, 0xDF, 0xFF);
            StiffenersBorderColor = Color.FromArgb(0xBF, 0x70, 0x70, 0x70);
            // StiffenerWidth and ContourStiffenersWidth are plain doubles with no unit stated
            // here. Their defaults are 4 and 2.
            StiffenerWidth = 4;
            ShowStiffenerBorder = true;
            // Supports and loads use fully opaque colors, with alpha 0xFF.
            SpringsColor = Color.FromArgb(0xFF, 0xE2, 0x6C, 0x0A);
            LinearSupportsColor = Color.FromArgb(0xFF, 0x17, 0x76, 0xFE);
            NodalSupportsColor = Color.FromArgb(0xFF, 0xB0, 0x65, 0xFE);
            LinearSupportCrossSize = LinearSupportCrossSize.Nine;
            LinearSupportNumberOfCrosses = LinearSupportNumberOfCrosses.None;
            PointLoadsColor = Color.FromArgb(0xFF, 0xC0, 0x00, 0x00);
            PointLoadsMomentColor = Color.FromArgb(0xFF, 0x41, 0x7B, 0xDF);
            LineLoadsColor = Color.FromArgb(0xFF, 0xFF, 0x25, 0x25);
            // Area load colors use alpha 0x4D, which is 77 of 255, or about 30 percent opacity.
            // The trailing 00 is just a zero blue component.
            UniformAreaLoadsColor = Color.FromArgb(0x4D, 0x64, 0x95, 00);
            LinearAreaLoadsColor = Color.FromArgb(0x4D, 0xB2, 0x6B, 00);
            PointLoadHighlightColor = Color.FromArgb(0xFF, 0xA6, 0xE1, 00);
            ContourStiffenersColor = Colors.Black;
            ContourStiffenersWidth = 2d;
        }
    }
}
