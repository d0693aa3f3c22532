/*
 * Defines the serializable input model for the wall engine. Model gathers the options and flat
 * lists of nodes, elements, loads, supports, materials, coefficients and sections, and records
 * link to each other through int fields named as indices rather than through object references.
 * Every class is marked for MessagePack with integer keys and for [Serializable], so key numbers
 * fix each member's position in stored data. The parameterless constructors leave members at their
 * defaults for deserializers. The only computation is in StiffenerSection, whose full constructor
 * derives area and three inertia values from its dimensions and stores them with the inputs.
 */
using System;
using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

namespace MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model
{
    /// <summary>
    /// A new instance has DesignCode at Undefined, IncludeSecondOrderEffect false and
    /// WallShearDesign at No, since No is the enum's zero value.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class DesignOptions
    {
        [MessagePack.Key(0)]
        public DesignCodes DesignCode { get; set; } = DesignCodes.Undefined;
        [MessagePack.Key(1)]
        public bool IncludeSecondOrderEffect { get; set; }

        [MessagePack.Key(2)]
        public WallShearDesigns WallShearDesign { get; set; }

        /// <summary>
        /// The enum values are numbered explicitly, and MessagePack writes enums as their
        /// underlying integers by default, so renumbering would change what stored data means.
        /// </summary>
        [System.Serializable()]
        public enum WallShearDesigns
        {
            No = 0,
            UseSimplifiedEquation = 1,
            UseDetailedEquation = 2
        }
    }
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class EnvironmentOptions
    {
        [MessagePack.Key(0)]
        public bool MetricUnitForUI { get; set; }
    }
    /// <summary>
    /// Links one line element to its two end nodes and to its section, materials, cracking
    /// coefficient and design criteria through seven int fields; nothing here checks them against
    /// the lengths of any list.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class LineElement
    {

        /// <summary>
        /// Parameter order matches key order 0 to 6, so each argument lands in the field serialized
        /// at the same position.
        /// </summary>
        public LineElement(int startNodeIndex, int endNodeIndex, int sectionIndex, int concreteMaterialIndex, int steelMaterialIndex, int crackingCoefficientIndex, int designCriteriaIndex)
        {
            StartNodeIndex = startNodeIndex;
            EndNodeIndex = endNodeIndex;
            SectionIndex = sectionIndex;
            ConcreteMaterialIndex = concreteMaterialIndex;
            SteelMaterialIndex = steelMaterialIndex;
            CrackingCoefficientIndex = crackingCoefficientIndex;
            DesignCriteriaIndex = designCriteriaIndex;
        }

        /// <summary>
        /// Leaves every index at 0 until the fields are set or deserialized.
        /// </summary>
        public LineElement()
        {
        }

        [MessagePack.Key(0)]
        public int StartNodeIndex { get; set; }
        [MessagePack.Key(1)]
        public int EndNodeIndex { get; set; }
        [MessagePack.Key(2)]
        public int SectionIndex { get; set; }
        [MessagePack.Key(3)]
        public int ConcreteMaterialIndex { get; set; }
        [MessagePack.Key(4)]
        public int SteelMaterialIndex { get; set; }
        [MessagePack.Key(5)]
        public int CrackingCoefficientIndex { get; set; }
        [MessagePack.Key(6)]
        public int DesignCriteriaIndex { get; set; }
    }
    /// <summary>
    /// A load spread between two nodes given by index, tied to one LoadCase, with three float
    /// components and an eccentricity.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class LineLoadAssignment
    {
        public LineLoadAssignment(int startNodeIndex, int endNodeIndex, LoadCases loadCase, float px, float py, float pz, float eccentricity)
        {
            StartNodeIndex = startNodeIndex;
            EndNodeIndex = endNodeIndex;
            LoadCase = loadCase;
            Px = px;
            Py = py;
            Pz = pz;
            Eccentricity = eccentricity;
        }
        public LineLoadAssignment()
        {
        }
        [MessagePack.Key(0)]
        public int StartNodeIndex { get; set; }
        [MessagePack.Key(1)]
        public int EndNodeIndex { get; set; }
        [MessagePack.Key(2)]
        public LoadCases LoadCase { get; set; }
        [MessagePack.Key(3)]
        public float Px { get; set; }
        [MessagePack.Key(4)]
        public float Py { get; set; }
        [MessagePack.Key(5)]
        public float Pz { get; set; }
        [MessagePack.Key(6)]
        public float Eccentricity { get; set; }
    }
    /// <summary>
    /// Root of the serialized model. Every list starts empty rather than null on a new instance,
    /// and keys 0 to 18 fix the position of each collection, with LoadCombinations added last at
    /// 18.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class Model
    {
        /// <summary>
        /// Created eagerly, so Options and its three sub-objects exist on a new Model before
        /// anything is assigned.
        /// </summary>
        [MessagePack.Key(0)]
        public Options Options { get; set; } = new Options();
        [MessagePack.Key(1)]
        public System.Collections.Generic.List<float> Rows { get; set; } = new System.Collections.Generic.List<float>();
        [MessagePack.Key(2)]
        public System.Collections.Generic.List<AreaElement> AreaElements { get; set; } = new System.Collections.Generic.List<AreaElement>();
        [MessagePack.Key(3)]
        public System.Collections.Generic.List<AreaLoadAssignment> AreaLoadAssignments { get; set; } = new System.Collections.Generic.List<AreaLoadAssignment>();
        [MessagePack.Key(4)]
        public System.Collections.Generic.List<ConcreteMaterial> ConcreteMaterials { get; set; } = new System.Collections.Generic.List<ConcreteMaterial>();
        [MessagePack.Key(5)]
        public System.Collections.Generic.List<LineElement> LineElements { get; set; } = new System.Collections.Generic.List<LineElement>();
        [MessagePack.Key(6)]
        public System.Collections.Generic.List<LineLoadAssignment> LineLoadAssignments { get; set; } = new System.Collections.Generic.List<LineLoadAssignment>();
        [MessagePack.Key(7)]
        public System.Collections.Generic.List<Node> Nodes { get; set; } = new System.Collections.Generic.List<Node>();
        [MessagePack.Key(8)]
        public System.Collections.Generic.List<PlateCrackingCoefficient> PlateCrackingCoefficients { get; set; } = new System.Collections.Generic.List<PlateCrackingCoefficient>();
        [MessagePack.Key(9)]
        public System.Collections.Generic.List<PlateDesignCriteria> PlateDesignCriteria { get; set; } = new System.Collections.Generic.List<PlateDesignCriteria>();
        [MessagePack.Key(10)]
        public System.Collections.Generic.List<PointLoadAssignment> PointLoadAssignments { get; set; } = new System.Collections.Generic.List<PointLoadAssignment>();
        [MessagePack.Key(11)]
        public System.Collections.Generic.List<PointSpring> PointSprings { get; set; } = new System.Collections.Generic.List<PointSpring>();
        [MessagePack.Key(12)]
        public System.Collections.Generic.List<PointSpringAssignment> PointSpringAssignments { get; set; } = new System.Collections.Generic.List<PointSpringAssignment>();
        [MessagePack.Key(13)]
        public System.Collections.Generic.List<RestrainedNodeAssignment> RestrainedNodeAssignments { get; set; } = new System.Collections.Generic.List<RestrainedNodeAssignment>();
        [MessagePack.Key(14)]
        public System.Collections.Generic.List<SteelMaterial> SteelMaterials { get; set; } = new System.Collections.Generic.List<SteelMaterial>();
        [MessagePack.Key(15)]
        public System.Collections.Generic.List<StiffenerCrackingCoefficient> StiffenerCrackingCoefficients { get; set; } = new System.Collections.Generic.List<StiffenerCrackingCoefficient>();
        [MessagePack.Key(16)]
        public System.Collections.Generic.List<StiffenerDesignCriteria> StiffenerDesignCriteria { get; set; } = new System.Collections.Generic.List<StiffenerDesignCriteria>();
        [MessagePack.Key(17)]
        public System.Collections.Generic.List<StiffenerSection> StiffenerSections { get; set; } = new System.Collections.Generic.List<StiffenerSection>();
        /// <summary>
        /// Holds LoadCombination objects, each of which carries its own factor table per load case.
        /// </summary>
        [MessagePack.Key(18)]
        public System.Collections.Generic.List<LoadCombination> LoadCombinations { get; set; } = new System.Collections.Generic.List<LoadCombination>();
    }
    /// <summary>
    /// A point with float X, Y and Z coordinates; the int node indices held by elements, loads,
    /// springs and restraints are positions in a list of these.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class Node
    {
        public Node(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
        public Node()
        {
        }
        [MessagePack.Key(0)]
        public float X { get; set; }
        [MessagePack.Key(1)]
        public float Y { get; set; }
        [MessagePack.Key(2)]
        public float Z { get; set; }
    }
    /// <summary>
    /// Groups design, analysis and environment settings; all three are created in the initializers,
    /// so none is null on a new instance.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class Options
    {
        [MessagePack.Key(0)]
        public DesignOptions DesignOptions { get; set; } = new DesignOptions();
        [MessagePack.Key(1)]
        public AnalysisOptions AnalysisOptions { get; set; } = new AnalysisOptions();
        [MessagePack.Key(2)]
        public EnvironmentOptions EnvironmentOptions { get; set; } = new EnvironmentOptions();
    }
    /// <summary>
    /// Four float coefficients, one each for in-plane and out-of-plane behaviour at service and at
    /// ultimate level.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PlateCrackingCoefficient
    {
        /// <summary>
        /// Arguments map in order to keys 0 to 3: service in-plane, service out-of-plane, ultimate
        /// in-plane, ultimate out-of-plane.
        /// </summary>
        public PlateCrackingCoefficient(float inPlaneService, float outOfPlaneService, float inPlaneUltimate, float outOfPlaneUltimate)
        {
            InPlaneService = inPlaneService;
            OutOfPlaneService = outOfPlaneService;
            InPlaneUltimate = inPlaneUltimate;
            OutOfPlaneUltimate = outOfPlaneUltimate;
        }
        public PlateCrackingCoefficient()
        {
        }
        [MessagePack.Key(0)]
        public float InPlaneService { get; set; }

        [MessagePack.Key(1)]
        public float OutOfPlaneService { get; set; }

        [MessagePack.Key(2)]
        public float InPlaneUltimate { get; set; }

        [MessagePack.Key(3)]
        public float OutOfPlaneUltimate { get; set; }
    }
    /// <summary>
    /// Reinforcement limits and covers for plate elements; the fields ending in 2 are separate
    /// values serialized at keys 7 and 8.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PlateDesignCriteria
    {

        /// <summary>
        /// Eleven arguments mapped one to one onto keys 0 to 10 in the same order.
        /// </summary>
        public PlateDesignCriteria(int curtainsNumber, float minRatioOfHorizontalReinforcement, float maxRatioOfHorizontalReinforcement, float minRatioOfVerticalReinforcement, float maxRatioOfVerticalReinforcement, float coverToXReinforcement, float coverToYReinforcement, float coverToXReinforcement2, float coverToYReinforcement2, bool oneCurtainInThickWalls, bool allowMinimumBelowCode)
        {
            CurtainsNumber = curtainsNumber;
            MinRatioOfHorizontalReinforcement = minRatioOfHorizontalReinforcement;
            MaxRatioOfHorizontalReinforcement = maxRatioOfHorizontalReinforcement;
            MinRatioOfVerticalReinforcement = minRatioOfVerticalReinforcement;
            MaxRatioOfVerticalReinforcement = maxRatioOfVerticalReinforcement;
            CoverToXReinforcement = coverToXReinforcement;
            CoverToYReinforcement = coverToYReinforcement;
            CoverToXReinforcement2 = coverToXReinforcement2;
            CoverToYReinforcement2 = coverToYReinforcement2;
            OneCurtainInThickWalls = oneCurtainInThickWalls;
            AllowMinimumBelowCode = allowMinimumBelowCode;
        }
        public PlateDesignCriteria()
        {
        }
        /// <summary>
        /// An int, unlike the other numeric fields here, which are float.
        /// </summary>
        [MessagePack.Key(0)]
        public int CurtainsNumber { get; set; }
        [MessagePack.Key(1)]
        public float MinRatioOfHorizontalReinforcement { get; set; }
        [MessagePack.Key(2)]
        public float MaxRatioOfHorizontalReinforcement { get; set; }
        [MessagePack.Key(3)]
        public float MinRatioOfVerticalReinforcement { get; set; }
        [MessagePack.Key(4)]
        public float MaxRatioOfVerticalReinforcement { get; set; }
        [MessagePack.Key(5)]
        public float CoverToXReinforcement { get; set; }
        [MessagePack.Key(6)]
        public float CoverToYReinforcement { get; set; }
        [MessagePack.Key(7)]
        public float CoverToXReinforcement2 { get; set; }
        [MessagePack.Key(8)]
        public float CoverToYReinforcement2 { get; set; }
        /// <summary>
        /// Two flags kept at keys 9 and 10, after all numeric values.
        /// </summary>
        [MessagePack.Key(9)]
        public bool OneCurtainInThickWalls { get; set; }
        [MessagePack.Key(10)]
        public bool AllowMinimumBelowCode { get; set; }
    }
    /// <summary>
    /// Six float components: three named P and three named M, one for each axis.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PointLoad
    {
        public PointLoad(float px, float py, float pz, float mx, float my, float mz)
        {
            Px = px;
            Py = py;
            Pz = pz;
            Mx = mx;
            My = my;
            Mz = mz;
        }
        public PointLoad()
        {
        }
        [MessagePack.Key(0)]
        public float Px { get; set; }
        [MessagePack.Key(1)]
        public float Py { get; set; }
        [MessagePack.Key(2)]
        public float Pz { get; set; }
        [MessagePack.Key(3)]
        public float Mx { get; set; }
        [MessagePack.Key(4)]
        public float My { get; set; }
        [MessagePack.Key(5)]
        public float Mz { get; set; }
    }
    /// <summary>
    /// Applies a PointLoad to one node index for one LoadCase.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PointLoadAssignment
    {
        /// <summary>
        /// Builds a new PointLoad from the six components, so each assignment owns its own load
        /// object.
        /// </summary>
        public PointLoadAssignment(int nodeIndex, LoadCases loadCase, float px, float py, float pz, float mx, float my, float mz, float eccentricity)
        {
            NodeIndex = nodeIndex;
            LoadCase = loadCase;
            Load = new PointLoad(px, py, pz, mx, my, mz);
            Eccentricity = eccentricity;
        }
        /// <summary>
        /// Leaves Load null until it is set or deserialized.
        /// </summary>
        public PointLoadAssignment()
        {
        }
        [MessagePack.Key(0)]
        public int NodeIndex { get; set; }
        [MessagePack.Key(1)]
        public LoadCases LoadCase { get; set; }
        /// <summary>
        /// Eccentricity sits at key 2 and Load at key 3, though the constructor takes eccentricity
        /// last.
        /// </summary>
        [MessagePack.Key(2)]
        public float Eccentricity { get; set; }
        [MessagePack.Key(3)]
        public PointLoad Load { get; set; }
    }
    /// <summary>
    /// Pairs a spring index with a node index; nothing here stops several assignments from naming
    /// the same spring.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PointSpringAssignment
    {
        public PointSpringAssignment(int pointSpringIndex, int nodeIndex)
        {
            PointSpringIndex = pointSpringIndex;
            NodeIndex = nodeIndex;
        }
        public PointSpringAssignment()
        {
        }
        [MessagePack.Key(0)]
        public int PointSpringIndex { get; set; }
        [MessagePack.Key(1)]
        public int NodeIndex { get; set; }
    }
    /// <summary>
    /// Six bools for one node index, three with D names and three with R names, one per axis,
    /// mirroring the fields of PointSpring.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class RestrainedNodeAssignment
    {

        public RestrainedNodeAssignment(int nodeIndex, bool dx, bool dy, bool dz, bool rx, bool ry, bool rz)
        {
            NodeIndex = nodeIndex;
            Dx = dx;
            Dy = dy;
            Dz = dz;
            Rx = rx;
            Ry = ry;
            Rz = rz;
        }
        public RestrainedNodeAssignment()
        {
        }
        [MessagePack.Key(0)]
        public int NodeIndex { get; set; }
        [MessagePack.Key(1)]
        public bool Dx { get; set; }
        [MessagePack.Key(2)]
        public bool Dy { get; set; }
        [MessagePack.Key(3)]
        public bool Dz { get; set; }
        [MessagePack.Key(4)]
        public bool Rx { get; set; }
        [MessagePack.Key(5)]
        public bool Ry { get; set; }
        [MessagePack.Key(6)]
        public bool Rz { get; set; }
    }
    /// <summary>
    /// Six float values keyed 0 to 5 in the same order as the bools of RestrainedNodeAssignment.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class PointSpring
    {
        public PointSpring(float dx, float dy, float dz, float rx, float ry, float rz)
        {
            Dx = dx;
            Dy = dy;
            Dz = dz;
            Rx = rx;
            Ry = ry;
            Rz = rz;
        }
        public PointSpring()
        {
        }
        [MessagePack.Key(0)]
        public float Dx { get; set; }
        [MessagePack.Key(1)]
        public float Dy { get; set; }
        [MessagePack.Key(2)]
        public float Dz { get; set; }
        [MessagePack.Key(3)]
        public float Rx { get; set; }
        [MessagePack.Key(4)]
        public float Ry { get; set; }
        [MessagePack.Key(5)]
        public float Rz { get; set; }
    }
    /// <summary>
    /// Two floats: yield strength at key 0 and Young's modulus at key 1.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class SteelMaterial
    {

        public SteelMaterial(float yieldStrength, float youngModulus)
        {
            YieldStrength = yieldStrength;
            YoungModulus = youngModulus;
        }
        public SteelMaterial()
        {
        }
        [MessagePack.Key(0)]
        public float YieldStrength { get; set; }
        [MessagePack.Key(1)]
        public float YoungModulus { get; set; }
    }
    /// <summary>
    /// Four float multipliers for stiffener area, inertia about the two local axes, and torsion.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class StiffenerCrackingCoefficient
    {

        public StiffenerCrackingCoefficient(float areaCoefficient, float yInertiaCoefficient, float zInertiaCoefficient, float torsionCoefficient)
        {
            AreaCoefficient = areaCoefficient;
            YInertiaCoefficient = yInertiaCoefficient;
            ZInertiaCoefficient = zInertiaCoefficient;
            TorsionCoefficient = torsionCoefficient;
        }
        public StiffenerCrackingCoefficient()
        {
        }
        [MessagePack.Key(0)]
        public float AreaCoefficient { get; set; }
        [MessagePack.Key(1)]
        public float YInertiaCoefficient { get; set; }
        [MessagePack.Key(2)]
        public float ZInertiaCoefficient { get; set; }
        [MessagePack.Key(3)]
        public float TorsionCoefficient { get; set; }
    }
    /// <summary>
    /// Cover and reinforcement-ratio limits for stiffeners along with a
    /// StiffenerReinforcementArrangement.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class StiffenerDesignCriteria
    {
        /// <summary>
        /// The maximum ratio comes before the minimum in both the parameters and the keys (5 then
        /// 6), so callers must pass them in that order.
        /// </summary>
        public StiffenerDesignCriteria(StiffenerReinforcementArrangement reinforcementArrangement, float longitudinalTopBottomCover, float longitudinalLeftRightCover, float transverseTopBottomCover, float transverseLeftRightCover, float maxRatioOfReinforcement, float minRatioOfReinforcement)
        {
            ReinforcementArrangement = reinforcementArrangement;
            LongitudinalTopBottomCover = longitudinalTopBottomCover;
            LongitudinalLeftRightCover = longitudinalLeftRightCover;
            TransverseTopBottomCover = transverseTopBottomCover;
            TransverseLeftRightCover = transverseLeftRightCover;
            MaxRatioOfReinforcement = maxRatioOfReinforcement;
            MinRatioOfReinforcement = minRatioOfReinforcement;
        }
        public StiffenerDesignCriteria()
        {
        }
        [MessagePack.Key(0)]
        public StiffenerReinforcementArrangement ReinforcementArrangement { get; set; }
        [MessagePack.Key(1)]
        public float LongitudinalTopBottomCover { get; set; }
        [MessagePack.Key(2)]
        public float LongitudinalLeftRightCover { get; set; }
        [MessagePack.Key(3)]
        public float TransverseTopBottomCover { get; set; }
        [MessagePack.Key(4)]
        public float TransverseLeftRightCover { get; set; }
        [MessagePack.Key(5)]
        public float MaxRatioOfReinforcement { get; set; }
        [MessagePack.Key(6)]
        public float MinRatioOfReinforcement { get; set; }
    }
    /// <summary>
    /// Stiffener cross-section whose derived properties are computed only by the full constructor.
    /// Setting a dimension afterwards does not recompute Area, Ix, Iy or Iz, and the parameterless
    /// constructor leaves them at 0 until deserialization fills them.
    /// </summary>
    [MessagePack.MessagePackObject()]
    [System.Serializable()]
    public sealed class StiffenerSection
    {
        
        public StiffenerSection(StiffenerSection.StiffenerSectionType sectionType, StiffenerSection.StiffenerProjection projection, float webWidth, float webHeight, float leftFlangeWidth, float rightFlangeWidth, float leftFlangeThickness, float rightFlangeThickness)
        {
            SectionType = sectionType;
            Projection = projection;
            WebWidth = webWidth;
            WebHeight = webHeight;
            LeftFlangeWidth = leftFlangeWidth;
            RightFlangeWidth = rightFlangeWidth;
            LeftFlangeThickness = leftFlangeThickness;
            RightFlangeThickness = rightFlangeThickness;
            CalculateSectionProperties();
        }
        public StiffenerSection()
        {
        }
        [MessagePack.Key(0)]
        public StiffenerSectionType SectionType { get; set; }
        [MessagePack.Key(1)]
        public StiffenerProjection Projection { get; set; }
        [MessagePack.Key(2)]
        public float WebWidth { get; set; }
        [MessagePack.Key(3)]
        public float WebHeight { get; set; }
        [MessagePack.Key(4)]
        public float LeftFlangeWidth { get; set; }

        [MessagePack.Key(5)]
        public float RightFlangeWidth { get; set; }
        [MessagePack.Key(6)]
        public float LeftFlangeThickness { get; set; }
        [MessagePack.Key(7)]
        public float RightFlangeThickness { get; set; }
        /// <summary>
        /// Derived values with private setters, serialized at keys 8 to 11 alongside the inputs.
        /// </summary>
        [MessagePack.Key(8)]
        public float Area { get; private set; }
        [MessagePack.Key(9)]
        public float Ix { get; private set; }
        [MessagePack.Key(10)]
        public float Iy { get; private set; }
        [MessagePack.Key(11)]
        public float Iz { get; private set; }


        /// <summary>
        /// In CalculateSectionProperties only Middle skips the centroid shift; Left and Right give
        /// identical results.
        /// </summary>
        public enum StiffenerProjection
        {
            Left = 0,
            Middle = 1,
            Right = 2
        }
        /// <summary>
        /// Any value other than Rectangle takes the circular branch.
        /// </summary>
        public enum StiffenerSectionType
        {
            Rectangle = 0,
            Circle = 1
        }

        /// <summary>
        /// Computes the web's properties, adds both flanges' contributions, shifts Iy to the
        /// combined centroid unless the projection is Middle, and stores the results as floats. The
        /// math runs in double, so a zero total area yields NaN or infinity rather than an
        /// exception.
        /// </summary>
        void CalculateSectionProperties()
        {
            // Any exception is caught and ignored, leaving the four properties at their prior
            // values.
            try
            {
                // iy and iz start at default because the circular branch assigns them through a
                // chained assignment.
                double area, ix, iy = default, iz = default (double), g;

                if (SectionType == StiffenerSectionType.Rectangle)
                {
                    // Example: WebWidth 0.3 and WebHeight 0.6 give area 0.18, iy 0.3*0.216/12 =
                    // 0.0054 and iz 0.6*0.027/12 = 0.00135.
                    area = WebWidth * WebHeight;

                    iy = WebWidth * Math.Pow(WebHeight, 3) / 12;
                    iz = WebHeight * Math.Pow(WebWidth, 3) / 12;
                    // Torsion uses the longer side times the shorter side cubed over 3; for 0.3 by
                    // 0.6 that is 0.6*0.027/3 = 0.0054.
                    if (WebWidth < WebHeight)
                    {
                        ix = WebHeight * Math.Pow(WebWidth, 3) / 3;
                    }
                    else
                    {
                        ix = WebWidth * Math.Pow(WebHeight, 3) / 3;
                    }
                }
                else
                {
                    const double pi = Math.PI;

                    // WebWidth serves as the diameter. For WebWidth 0.4 the area is
                    // 0.7853981633974483*0.16, about 0.1257, cast to float before being stored in
                    // the double.
                    area = (float)(0.7853981633974483 * WebWidth * WebWidth);
                    iz = iy = (float)(pi * Math.Pow(WebWidth, 4) / 64);
                    // For the circle, ix is the sum of the two equal bending inertias.
                    ix = iz + iy;
                }
                // Each flange adds width times thickness cubed over 3 to ix. A left flange 1.0
                // wide and 0.2 thick adds 1.0*0.008/3, about 0.002667, taking the 0.3 by 0.6
                // example to about 0.008067.
                ix = ix + LeftFlangeWidth * Math.Pow(LeftFlangeThickness, 3) / 3;
                ix = ix + RightFlangeWidth * Math.Pow(RightFlangeThickness, 3) / 3;
                // Each flange adds its own inertia, width times thickness cubed over 12, to iy; iz
                // gets no flange term anywhere in this method.
                iy = iy + LeftFlangeWidth * Math.Pow(LeftFlangeThickness, 3) / 12;
                iy = iy + RightFlangeWidth * Math.Pow(RightFlangeThickness, 3) / 12;
                // Combined area of the web and both flanges, used as the divisor for the centroid
                // and stored as Area.
                double cArea = LeftFlangeThickness * LeftFlangeWidth;
                cArea += RightFlangeThickness * RightFlangeWidth;
                cArea += area;
                // For Left or Right, the flanges sit off the web's mid-height, so iy is moved to
                // the combined centroid by the parallel-axis terms below.
                if (Projection != StiffenerProjection.Middle)
                {
                    // Offset of the combined centroid from web mid-height: each flange area times
                    // half of (WebHeight minus its thickness), over cArea. In the flanged example,
                    // 0.2*0.4*0.5/0.38 gives g of about 0.1053.
                    g = (LeftFlangeThickness * LeftFlangeWidth * ((float)WebHeight - LeftFlangeThickness) * 0.5 + RightFlangeThickness * RightFlangeWidth * (WebHeight - RightFlangeThickness) * 0.5) / cArea;
                    // The web's term is area*g*g; in the example 0.18*0.01108 adds about 0.001995
                    // to iy.
                    iy = iy + area * g * g;
                    // Distance from each flange's mid-thickness to the centroid. In the example it
                    // is 0.3-0.1-0.1053, or 0.0947, so this adds 0.2*0.008969, about 0.001794,
                    // giving a final iy near 0.009856.
                    iy = iy + LeftFlangeThickness * LeftFlangeWidth * Math.Pow(0.5 * WebHeight - 0.5 * LeftFlangeThickness - g, 2);
                    iy = iy + RightFlangeThickness * RightFlangeWidth * Math.Pow(0.5 * WebHeight - 0.5 * RightFlangeThickness - g, 2);
                }
                // Replaces the web area with the combined area, so Area is 0.38 in the flanged
                // example rather than 0.18.
                area = cArea;
                Area = (float)area;
                Ix = (float)ix;
                Iy = (float)iy;
                Iz = (float)iz;
            }
            catch (Exception)
            {
            }
        }
    }
}
