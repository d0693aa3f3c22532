// Stand-in for devDept Eyeshot: text entities of devDept.Eyeshot.Entities (Text, Attribute, LinearDim,
// BlockReference); they keep their data and draw nothing.
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using devDept.Geometry;

namespace devDept.Eyeshot.Entities
{
    /// <summary>
    /// Text, attribute, linear dimension and block reference entities that only store their data
    /// and draw nothing, unlike Eyeshot, which renders glyphs, dimension lines and block contents.
    /// </summary>
    public class Text : Entity
    {
        public enum alignmentType
        {
            TopLeft,
            TopCenter,
            TopRight,
            MiddleLeft,
            MiddleCenter,
            MiddleRight,
            BaselineLeft,
            BaselineCenter,
            BaselineRight,
            BottomLeft,
            BottomCenter,
            BottomRight,
        }

        public Text(Plane plane, Point3D insertionPoint, string textString, double height, alignmentType alignment) : base(entityNatureType.Other)
        {
            Plane = plane;
            InsertionPoint = insertionPoint;
            TextString = textString;
            Height = height;
            Alignment = alignment;
            Vertices = new[] { insertionPoint };
        }

        public Text(Point3D insertionPoint, string textString, double height, alignmentType alignment = alignmentType.BaselineLeft)
            : this(Plane.XY, insertionPoint, textString, height, alignment) { }

        public Text(Text another) : base(another)
        {
            Plane = (Plane)another.Plane.Clone();
            InsertionPoint = (Point3D)another.InsertionPoint.Clone();
            TextString = another.TextString;
            Height = another.Height;
            Alignment = another.Alignment;
            StyleName = another.StyleName;
        }

        /// <summary>
        /// Reads no Text fields back from the stream, so plane, insertion point and string stay
        /// null, unlike Eyeshot, which restores them.
        /// </summary>
        protected Text(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public Plane Plane { get; set; }
        public Point3D InsertionPoint { get; set; }
        public string TextString { get; set; }
        public double Height { get; set; }
        public alignmentType Alignment { get; set; }
        public string StyleName { get; set; }

        public override void TransformBy(Transformation transform)
        {
            InsertionPoint = transform.Apply(InsertionPoint);
            Plane = new Plane(transform.Apply(Plane.Origin), transform.Apply(Plane.AxisX), transform.Apply(Plane.AxisY));
            base.TransformBy(transform);
        }

        public override object Clone() => new Text(this);
    }

    public class Attribute : Text
    {
        public Attribute(Plane plane, Point3D insertionPoint, string tag, string value, double height)
            : base(plane, insertionPoint, value, height, alignmentType.BaselineLeft)
        {
            Tag = tag;
        }

        public Attribute(Attribute another) : base(another)
        {
            Tag = another.Tag;
        }

        public string Tag { get; set; }

        public override object Clone() => new Attribute(this);
    }

    public class LinearDim : Text
    {
        /// <summary>
        /// The label string stays empty here and no distance is measured, whereas Eyeshot's linear
        /// dimension shows the measured length unless its text is overridden.
        /// </summary>
        public LinearDim(Plane plane, Point3D extLine1, Point3D extLine2, Point3D dimLinePosition, double textHeight)
            : base(plane, dimLinePosition, string.Empty, textHeight, alignmentType.BaselineCenter)
        {
            ExtLine1 = extLine1;
            ExtLine2 = extLine2;
            DimLinePosition = dimLinePosition;
            Vertices = new[] { extLine1, extLine2, dimLinePosition };
            CustomText = new Text(plane, (Point3D)dimLinePosition.Clone(), string.Empty, textHeight, alignmentType.BaselineCenter);
        }

        public LinearDim(LinearDim another) : base(another)
        {
            ExtLine1 = (Point3D)another.ExtLine1.Clone();
            ExtLine2 = (Point3D)another.ExtLine2.Clone();
            DimLinePosition = (Point3D)another.DimLinePosition.Clone();
            ArrowheadSize = another.ArrowheadSize;
            ExtLineExt = another.ExtLineExt;
            ShowExtLine1 = another.ShowExtLine1;
            ShowExtLine2 = another.ShowExtLine2;
            TextOverride = another.TextOverride;
            TextLocation = another.TextLocation;
            ArrowsLocation = another.ArrowsLocation;
            CustomText = (Text)another.CustomText?.Clone();
        }

        protected LinearDim(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public Point3D ExtLine1 { get; set; }
        public Point3D ExtLine2 { get; set; }
        public Point3D DimLinePosition { get; set; }
        public double ArrowheadSize { get; set; }
        public double ExtLineExt { get; set; }
        public bool ShowExtLine1 { get; set; } = true;
        public bool ShowExtLine2 { get; set; } = true;
        public string TextOverride { get; set; }
        public elementPositionType TextLocation { get; set; }
        public elementPositionType ArrowsLocation { get; set; }

        /// <summary>The text entity of the dimension's label, placed and sized by the caller.</summary>
        public Text CustomText { get; set; }

        /// <summary>Asks for the entity to be regenerated before it is next drawn.</summary>
        public void MarkForRegen() => RegenMode = regenType.RegenAndCompile;

        public override object Clone() => new LinearDim(this);
    }

    public class BlockReference : Entity
    {
        public BlockReference(Point3D insertionPoint, string blockName, double rotation) : base(entityNatureType.Other)
        {
            InsertionPoint = insertionPoint;
            BlockName = blockName;
            Rotation = rotation;
            Vertices = new[] { insertionPoint };
        }

        public BlockReference(BlockReference another) : base(another)
        {
            InsertionPoint = (Point3D)another.InsertionPoint.Clone();
            BlockName = another.BlockName;
            Rotation = another.Rotation;
            foreach (var kv in another.Attributes) Attributes.Add(kv.Key, kv.Value);
        }

        public Point3D InsertionPoint { get; set; }
        public string BlockName { get; set; }
        public double Rotation { get; set; }

        /// <summary>Attribute values by tag.</summary>
        public Dictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public override object Clone() => new BlockReference(this);
    }
}
