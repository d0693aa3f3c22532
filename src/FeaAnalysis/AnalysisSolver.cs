/*
 * Builds a wall model through 1-based setter calls, solves it with one banded Cholesky factor per
 * load level, and keeps the results in arrays that the getters, WriteResults and LoadResults
 * share. The calls must come in order: setEngineUnits before any value it converts, and each
 * setNumberOf call before the setters it sizes, because resizing drops earlier entries.
 * setNumberOfLoadCases must come before any load, since it clears them. Run calls Solve directly
 * or through the progress form. Solve chains model checks, load building, level factoring,
 * optional second-order passes, and per-combination recovery of displacements, plate forces,
 * reactions, section cuts, beam forces and pier checks.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace FeaAnalysis
{
    /// <summary>
    /// Receives one solver message; the runner forwards it to its event sink, which ends up in
    /// the messages file wall0022.res.
    /// </summary>
    public delegate void SolverMessageHandler(ref string message);

    /// <summary>
    /// Finite-element analysis of a wall in the X-Y plane, loads and bending out of plane
    /// along Z. Six unknowns per node (ux, uy, uz, rx, ry, rz); plates are a bilinear
    /// plane-stress membrane plus the DKQ bending element of QuadElementMath; stiffeners are the
    /// plane frame and the grid member of FrameElementMatrices. Ids are 1-based. Setters and
    /// getters return 1 on error and 0 otherwise. Inputs come in the program's reference units
    /// (WallUnitsFactory), which setEngineUnits picks: metric m, mm, MPa, kg/m3, kN, kN.m, kN/m,
    /// kN/m2, kN/mm; US ft, in, ksi, pcf, kip, kip.ft, kip/ft, psf, kip/in. The setters convert them
    /// to kN, m, kPa, kN/m3 or kip, ft, ksf, kcf; results come back in the same kN or kip and m or
    /// ft, displacements in mm or in and rotations in radians. Cracking factors multiply the stiffness: service combinations use
    /// the service factors, ultimate ones the ultimate factors. The analysis is linear unless
    /// setModelOptions asks for second-order effects: each combination is then solved again with
    /// the geometric stiffness of the stiffener axial and plate membrane forces of its previous
    /// solution until the displacements settle.
    /// </summary>
    public class AnalysisSolver
    {
        /// <summary>
        /// Six unknowns per node, in the order ux, uy, uz, rx, ry, rz; DofIndex turns node n and
        /// component k into (n - 1) * 6 + k, so node 3's uy is index 13, and every per-node array
        /// is Dof wide.
        /// </summary>
        private const int Dof = 6;
        /// <summary>
        /// Case arrays are sized CaseCount + 1 so cases index directly from 1; BuildLoads, Combine
        /// and ElementForces always run over all six, and a case with no loads or a zero factor
        /// adds nothing.
        /// </summary>
        private const short CaseCount = 6;
        /// <summary>
        /// A combination's level picks the cracking factors of its plates and the factored
        /// stiffness that SolveLevel solves it with.
        /// </summary>
        private const byte ServiceLevel = 0;
        private const byte UltimateLevel = 1;
        /// <summary>
        /// The phi of the pier shear checks; both the simplified and the detailed strength are
        /// multiplied by it.
        /// </summary>
        private const double ShearStrengthFactor = 0.75;
        /// <summary>
        /// The shearDesign value that switches the in-plane pier check to DetailedShearStrength;
        /// any other value keeps the simplified formula.
        /// </summary>
        private const byte DetailedEquation = 2;
        /// <summary>
        /// Second order stops once the largest change of any unknown is at most 0.001 of the
        /// largest unknown. With a peak of 0.02, a pass settles when nothing moved more than 2e-5.
        /// After 10 passes the last result is kept with a warning.
        /// </summary>
        private const int SecondOrderPasses = 10;
        private const double SecondOrderTolerance = 1e-3;
        /// <summary>
        /// The results file name is appended when WriteResults or LoadResults is given a folder;
        /// the messages file goes into the folder passed to Run.
        /// </summary>
        private const string ResultsFileName = "wall0052.res";
        private const string MessagesFileName = "wall0022.res";
        /// <summary>
        /// Written first by WriteResults and compared first by LoadResults, so a file that does not
        /// start with it is rejected before any array is read.
        /// </summary>
        private const string ResultsFileTag = "FeaAnalysis.wall0052";

        /// <summary>
        /// Values holds the six nodal components with the eccentricity moments already folded into
        /// Mx and My at set time, so BuildLoads adds them unchanged.
        /// </summary>
        private struct PointLoad
        {
            public short Case;
            public int Node;
            public double[] Values;
        }

        /// <summary>
        /// Kept per segment and lumped into the nodal vectors only in BuildLoads, where the node
        /// coordinates give the length; Eccentricity is stored already in the internal length unit.
        /// </summary>
        private struct LineLoad
        {
            public short Case;
            public int Node1;
            public int Node2;
            public double Px;
            public double Py;
            public double Pz;
            public double Eccentricity;
        }

        /// <summary>
        /// Px, Py and Pz are stored already scaled by AreaLoad; BuildLoads also makes these for
        /// plate self weight, in case 1 with only Py set.
        /// </summary>
        private struct SurfaceLoad
        {
            public short Case;
            public int Element;
            public double Px;
            public double Py;
            public double Pz;
        }

        // Model
        private byte metricUnits;
        private byte secondOrder;
        private byte shearDesign;
        private byte designCode;
        /// <summary>
        /// rowY and nodes keep index 0 unused so 1-based ids index them directly. Their values are
        /// stored unconverted, and OnRow compares them with each other, so rows and node Y must
        /// share one unit.
        /// </summary>
        private double[] rowY = new double[1];
        /// <summary>
        /// An array of length 1 holds no entries; CheckModel needs at least one node and one plate
        /// or stiffener, and a slot whose Nodes is still null counts as undefined.
        /// </summary>
        private AnalysisState.NodeRecord[] nodes = new AnalysisState.NodeRecord[1];
        private AnalysisState.ElementRecord[] plates = new AnalysisState.ElementRecord[1];
        private AnalysisState.StiffenerRecord[] stiffeners = new AnalysisState.StiffenerRecord[1];
        private int[] supportNodes = new int[1];
        /// <summary>
        /// Per support slot and unknown: any nonzero fixity restrains that direction, and a node
        /// named by several slots collects all their restraints.
        /// </summary>
        private byte[,] supportFixity = new byte[1, Dof];
        private int[] springNodes = new int[1];
        /// <summary>
        /// Per spring slot and unknown, already converted: translational stiffness per internal
        /// length unit, rotational stiffness as given.
        /// </summary>
        private double[,] springStiffness = new double[1, Dof];
        private short loadCaseCount;
        private byte selfWeight;
        private readonly List<PointLoad> pointLoads = new List<PointLoad>();
        private readonly List<LineLoad> lineLoads = new List<LineLoad>();
        private readonly List<SurfaceLoad> surfaceLoads = new List<SurfaceLoad>();
        private short combinationCount;
        /// <summary>
        /// Per combination: the level, which stays 0 (service) until setNumberOfCases sets it, and
        /// six case factors in columns 1 to 6. Column 0 is unused, and unset factors stay zero.
        /// </summary>
        private byte[] combinationLevel = new byte[1];
        private double[,] combinationFactor = new double[1, CaseCount + 1];

        // Results, 1-based by combination and item
        private byte analysisStatus;
        /// <summary>
        /// Result state; ClearResults shrinks every array to one slot, so the getters' range checks
        /// refuse all indices until AllocateResults sizes them for the model.
        /// </summary>
        private double gravityX;
        private double gravityY;
        /// <summary>
        /// Per combination, six sums about the gravity centre: forces Fx, Fy, Fz, then moments Mx,
        /// My, Mz, as SumAtGravityCenter adds them.
        /// </summary>
        private double[,] loadSums = new double[1, Dof];
        private double[,] reactionSums = new double[1, Dof];
        /// <summary>
        /// [combination, node, unknown]: translations in mm or in, already divided by
        /// SectionLength; rotations in radians.
        /// </summary>
        private double[,,] displacements = new double[1, 1, Dof];
        /// <summary>
        /// [combination, plate, 0..5] = mx, my, mxy, Nx, Ny, Nxy; getPlateInternalForcesAndMoments
        /// maps these slots back to its own argument order.
        /// </summary>
        private double[,,] plateForces = new double[1, 1, Dof];
        /// <summary>
        /// The distinct nodes that carry a support or a spring, in ascending order from index 1;
        /// reactions is indexed by position in this list, not by node id.
        /// </summary>
        private int[] reactionNodes = new int[1];
        private double[,,] reactions = new double[1, 1, Dof];
        /// <summary>
        /// [combination, stiffener, 0..11]: Nx, Vy, Vz, Tx, My, Mz at the start, then the same six
        /// at the end, as ComputeBeamForces fills them.
        /// </summary>
        private double[,,] beamForces = new double[1, 1, 12];
        // [combination, row, cut, 0..7] = valid, x, Vux, Nuy, Vuz, Mux, Muy, Muz
        private double[,,,] sectionForces = new double[1, 1, 3, 8];
        // [row, cut, check, 0..5] = flag, combination, Nu, Mu, Vu, phiVc
        private double[,,,] pierChecks = new double[1, 1, 3, 6];
        // Per row and cut: section length, mean thickness, concrete strength and effective depth
        private double[,] sectionLengths = new double[1, 3];
        private double[,] sectionThickness = new double[1, 3];
        private double[,] sectionStrength = new double[1, 3];
        private double[,] sectionDepth = new double[1, 3];

        // Reference-unit factors to the internal set: section length (mm or in to m or ft),
        // stress (MPa or ksi to kPa or ksf), unit weight (kg/m3 or pcf to kN/m3 or kcf), area load
        // (kN/m2 or psf to kN/m2 or ksf).
        private double SectionLength => metricUnits != 0 ? 0.001 : 1.0 / 12.0;
        /// <summary>
        /// Worked values: a 200 mm plate becomes 0.2 m, 30 MPa becomes 30000 kPa, and 2400 kg/m3
        /// becomes about 23.5 kN/m3. In US units, 8 in becomes 0.667 ft, 4 ksi becomes 576 ksf, and
        /// 150 pcf becomes 0.15 kcf. The factors read metricUnits at each call.
        /// </summary>
        private double Stress => metricUnits != 0 ? 1000.0 : 144.0;
        private double Weight => metricUnits != 0 ? 0.00980665 : 0.001;
        private double AreaLoad => metricUnits != 0 ? 1.0 : 0.001;

        /// <summary>
        /// messages collects every text Message sends during one Run, for the messages file;
        /// messageHandler is the current Run's callback and receives each text as it comes.
        /// </summary>
        private SolverMessageHandler messageHandler;
        private readonly List<string> messages = new List<string>();

        /// <summary>
        /// Puts every model array back to its one-slot empty form and clears the results, so the
        /// next model starts with no nodes, loads or combinations; the handler and messages of the
        /// last Run are kept.
        /// </summary>
        public byte clearAnalysisModel()
        {
            metricUnits = 0;
            secondOrder = 0;
            shearDesign = 0;
            designCode = 0;
            rowY = new double[1];
            nodes = new AnalysisState.NodeRecord[1];
            plates = new AnalysisState.ElementRecord[1];
            stiffeners = new AnalysisState.StiffenerRecord[1];
            supportNodes = new int[1];
            supportFixity = new byte[1, Dof];
            springNodes = new int[1];
            springStiffness = new double[1, Dof];
            loadCaseCount = 0;
            selfWeight = 0;
            pointLoads.Clear();
            lineLoads.Clear();
            surfaceLoads.Clear();
            combinationCount = 0;
            combinationLevel = new byte[1];
            combinationFactor = new double[1, CaseCount + 1];
            ClearResults();
            return 0;
        }

        /// <summary>
        /// Only values set afterwards are converted with the new factors; stored plates,
        /// stiffeners, springs and loads keep their earlier conversion, so this call must come
        /// first.
        /// </summary>
        public byte setEngineUnits(byte metric)
        {
            metricUnits = metric;
            return 0;
        }

        /// <summary>
        /// Nonzero includeSecondOrder makes Solve run SolveSecondOrder on every combination and
        /// lets PlateStiffness and SecondOrderAxialForce use a state; wallShearDesign equal to
        /// DetailedEquation selects the detailed in-plane strength.
        /// </summary>
        public byte setModelOptions(byte includeSecondOrder, byte wallShearDesign, byte reserved, byte code)
        {
            secondOrder = includeSecondOrder;
            shearDesign = wallShearDesign;
            designCode = code;
            return 0;
        }

        /// <summary>
        /// Reallocates rowY to count + 1 slots with row 0 unused, dropping any coordinates set
        /// before; a count of 0 is allowed and gives no section cuts or pier checks.
        /// </summary>
        public byte setNumberOfGridRows(int count)
        {
            if (count < 0) return 1;
            rowY = new double[count + 1];
            return 0;
        }

        /// <summary>
        /// y is stored as given, in the node coordinate unit, since OnRow compares it directly with
        /// node Y.
        /// </summary>
        public byte setCoordinatesOfGridRow(int row, float y)
        {
            if (row < 1 || row >= rowY.Length) return 1;
            rowY[row] = y;
            return 0;
        }

        /// <summary>
        /// Reallocating drops every coordinate set before, so this must precede
        /// setCoordinatesOfStructureNode and every setter that checks node ids with IsNode.
        /// </summary>
        public byte setNumberOfNodes(int count)
        {
            if (count < 0) return 1;
            nodes = new AnalysisState.NodeRecord[count + 1];
            return 0;
        }

        /// <summary>
        /// Coordinates are stored unconverted; element lengths, plate areas and the gravity centre
        /// are all taken from them in that unit.
        /// </summary>
        public byte setCoordinatesOfStructureNode(int node, float x, float y)
        {
            if (!IsNode(node)) return 1;
            nodes[node].X = x;
            nodes[node].Y = y;
            return 0;
        }

        /// <summary>
        /// Reallocating drops every plate already set; setSurfaceLoad checks element ids against
        /// this count.
        /// </summary>
        public byte setNumberOfPlates(int count)
        {
            if (count < 0) return 1;
            plates = new AnalysisState.ElementRecord[count + 1];
            return 0;
        }

        public byte setPlate(int element, int nodeBottomLeft, int nodeBottomRight, int nodeTopRight, int nodeTopLeft,
            float thickness, float elasticModulus, float poissonRatio, float unitWeight,
            float crackInPlaneService, float crackOutOfPlaneService, float crackInPlaneUltimate, float crackOutOfPlaneUltimate,
            float cover1, float cover2, float concreteStrength, float modulusMultiplier, float modulusExponent, float yieldStrength)
        {
            // A rejected call returns 1 and leaves the slot as it was; a slot that is never set
            // keeps Nodes null, which CheckModel reports.
            if (element < 1 || element >= plates.Length) return 1;
            if (!IsNode(nodeBottomLeft) || !IsNode(nodeBottomRight) || !IsNode(nodeTopRight) || !IsNode(nodeTopLeft)) return 1;
            // Thickness and E must be positive and Poisson's ratio must lie in [0, 0.5), so 1 -
            // nu² stays above 0.75 in the rigidity and membrane formulas.
            if (thickness <= 0f || elasticModulus <= 0f || poissonRatio < 0f || poissonRatio >= 0.5f) return 1;
            // The leading 0 puts the corners BL, BR, TR, TL at Nodes[1..4], the order
            // MembraneStrain's natural coordinates and PlateStiffness's node blocks assume.
            // Lengths, stresses and unit weight are converted here; the cracking factors, modulus
            // multiplier and exponent stay as given.
            plates[element] = new AnalysisState.ElementRecord
            {
                Nodes = new[] { 0, nodeBottomLeft, nodeBottomRight, nodeTopRight, nodeTopLeft },
                PoissonRatio = poissonRatio,
                Thickness = thickness * SectionLength,
                ElasticModulus = elasticModulus * Stress,
                UnitWeight = unitWeight * Weight,
                CrackInPlaneService = crackInPlaneService,
                CrackOutOfPlaneService = crackOutOfPlaneService,
                CrackInPlaneUltimate = crackInPlaneUltimate,
                CrackOutOfPlaneUltimate = crackOutOfPlaneUltimate,
                Cover1 = cover1 * SectionLength,
                Cover2 = cover2 * SectionLength,
                ConcreteStrength = concreteStrength * Stress,
                ModulusMultiplier = modulusMultiplier,
                ModulusExponent = modulusExponent,
                YieldStrength = yieldStrength * Stress
            };
            return 0;
        }

        public byte setNumberOfStiffeners(int count)
        {
            if (count < 0) return 1;
            stiffeners = new AnalysisState.StiffenerRecord[count + 1];
            return 0;
        }

        /// <summary>
        /// Ix is the torsion constant; Iz (about the out-of-plane axis) bends the member in the
        /// wall plane and Iy bends it out of the plane.
        /// </summary>
        public byte setStiffener(int element, int node1, int node2, byte sectionType, float webHeight, float webWidth,
            float elasticModulus, float poissonRatio, float unitWeight, float area, float inertiaX, float inertiaY, float inertiaZ,
            float areaFactor, float torsionFactor, float inertiaYFactor, float inertiaZFactor)
        {
            // node1 must differ from node2, and E and area must be positive; section type, web
            // size and the factors are not range-checked.
            if (element < 1 || element >= stiffeners.Length) return 1;
            if (!IsNode(node1) || !IsNode(node2) || node1 == node2) return 1;
            if (elasticModulus <= 0f || area <= 0f) return 1;
            // Area scales with SectionLength squared and the inertias with its fourth power: 10000
            // mm2 becomes 0.01 m2, and 1e8 mm4 becomes 1e-4 m4.
            stiffeners[element] = new AnalysisState.StiffenerRecord
            {
                Nodes = new[] { 0, node1, node2 },
                SectionType = sectionType,
                WebHeight = webHeight * SectionLength,
                WebWidth = webWidth * SectionLength,
                ElasticModulus = elasticModulus * Stress,
                PoissonRatio = poissonRatio,
                UnitWeight = unitWeight * Weight,
                Area = area * Math.Pow(SectionLength, 2),
                AreaFactor = areaFactor,
                TorsionConstant = inertiaX * Math.Pow(SectionLength, 4),
                TorsionFactor = torsionFactor,
                WeakAxisInertia = inertiaY * Math.Pow(SectionLength, 4),
                WeakAxisInertiaFactor = inertiaYFactor,
                Inertia = inertiaZ * Math.Pow(SectionLength, 4),
                InertiaFactor = inertiaZFactor
            };
            return 0;
        }

        /// <summary>
        /// The node and fixity arrays are resized together, so both lose their earlier entries.
        /// </summary>
        public byte setNumberOfPointSupport(int count)
        {
            if (count < 0) return 1;
            supportNodes = new int[count + 1];
            supportFixity = new byte[count + 1, Dof];
            return 0;
        }

        public byte setPointSupport(int index, int node, byte dx, byte dy, byte dz, byte rx, byte ry, byte rz)
        {
            if (index < 1 || index >= supportNodes.Length || !IsNode(node)) return 1;
            supportNodes[index] = node;
            // The six flags follow the unknown order ux, uy, uz, rx, ry, rz, so flag k lands in
            // column k.
            byte[] fixity = { dx, dy, dz, rx, ry, rz };
            for (int k = 0; k < Dof; k++)
            {
                supportFixity[index, k] = fixity[k];
            }
            return 0;
        }

        public byte setNumberOfSprings(int count)
        {
            if (count < 0) return 1;
            springNodes = new int[count + 1];
            springStiffness = new double[count + 1, Dof];
            return 0;
        }

        public byte setSpring(int index, int node, float kx, float ky, float kz, float krx, float kry, float krz)
        {
            if (index < 1 || index >= springNodes.Length || !IsNode(node)) return 1;
            springNodes[index] = node;
            float[] values = { kx, ky, kz, krx, kry, krz };
            for (int k = 0; k < Dof; k++)
            {
                if (values[k] < 0f) return 1;
                // Translational stiffness is divided by SectionLength, so 5 kN/mm becomes 5000
                // kN/m and 2 kip/in becomes 24 kip/ft; rotational stiffness is stored as given.
                springStiffness[index, k] = k < 3 ? values[k] / SectionLength : values[k];
            }
            return 0;
        }

        /// <summary>
        /// Cases 1 to 6 are A to F; with includeSelfWeight the plate and stiffener weights go
        /// into case A, downwards (-Y).
        /// </summary>
        public byte setNumberOfLoadCases(short count, byte includeSelfWeight)
        {
            // Counts above CaseCount are refused; setting the count clears every point, line and
            // surface load, so loads must be set after this call.
            if (count < 1 || count > CaseCount) return 1;
            loadCaseCount = count;
            selfWeight = includeSelfWeight;
            pointLoads.Clear();
            lineLoads.Clear();
            surfaceLoads.Clear();
            return 0;
        }

        /// <summary>
        /// A nodal load; the eccentricity puts the in-plane forces out of the plane by that
        /// distance along Z, which adds Mx = -e Py and My = e Px.
        /// </summary>
        public byte setPointLoad(short loadCase, int node, float px, float py, float pz, float mx, float my, float mz, float eccentricity)
        {
            // Each call appends, so two loads on the same node and case add up. With e = 100 mm
            // and Py = -50 kN, Mx gains -0.1 × -50 = +5 kN.m.
            if (!IsCase(loadCase) || !IsNode(node)) return 1;
            pointLoads.Add(new PointLoad
            {
                Case = loadCase,
                Node = node,
                Values = new double[] { px, py, pz, mx - eccentricity * SectionLength * py, my + eccentricity * SectionLength * px, mz }
            });
            return 0;
        }

        /// <summary>
        /// A load per unit length along the segment node1-node2, lumped half to each end.
        /// </summary>
        public byte setLineLoad(short loadCase, int node1, int node2, float px, float py, float pz, float eccentricity)
        {
            // The components are stored per unit length as given; only the eccentricity is
            // converted here.
            if (!IsCase(loadCase) || !IsNode(node1) || !IsNode(node2)) return 1;
            lineLoads.Add(new LineLoad { Case = loadCase, Node1 = node1, Node2 = node2, Px = px, Py = py, Pz = pz, Eccentricity = eccentricity * SectionLength });
            return 0;
        }

        /// <summary>
        /// A uniform load per unit area on one plate.
        /// </summary>
        public byte setSurfaceLoad(short loadCase, int element, float px, float py, float pz)
        {
            // The element only needs to be in range; a plate slot never set is caught later by
            // CheckModel. 100 psf becomes 0.1 ksf through AreaLoad.
            if (!IsCase(loadCase) || element < 1 || element >= plates.Length) return 1;
            surfaceLoads.Add(new SurfaceLoad { Case = loadCase, Element = element, Px = px * AreaLoad, Py = py * AreaLoad, Pz = pz * AreaLoad });
            return 0;
        }

        public byte setNumberOfLoadCombinations(short total, short service, short ultimate)
        {
            // service and ultimate only bound the total; the levels themselves come from
            // setNumberOfCases, and every combination starts as service with all factors zero.
            if (total < 0 || service < 0 || ultimate < 0 || service + ultimate > total) return 1;
            combinationCount = total;
            combinationLevel = new byte[total + 1];
            combinationFactor = new double[total + 1, CaseCount + 1];
            return 0;
        }

        /// <summary>
        /// Sets the level of a combination: 0 service, 1 ultimate.
        /// </summary>
        public byte setNumberOfCases(short combination, byte loadLevel)
        {
            if (!IsCombination(combination) || loadLevel > UltimateLevel) return 1;
            combinationLevel[combination] = loadLevel;
            return 0;
        }

        public byte setLoadCaseFactor(short combination, short loadCase, float factor)
        {
            // The case is checked against CaseCount, not the declared case count, so a factor may
            // name a case without loads; that case's load vector is zero and adds nothing.
            if (!IsCombination(combination) || loadCase < 1 || loadCase > CaseCount) return 1;
            combinationFactor[combination, loadCase] = factor;
            return 0;
        }

        /// <summary>
        /// Solves the model. With showForms the progress window runs the solve. The messages go
        /// to onMessage and, when resultsPath is a folder, one per line to its wall0022.res.
        /// Returns 0 when the analysis succeeded; GetAnalysisStatus then reports 1.
        /// </summary>
        public byte Run(byte mode, int lineStart, bool showForms, string resultsPath, SolverMessageHandler onMessage)
        {
            // The handler and the message list belong to this Run; the previous Run's messages are
            // dropped.
            messageHandler = onMessage;
            messages.Clear();
            AnalysisState.ProjectPath = resultsPath ?? "";
            // With the form, the dialog calls back into Solve through its Solver field; both paths
            // leave the same analysisStatus.
            if (showForms)
            {
                RunWithForm();
            }
            else
            {
                Solve();
            }
            // The messages file is written only when resultsPath names an existing folder; a file
            // path or an empty path gets none.
            if (!string.IsNullOrEmpty(resultsPath) && Directory.Exists(resultsPath))
            {
                File.WriteAllLines(Path.Combine(resultsPath, MessagesFileName), messages);
            }
            // The result inverts the status: status 1 gives 0, and any other status gives 1.
            return (byte)(analysisStatus == 1 ? 0 : 1);
        }

        /// <summary>
        /// Reports 1 after a successful Solve or after loading a file saved with that status, and 0
        /// after a failure or a reset.
        /// </summary>
        public byte GetAnalysisStatus(ref byte status)
        {
            status = analysisStatus;
            return 0;
        }

        /// <summary>
        /// Not gated by the status: after a reset or a failure it reports 0, 0. The values are in
        /// the node coordinate unit.
        /// </summary>
        public byte getGravityCenter(ref float x, ref float y)
        {
            x = (float)gravityX;
            y = (float)gravityY;
            return 0;
        }

        /// <summary>
        /// The moments in these sums are about the gravity centre, as SumAtGravityCenter builds
        /// them.
        /// </summary>
        public byte getSumOfLoadsAtGravityCenter(short combination, ref float fx, ref float fy, ref float fz, ref float mx, ref float my, ref float mz)
        {
            return ReadSix(loadSums, combination, ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
        }

        public byte getNodeSumOfReactionsAtGravityCenter(short combination, ref float fx, ref float fy, ref float fz, ref float mx, ref float my, ref float mz)
        {
            return ReadSix(reactionSums, combination, ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
        }

        public byte getNodeDisplacements(int node, short combination, ref float dx, ref float dy, ref float dz, ref float rx, ref float ry, ref float rz)
        {
            // ReadSix takes the item before the combination; both must be in range and the status
            // must be 1.
            return ReadSix(displacements, node, combination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz);
        }

        /// <summary>
        /// Per unit length at the plate centre: the membrane forces Nx, Ny, Nxy, then the moments
        /// mx = -D(w,xx + nu w,yy), my, mxy.
        /// </summary>
        public byte getPlateInternalForcesAndMoments(int element, short combination, ref float nx, ref float ny, ref float nxy, ref float mx, ref float my, ref float mxy)
        {
            // The moment slots 0..2 are read into mx, my, mxy, and the membrane slots 3..5 into
            // nx, ny, nxy.
            return ReadSix(plateForces, element, combination, ref mx, ref my, ref mxy, ref nx, ref ny, ref nxy);
        }

        public byte getNumberNodalReactions(ref int count)
        {
            // The number of distinct supported nodes; the valid indices for getNodalReaction run
            // from 1 to this count.
            count = analysisStatus == 1 ? reactionNodes.Length - 1 : 0;
            return 0;
        }

        /// <summary>
        /// The force and moment the supports and springs apply to the structure at one node.
        /// </summary>
        public byte getNodalReaction(int index, short combination, ref int node, ref float fx, ref float fy, ref float fz, ref float mx, ref float my, ref float mz)
        {
            // index is a position in the ascending list of supported nodes; node returns the id at
            // that position.
            if (index < 1 || index >= reactionNodes.Length) return 1;
            node = reactionNodes[index];
            return ReadSix(reactions, index, combination, ref fx, ref fy, ref fz, ref mx, ref my, ref mz);
        }

        /// <summary>
        /// Member end forces at the start, then the end, each as Nx, Vy, Vz, Tx, My, Mz: in-plane
        /// axial, shear and moment come from the plane frame, out-of-plane shear, torsion and
        /// moment from the grid member.
        /// </summary>
        public byte getBeamInternalForces(int element, short combination,
            ref float startAxial, ref float startShearY, ref float startShearZ, ref float startTorsion, ref float startMomentY, ref float startMomentZ,
            ref float endAxial, ref float endShearY, ref float endShearZ, ref float endTorsion, ref float endMomentY, ref float endMomentZ)
        {
            // beamForces is indexed combination first and stiffener second, so the element range
            // comes from its second dimension.
            if (analysisStatus != 1 || element < 1 || element >= beamForces.GetLength(1) || !IsCombination(combination)) return 1;
            startAxial = (float)beamForces[combination, element, 0];
            startShearY = (float)beamForces[combination, element, 1];
            startShearZ = (float)beamForces[combination, element, 2];
            startTorsion = (float)beamForces[combination, element, 3];
            startMomentY = (float)beamForces[combination, element, 4];
            startMomentZ = (float)beamForces[combination, element, 5];
            endAxial = (float)beamForces[combination, element, 6];
            endShearY = (float)beamForces[combination, element, 7];
            endShearZ = (float)beamForces[combination, element, 8];
            endTorsion = (float)beamForces[combination, element, 9];
            endMomentY = (float)beamForces[combination, element, 10];
            endMomentZ = (float)beamForces[combination, element, 11];
            return 0;
        }

        /// <summary>
        /// The resultant that the part below exerts on the part above a horizontal cut, just
        /// below (cut 1) or just above (cut 2) the row line, taken at the section centroid x on
        /// the row. valid is 0 when no element meets the row on that side.
        /// </summary>
        public byte getCrossSectionalForces(short row, short cut, short combination, ref byte valid, ref float xCentroid,
            ref float vux, ref float nuy, ref float vuz, ref float mux, ref float muy, ref float muz)
        {
            // For a side with no elements, the valid flag, the centroid and all forces come back
            // as 0.
            if (analysisStatus != 1 || row < 1 || row >= rowY.Length || cut < 1 || cut > 2 || !IsCombination(combination)) return 1;
            valid = (byte)sectionForces[combination, row, cut, 0];
            xCentroid = (float)sectionForces[combination, row, cut, 1];
            vux = (float)sectionForces[combination, row, cut, 2];
            nuy = (float)sectionForces[combination, row, cut, 3];
            vuz = (float)sectionForces[combination, row, cut, 4];
            mux = (float)sectionForces[combination, row, cut, 5];
            muy = (float)sectionForces[combination, row, cut, 6];
            muz = (float)sectionForces[combination, row, cut, 7];
            return 0;
        }

        /// <summary>
        /// Concrete shear check of the section at a row cut over the ultimate combinations: check 1
        /// in plane (Vc = 0.17 sqrt(f'c) t 0.8L in MPa units), check 2 out of plane (Vc = 0.17
        /// sqrt(f'c) L d), phi 0.75; with the detailed wall shear option, check 1 takes
        /// DetailedShearStrength per combination. Gives the governing combination with its Nu, Mu,
        /// Vu and phiVc; flag is 0 when no check was possible, 1 when Vu is within phiVc, 2 when it
        /// exceeds it. f'c is taken in the stress unit of E: kPa with metric units, else ksf.
        /// </summary>
        public byte getParticularPierCheckStatus(short row, short cut, short check, ref byte flag, ref short combination,
            ref float nu, ref float mu, ref float vu, ref float phiVc, ref float unused1, ref float unused2, ref float unused3, ref float unused4)
        {
            // The governing combination is stored as a double beside the forces and cast back; the
            // four trailing outputs are always set to zero.
            if (analysisStatus != 1 || row < 1 || row >= rowY.Length || cut < 1 || cut > 2 || check < 1 || check > 2) return 1;
            flag = (byte)pierChecks[row, cut, check, 0];
            combination = (short)pierChecks[row, cut, check, 1];
            nu = (float)pierChecks[row, cut, check, 2];
            mu = (float)pierChecks[row, cut, check, 3];
            vu = (float)pierChecks[row, cut, check, 4];
            phiVc = (float)pierChecks[row, cut, check, 5];
            unused1 = 0f;
            unused2 = 0f;
            unused3 = 0f;
            unused4 = 0f;
            return 0;
        }

        /// <summary>
        /// Writes the results to path (a file, or a folder that gets wall0052.res) and advances
        /// line by one.
        /// </summary>
        public byte WriteResults(ref string path, ref int line)
        {
            // The layout is a length-prefixed tag, the status byte, the gravity centre as two
            // doubles, then each result array as its rank, its lengths and its values.
            // reactionNodes is written as a count followed by the ids. LoadResults reads in
            // exactly this order.
            try
            {
                string file = ResultsFilePath(path);
                using (var writer = new BinaryWriter(File.Create(file)))
                {
                    writer.Write(ResultsFileTag);
                    writer.Write(analysisStatus);
                    writer.Write(gravityX);
                    writer.Write(gravityY);
                    WriteArray(writer, loadSums);
                    WriteArray(writer, reactionSums);
                    WriteArray(writer, displacements);
                    WriteArray(writer, plateForces);
                    writer.Write(reactionNodes.Length);
                    foreach (int node in reactionNodes)
                    {
                        writer.Write(node);
                    }
                    WriteArray(writer, reactions);
                    WriteArray(writer, beamForces);
                    WriteArray(writer, sectionForces);
                    WriteArray(writer, pierChecks);
                }
                // line advances only when the file was written; an I/O or access failure returns 1
                // and leaves line unchanged.
                line++;
                return 0;
            }
            catch (IOException)
            {
                return 1;
            }
            catch (UnauthorizedAccessException)
            {
                return 1;
            }
        }

        /// <summary>
        /// Reads results written by WriteResults; returns 0 on success. When a model is set, the
        /// file must match its counts.
        /// </summary>
        public byte LoadResults(ref string path, int mode)
        {
            try
            {
                // Every part is read into locals and assigned only after the size check, so a
                // rejected file leaves the current results untouched. A truncated file ends in an
                // EndOfStreamException, which is an IOException and returns 1.
                using (var reader = new BinaryReader(File.OpenRead(ResultsFilePath(path))))
                {
                    if (reader.ReadString() != ResultsFileTag) return 1;
                    byte status = reader.ReadByte();
                    double x = reader.ReadDouble();
                    double y = reader.ReadDouble();
                    // An array of the wrong rank fails this cast with InvalidCastException, which
                    // also returns 1.
                    var newLoadSums = (double[,])ReadArray(reader);
                    var newReactionSums = (double[,])ReadArray(reader);
                    var newDisplacements = (double[,,])ReadArray(reader);
                    var newPlateForces = (double[,,])ReadArray(reader);
                    var newReactionNodes = new int[reader.ReadInt32()];
                    for (int i = 0; i < newReactionNodes.Length; i++)
                    {
                        newReactionNodes[i] = reader.ReadInt32();
                    }
                    var newReactions = (double[,,])ReadArray(reader);
                    var newBeamForces = (double[,,])ReadArray(reader);
                    var newSectionForces = (double[,,,])ReadArray(reader);
                    var newPierChecks = (double[,,,])ReadArray(reader);
                    // A model counts as set when it has at least one node; then the combination,
                    // node, plate, stiffener and row counts must all match the file. The reaction
                    // and sum arrays are not compared.
                    bool modelSet = nodes.Length > 1;
                    if (modelSet && (newDisplacements.GetLength(0) != combinationCount + 1 || newDisplacements.GetLength(1) != nodes.Length
                        || newPlateForces.GetLength(1) != plates.Length || newBeamForces.GetLength(1) != stiffeners.Length
                        || newSectionForces.GetLength(1) != rowY.Length))
                    {
                        return 1;
                    }
                    analysisStatus = status;
                    gravityX = x;
                    gravityY = y;
                    loadSums = newLoadSums;
                    reactionSums = newReactionSums;
                    displacements = newDisplacements;
                    plateForces = newPlateForces;
                    reactionNodes = newReactionNodes;
                    reactions = newReactions;
                    beamForces = newBeamForces;
                    sectionForces = newSectionForces;
                    pierChecks = newPierChecks;
                    // Without a model, the combination and row counts are taken from the file so
                    // the getters' range checks accept its indices; the rebuilt rows have zero
                    // coordinates.
                    if (!modelSet)
                    {
                        combinationCount = (short)(displacements.GetLength(0) - 1);
                        rowY = new double[sectionForces.GetLength(1)];
                    }
                }
                return 0;
            }
            catch (IOException)
            {
                return 1;
            }
            catch (UnauthorizedAccessException)
            {
                return 1;
            }
            catch (InvalidCastException)
            {
                return 1;
            }
        }

        private void RunWithForm()
        {
            // The modal dialog runs the solve through its Solver field and returns only when the
            // window closes; the holder's instance is then reset for the next run.
            AnalysisForm form = AnalysisFormHolder.FrmAnalysis;
            form.Solver = this;
            // StatusFlags goes to 0 before the dialog; Solve moves it to 1 while running, then to
            // 6 or 5, and the form's buttons follow it.
            AnalysisState.LogLevel = 1;
            AnalysisState.StatusFlags = 0;
            form.ShowDialog();
            AnalysisFormHolder.ResetInstance();
        }

        /// <summary>
        /// The whole analysis: checks, stiffness, loads, solution per load level, then every
        /// result per combination. Problems go to the message handler and leave the status at 0.
        /// </summary>
        internal void Solve()
        {
            // Old results are cleared first, so a run that stops early leaves nothing of the
            // previous model readable; StatusFlags 1 and the combination count go to AnalysisState
            // for the progress form.
            ClearResults();
            AnalysisState.StatusFlags = 1;
            AnalysisState.LoadCombinationCount = combinationCount;
            try
            {
                if (!CheckModel())
                {
                    AnalysisState.StatusFlags = 5;
                    return;
                }
                // The node array itself is handed to AnalysisState, not a copy.
                AnalysisState.Links = nodes;
                // Unknown i belongs to node i / 6 + 1, so a model of 10 nodes has 60 unknowns;
                // each support's nonzero flags mark the matching unknowns as restrained.
                int dofCount = (nodes.Length - 1) * Dof;
                bool[] restrained = new bool[dofCount];
                for (int s = 1; s < supportNodes.Length; s++)
                {
                    for (int k = 0; k < Dof; k++)
                    {
                        if (supportFixity[s, k] != 0) restrained[DofIndex(supportNodes[s], k)] = true;
                    }
                }

                // Indexed 1 to 6 and filled by BuildLoads: the nodal loads per case, and per case
                // the element-level loads that the section cuts subtract.
                double[][] caseLoads = new double[CaseCount + 1][];
                double[][][] plateCaseLoads = new double[CaseCount + 1][][];
                double[][][] stiffenerCaseLoads = new double[CaseCount + 1][][];
                BuildLoads(dofCount, caseLoads, plateCaseLoads, stiffenerCaseLoads);

                // The gravity centre must exist before any result, since SumAtGravityCenter takes
                // moments about it.
                ComputeGravityCenter();
                AllocateResults();
                double[][] combinationDisplacements = new double[combinationCount + 1][];
                // Service first, then ultimate: each level is factored once and covers all its
                // combinations, so after both every combination has first-order displacements.
                for (byte level = ServiceLevel; level <= UltimateLevel; level++)
                {
                    if (!SolveLevel(level, dofCount, restrained, caseLoads, combinationDisplacements)) return;
                }
                // Second order starts from those first-order displacements, one combination at a
                // time; a buckling combination ends the whole analysis without status 1.
                if (secondOrder != 0)
                {
                    for (short c = 1; c <= combinationCount; c++)
                    {
                        if (!SolveSecondOrder(c, dofCount, restrained, caseLoads, combinationDisplacements)) return;
                    }
                }

                // For each combination: displacements in reference units, plate forces, reactions
                // and section cuts. Beam forces and pier checks come after the loop, since they
                // run over all combinations themselves.
                for (short c = 1; c <= combinationCount; c++)
                {
                    double[] u = combinationDisplacements[c];
                    double[] load = Combine(caseLoads, c, dofCount);
                    for (int n = 1; n < nodes.Length; n++)
                    {
                        // Translations are divided by SectionLength, so 0.0032 m reads as 3.2 mm;
                        // rotations are kept as they are.
                        for (int k = 0; k < Dof; k++) displacements[c, n, k] = k < 3 ? u[DofIndex(n, k)] / SectionLength : u[DofIndex(n, k)];
                    }
                    ComputePlateForces(c, u);
                    ComputeReactions(c, u, load, restrained);
                    ComputeSectionForces(c, u, plateCaseLoads, stiffenerCaseLoads);
                }
                ComputeBeamForces(combinationDisplacements);
                ComputePierChecks();
                // Status 1 is set only after every result exists, and it is what every getter
                // checks.
                analysisStatus = 1;
                AnalysisState.StatusFlags = 6;
                Message("Analysis completed.");
            }
            catch (Exception ex) when (ex is ArithmeticException || ex is IndexOutOfRangeException || ex is NullReferenceException)
            {
                ClearResults();
                AnalysisState.StatusFlags = 5;
                Message("Error: the analysis failed: " + ex.Message);
            }
        }

        /// <summary>
        /// Runs every check before returning, so all problems are reported at once. A support only
        /// has to exist; whether the structure is stable is found later, when FactorBand meets a
        /// pivot that is not positive.
        /// </summary>
        private bool CheckModel()
        {
            bool ok = true;
            // Each array has a spare slot 0, so a total length below 3 means no plate and no
            // stiffener; a single plate gives 2 + 1 = 3 and passes.
            if (nodes.Length < 2 || plates.Length + stiffeners.Length < 3)
            {
                Message("Error: the model has no nodes or no elements.");
                ok = false;
            }
            for (int e = 1; e < plates.Length; e++)
            {
                if (plates[e].Nodes == null)
                {
                    Message("Error: plate " + e + " is not defined.");
                    ok = false;
                }
            }
            for (int s = 1; s < stiffeners.Length; s++)
            {
                if (stiffeners[s].Nodes == null)
                {
                    Message("Error: stiffener " + s + " is not defined.");
                    ok = false;
                }
            }
            bool supported = false;
            for (int s = 1; s < supportNodes.Length; s++)
            {
                for (int k = 0; k < Dof; k++)
                {
                    if (supportNodes[s] > 0 && supportFixity[s, k] != 0) supported = true;
                }
            }
            for (int s = 1; s < springNodes.Length; s++)
            {
                for (int k = 0; k < Dof; k++)
                {
                    if (springNodes[s] > 0 && springStiffness[s, k] > 0.0) supported = true;
                }
            }
            if (!supported)
            {
                Message("Error: the model has no supports or springs; it cannot be solved.");
                ok = false;
            }
            if (combinationCount < 1)
            {
                Message("Error: the model has no load combinations.");
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Nodal load vectors per case, and per case the equivalent nodal loads of each plate and
        /// stiffener (24 and 12 terms) that the section cuts subtract from the element forces.
        /// </summary>
        private void BuildLoads(int dofCount, double[][] caseLoads, double[][][] plateCaseLoads, double[][][] stiffenerCaseLoads)
        {
            // All six cases get arrays, even beyond the declared case count, so Combine and
            // ElementForces can index any of them.
            for (int c = 1; c <= CaseCount; c++)
            {
                caseLoads[c] = new double[dofCount];
                plateCaseLoads[c] = new double[plates.Length][];
                stiffenerCaseLoads[c] = new double[stiffeners.Length][];
                for (int e = 1; e < plates.Length; e++) plateCaseLoads[c][e] = new double[4 * Dof];
                for (int s = 1; s < stiffeners.Length; s++) stiffenerCaseLoads[c][s] = new double[2 * Dof];
            }
            // The surface loads are copied so self weight can be appended without changing the
            // stored list.
            var areaLoads = new List<SurfaceLoad>(surfaceLoads);
            if (selfWeight != 0)
            {
                for (int e = 1; e < plates.Length; e++)
                {
                    // Plate self weight becomes a downward area load of unit weight times
                    // thickness in case 1: 23.5 kN/m3 on 0.2 m gives Py = -4.7 kN/m2.
                    double weight = plates[e].UnitWeight * plates[e].Thickness;
                    if (weight != 0.0) areaLoads.Add(new SurfaceLoad { Case = 1, Element = e, Py = -weight });
                }
                for (int s = 1; s < stiffeners.Length; s++)
                {
                    // Stiffener weight goes half to each end's uy, both into the nodal vector and
                    // into the element's own loads at slots 1 and 7, so section cuts subtract it
                    // from the stiffener's end forces.
                    double half = 0.5 * stiffeners[s].UnitWeight * stiffeners[s].Area * StiffenerLength(s);
                    stiffenerCaseLoads[1][s][1] -= half;
                    stiffenerCaseLoads[1][s][Dof + 1] -= half;
                    caseLoads[1][DofIndex(stiffeners[s].Nodes[1], 1)] -= half;
                    caseLoads[1][DofIndex(stiffeners[s].Nodes[2], 1)] -= half;
                }
            }
            // Both arrays are 1-based for QuadElementMath: components 1..3 are Px, Py, Pz, and
            // shares 1..12 are three per corner.
            double[] componentLoads = new double[4];
            double[] nodalShares = new double[13];
            foreach (SurfaceLoad load in areaLoads)
            {
                componentLoads[1] = load.Px;
                componentLoads[2] = load.Py;
                componentLoads[3] = load.Pz;
                QuadElementMath.IntegrateNodalForces(ref plates[load.Element], ref componentLoads, ref nodalShares);
                for (int i = 0; i < 4; i++)
                {
                    for (int k = 0; k < 3; k++)
                    {
                        // Share 3i + k + 1 is corner i's force along ux, uy or uz; it enters the
                        // plate's element loads at slot 6i + k and the nodal vector at that
                        // corner's unknown.
                        double share = nodalShares[3 * i + k + 1];
                        plateCaseLoads[load.Case][load.Element][Dof * i + k] += share;
                        caseLoads[load.Case][DofIndex(plates[load.Element].Nodes[i + 1], k)] += share;
                    }
                }
            }
            foreach (LineLoad load in lineLoads)
            {
                double dx = nodes[load.Node2].X - nodes[load.Node1].X;
                double dy = nodes[load.Node2].Y - nodes[load.Node1].Y;
                // Lumping uses half the segment length: 4 m under Py = -10 per unit length puts
                // -20 on each end. Line loads never enter element loads, so section cuts keep them
                // as nodal forces.
                double half = 0.5 * Math.Sqrt(dx * dx + dy * dy);
                double[] values = { load.Px, load.Py, load.Pz, -load.Eccentricity * load.Py, load.Eccentricity * load.Px, 0.0 };
                for (int k = 0; k < Dof; k++)
                {
                    caseLoads[load.Case][DofIndex(load.Node1, k)] += half * values[k];
                    caseLoads[load.Case][DofIndex(load.Node2, k)] += half * values[k];
                }
            }
            foreach (PointLoad load in pointLoads)
            {
                for (int k = 0; k < Dof; k++)
                {
                    // Point loads add directly to the case vector and, like line loads, stay out
                    // of every element's own loads.
                    caseLoads[load.Case][DofIndex(load.Node, k)] += load.Values[k];
                }
            }
        }

        /// <summary>
        /// Assembles and factors the stiffness of one load level and fills the displacements of
        /// its combinations.
        /// </summary>
        private bool SolveLevel(byte level, int dofCount, bool[] restrained, double[][] caseLoads, double[][] combinationDisplacements)
        {
            // A level with no combination is skipped, so a model with only service combinations
            // never factors the ultimate stiffness.
            bool used = false;
            for (short c = 1; c <= combinationCount; c++)
            {
                if (combinationLevel[c] == level) used = true;
            }
            if (!used) return true;

            int halfBand = HalfBandwidth();
            bool[] held = new bool[dofCount];
            // state is null here, so the stiffness has no geometric terms; held comes back marking
            // the restrained unknowns and those with no stiffness.
            double[,] matrix = AssembleStiffness(level, restrained, null, held);
            // One factor serves all six cases; if factoring fails, the whole analysis ends.
            if (!FactorBand(matrix, halfBand))
            {
                Message("Error: the structure is unstable; check its supports and springs.");
                AnalysisState.StatusFlags = 5;
                return false;
            }
            var caseDisplacements = new double[CaseCount + 1][];
            for (int lc = 1; lc <= CaseCount; lc++)
            {
                // Each case is solved on a copy; held rows of the matrix are identity, so zeroing
                // their loads gives zero displacement there. A load on a held but unrestrained
                // unknown is lost, hence the warning; unknown 13, for example, names node 3.
                double[] rhs = (double[])caseLoads[lc].Clone();
                for (int i = 0; i < dofCount; i++)
                {
                    if (!held[i]) continue;
                    if (!restrained[i] && rhs[i] != 0.0)
                    {
                        Message("Warning: a load on node " + (i / Dof + 1) + " acts on a direction with no stiffness and is ignored.");
                    }
                    rhs[i] = 0.0;
                }
                SolveBand(matrix, halfBand, rhs);
                caseDisplacements[lc] = rhs;
            }
            for (short c = 1; c <= combinationCount; c++)
            {
                // Each combination's displacements are the case displacements summed with its
                // factors.
                if (combinationLevel[c] == level) combinationDisplacements[c] = Combine(caseDisplacements, c, dofCount);
            }
            return true;
        }

        /// <summary>
        /// Second order: solves one combination again with the geometric stiffness of the axial
        /// and membrane forces of its previous solution, until the displacements settle or
        /// SecondOrderPasses passes are done. A stiffness that is no longer positive means the
        /// combination buckles.
        /// </summary>
        private bool SolveSecondOrder(short combination, int dofCount, bool[] restrained, double[][] caseLoads, double[][] combinationDisplacements)
        {
            // The combined load is built once; each pass rebuilds the stiffness from the previous
            // pass's displacements, starting from the first-order ones.
            int halfBand = HalfBandwidth();
            double[] load = Combine(caseLoads, combination, dofCount);
            for (int pass = 1; pass <= SecondOrderPasses; pass++)
            {
                double[] previous = combinationDisplacements[combination];
                bool[] held = new bool[dofCount];
                double[,] matrix = AssembleStiffness(combinationLevel[combination], restrained, previous, held);
                if (!FactorBand(matrix, halfBand))
                {
                    Message("Error: the structure buckles under combination " + combination + " with second-order effects.");
                    AnalysisState.StatusFlags = 5;
                    return false;
                }
                // held is recomputed each pass; held loads are zeroed as in SolveLevel, but
                // without a warning.
                double[] u = (double[])load.Clone();
                for (int i = 0; i < dofCount; i++)
                {
                    if (held[i]) u[i] = 0.0;
                }
                SolveBand(matrix, halfBand, u);
                combinationDisplacements[combination] = u;
                double change = 0.0, size = 0.0;
                for (int i = 0; i < dofCount; i++)
                {
                    // The largest change is compared with the largest displacement, both taken
                    // over all unknowns, translations and rotations together.
                    change = Math.Max(change, Math.Abs(u[i] - previous[i]));
                    size = Math.Max(size, Math.Abs(u[i]));
                }
                if (change <= SecondOrderTolerance * size) return true;
            }
            Message("Warning: the second-order displacements of combination " + combination + " did not settle in " + SecondOrderPasses + " passes.");
            return true;
        }

        /// <summary>
        /// The banded stiffness of one load level, with the geometric stiffness of the forces of
        /// state under second order (state null: none). Unknowns with no stiffness at all (the
        /// in-plane rotation of a node that no stiffener reaches) are marked in held and held at
        /// zero, as are the restrained ones.
        /// </summary>
        private double[,] AssembleStiffness(byte level, bool[] restrained, double[] state, bool[] held)
        {
            // The band has one row per unknown and halfBand + 1 columns, with column 0 the
            // diagonal; plates, then stiffeners (with geometric terms when state is given), then
            // springs on the diagonal are added.
            int halfBand = HalfBandwidth();
            var matrix = new double[held.Length, halfBand + 1];
            for (int e = 1; e < plates.Length; e++)
            {
                AddToBand(matrix, PlateStiffness(e, level, state), PlateDofs(e));
            }
            for (int s = 1; s < stiffeners.Length; s++)
            {
                AddToBand(matrix, StiffenerStiffness(s, state), StiffenerDofs(s));
            }
            for (int s = 1; s < springNodes.Length; s++)
            {
                if (springNodes[s] < 1) continue;
                for (int k = 0; k < Dof; k++) matrix[DofIndex(springNodes[s], k), 0] += springStiffness[s, k];
            }
            for (int i = 0; i < held.Length; i++)
            {
                // A held unknown gets its row and column cleared and a unit diagonal, which
                // decouples it. Plates fill only ux to ry, so a node without a stiffener or rz
                // spring has an exactly zero rz diagonal and is held.
                held[i] = restrained[i] || matrix[i, 0] == 0.0;
                if (!held[i]) continue;
                for (int j = 0; j <= halfBand; j++)
                {
                    matrix[i, j] = 0.0;
                    // matrix[i - j, j] is K[i - j, i], the entry of column i above the diagonal in
                    // upper band storage.
                    if (i - j >= 0) matrix[i - j, j] = 0.0;
                }
                matrix[i, 0] = 1.0;
            }
            return matrix;
        }

        /// <summary>
        /// Recovers each plate's centre forces with the combination's cracking factors: moments
        /// from the recovery rows acting on uz, rx, ry, scaled by -D, and membrane forces from the
        /// centre matrix acting on ux, uy.
        /// </summary>
        private void ComputePlateForces(short combination, double[] u)
        {
            for (int e = 1; e < plates.Length; e++)
            {
                AnalysisState.ElementRecord plate = plates[e];
                bool ultimate = combinationLevel[combination] == UltimateLevel;
                double inPlane = ultimate ? plate.CrackInPlaneUltimate : plate.CrackInPlaneService;
                double outOfPlane = ultimate ? plate.CrackOutOfPlaneUltimate : plate.CrackOutOfPlaneService;
                double nu = plate.PoissonRatio;
                // D = f E t³ / (12 (1 - nu²)) with the out-of-plane factor f: E 3e7 kPa, t 0.2 m,
                // nu 0.2 and f 0.5 give 120000 / 11.52 ≈ 10417 kN.m.
                double rigidity = outOfPlane * plate.ElasticModulus * Math.Pow(plate.Thickness, 3.0) / (12.0 * (1.0 - nu * nu));
                var stiffness = new ElementVector { Values = new double[79] };
                var recovery = new ElementMatrix { Values = new double[4, 13] };
                QuadElementMath.AssembleStiffnessMatrix(ref plates[e], ref stiffness, ref recovery);
                for (int r = 1; r <= 3; r++)
                {
                    double sum = 0.0;
                    for (int i = 0; i < 4; i++)
                    {
                        // Recovery row r, column 3i + k + 1 pairs with corner i's unknown k + 2,
                        // that is uz, rx or ry.
                        for (int k = 0; k < 3; k++) sum += recovery.Values[r, 3 * i + k + 1] * u[DofIndex(plate.Nodes[i + 1], k + 2)];
                    }
                    plateForces[combination, e, r - 1] = -rigidity * sum;
                }
                double[,] centre;
                MembraneStiffness(e, inPlane, out centre);
                for (int r = 0; r < 3; r++)
                {
                    double sum = 0.0;
                    for (int i = 0; i < 4; i++)
                    {
                        // Centre column 2i + k pairs with corner i's ux or uy.
                        for (int k = 0; k < 2; k++) sum += centre[r, 2 * i + k] * u[DofIndex(plate.Nodes[i + 1], k)];
                    }
                    plateForces[combination, e, 3 + r] = sum;
                }
            }
        }

        /// <summary>
        /// Internal nodal forces of all elements minus the applied loads at restrained
        /// directions, plus the spring forces, summed per supported node; then the sums of loads
        /// and of reactions about the gravity centre.
        /// </summary>
        private void ComputeReactions(short combination, double[] u, double[] load, bool[] restrained)
        {
            // Internal forces come from the same level stiffness, with geometric terms taken from
            // u itself under second order.
            byte level = combinationLevel[combination];
            double[] internalForces = new double[u.Length];
            for (int e = 1; e < plates.Length; e++)
            {
                AddProduct(internalForces, PlateStiffness(e, level, u), PlateDofs(e), u);
            }
            for (int s = 1; s < stiffeners.Length; s++)
            {
                AddProduct(internalForces, StiffenerStiffness(s, u), StiffenerDofs(s), u);
            }
            double[] nodeReaction = new double[u.Length];
            for (int i = 0; i < u.Length; i++)
            {
                // At a restrained unknown the support supplies what the elements need beyond the
                // applied load; at other unknowns the reaction starts at zero.
                if (restrained[i]) nodeReaction[i] = internalForces[i] - load[i];
            }
            for (int s = 1; s < springNodes.Length; s++)
            {
                if (springNodes[s] < 1) continue;
                for (int k = 0; k < Dof; k++)
                {
                    int i = DofIndex(springNodes[s], k);
                    // A spring pushes against its displacement, adding -k u even at unknowns that
                    // are not restrained.
                    nodeReaction[i] -= springStiffness[s, k] * u[i];
                }
            }
            for (int j = 1; j < reactionNodes.Length; j++)
            {
                // Unknowns of a reaction node that are neither restrained nor sprung read 0.
                for (int k = 0; k < Dof; k++) reactions[combination, j, k] = nodeReaction[DofIndex(reactionNodes[j], k)];
            }
            SumAtGravityCenter(load, combination, loadSums);
            SumAtGravityCenter(nodeReaction, combination, reactionSums);
        }

        /// <summary>
        /// Adds every node's forces and moments, moving each force to the gravity centre by r × F
        /// with r = (dx, dy, 0): a force of 10 along Z at dx = 2, dy = 0 adds -20 to My.
        /// </summary>
        private void SumAtGravityCenter(double[] vector, short combination, double[,] sums)
        {
            for (int n = 1; n < nodes.Length; n++)
            {
                double dx = nodes[n].X - gravityX;
                double dy = nodes[n].Y - gravityY;
                int b = DofIndex(n, 0);
                double fx = vector[b], fy = vector[b + 1], fz = vector[b + 2];
                sums[combination, 0] += fx;
                sums[combination, 1] += fy;
                sums[combination, 2] += fz;
                sums[combination, 3] += vector[b + 3] + dy * fz;
                sums[combination, 4] += vector[b + 4] - dx * fz;
                sums[combination, 5] += vector[b + 5] + dx * fy - dy * fx;
            }
        }

        /// <summary>
        /// Recovers each stiffener's end forces for all combinations: the in-plane unknowns ux, uy,
        /// rz feed the frame recovery and the out-of-plane unknowns uz, rx, ry feed the grid
        /// recovery.
        /// </summary>
        private void ComputeBeamForces(double[][] combinationDisplacements)
        {
            if (stiffeners.Length < 2 || combinationCount < 1) return;
            int[] inPlane = { 0, 1, 5 };
            int[] outOfPlane = { 2, 3, 4 };
            var frameForces = new double[3, 4, combinationCount + 1];
            var gridForces = new double[3, 4, combinationCount + 1];
            var frameDisplacements = new double[7, combinationCount + 1];
            var gridDisplacements = new double[7, combinationCount + 1];
            for (int s = 1; s < stiffeners.Length; s++)
            {
                for (short c = 1; c <= combinationCount; c++)
                {
                    for (int end = 0; end < 2; end++)
                    {
                        for (int k = 0; k < 3; k++)
                        {
                            // Rows 1..3 hold the start's three unknowns of each set and rows 4..6
                            // the end's, with one column per combination.
                            frameDisplacements[3 * end + k + 1, c] = combinationDisplacements[c][DofIndex(stiffeners[s].Nodes[end + 1], inPlane[k])];
                            gridDisplacements[3 * end + k + 1, c] = combinationDisplacements[c][DofIndex(stiffeners[s].Nodes[end + 1], outOfPlane[k])];
                        }
                    }
                }
                FrameElementMatrices.AccumulateElementForces(ref stiffeners[s], ref frameForces, ref frameDisplacements);
                for (short c = 1; c <= combinationCount; c++)
                {
                    // A call recovers combinations 1 to c with one axial force and only c is kept,
                    // so each combination is recovered with its own axial force.
                    double axial = SecondOrderAxialForce(s, combinationDisplacements[c]);
                    FrameElementMatrices.AccumulateLoadCases(ref axial, ref stiffeners[s], ref gridForces, ref gridDisplacements, c);
                    for (int end = 0; end < 2; end++)
                    {
                        int b = 6 * end;
                        // The frame gives Nx, Vy and Mz (components 1, 2, 3) and the grid gives
                        // Vz, Tx and My; each end fills six slots starting at 6 × end.
                        beamForces[c, s, b] = frameForces[end + 1, 1, c];
                        beamForces[c, s, b + 1] = frameForces[end + 1, 2, c];
                        beamForces[c, s, b + 2] = gridForces[end + 1, 1, c];
                        beamForces[c, s, b + 3] = gridForces[end + 1, 2, c];
                        beamForces[c, s, b + 4] = gridForces[end + 1, 3, c];
                        beamForces[c, s, b + 5] = frameForces[end + 1, 3, c];
                    }
                }
            }
        }

        /// <summary>
        /// For each row and cut, gathers the forces that elements on one side carry at nodes on the
        /// row, nets out their own loads, and moves the sum to the section centroid.
        /// </summary>
        private void ComputeSectionForces(short combination, double[] u, double[][][] plateCaseLoads, double[][][] stiffenerCaseLoads)
        {
            byte level = combinationLevel[combination];
            // The on-row tolerance grows with the model: an extent of 12 gives 1.2e-5, while a
            // model within 1 of the origin keeps 1e-6.
            double tolerance = 1e-6 * Math.Max(1.0, ModelExtent());
            for (int row = 1; row < rowY.Length; row++)
            {
                for (int cut = 1; cut <= 2; cut++)
                {
                    // Cut 2 keeps the row nodes with the part below and takes the elements above;
                    // cut 1 keeps them with the part above and takes the elements below, negated.
                    double side = cut == 2 ? 1.0 : -1.0;
                    var nodeForces = new Dictionary<int, double[]>();
                    double length = 0.0, weightedX = 0.0, weight = 0.0;
                    for (int e = 1; e < plates.Length; e++)
                    {
                        int[] corners = plates[e].Nodes;
                        double centreY = 0.0;
                        for (int i = 1; i <= 4; i++) centreY += 0.25 * nodes[corners[i]].Y;
                        // A plate counts only when its centre lies strictly on the cut's side and
                        // at least one of its corners is on the row.
                        if (side * (centreY - rowY[row]) <= 0.0) continue;
                        bool touches = false;
                        for (int i = 1; i <= 4; i++)
                        {
                            int next = corners[i % 4 + 1];
                            if (OnRow(corners[i], row, tolerance)) touches = true;
                            // An edge with both ends on the row adds its length to the section,
                            // plus its thickness-weighted length and that weight times its
                            // midpoint x.
                            if (OnRow(corners[i], row, tolerance) && OnRow(next, row, tolerance))
                            {
                                double edge = Math.Abs(nodes[next].X - nodes[corners[i]].X);
                                length += edge;
                                weight += edge * plates[e].Thickness;
                                weightedX += edge * plates[e].Thickness * 0.5 * (nodes[next].X + nodes[corners[i]].X);
                            }
                        }
                        if (!touches) continue;
                        // ElementForces gives K u less the element's own factored loads; only
                        // corners on the row pass on their six forces, signed by side.
                        double[] forces = ElementForces(PlateStiffness(e, level, u), PlateDofs(e), u, plateCaseLoads, e, combination);
                        for (int i = 0; i < 4; i++)
                        {
                            if (OnRow(corners[i + 1], row, tolerance)) AddNodeForces(nodeForces, corners[i + 1], forces, Dof * i, side);
                        }
                    }
                    for (int s = 1; s < stiffeners.Length; s++)
                    {
                        int[] ends = stiffeners[s].Nodes;
                        for (int end = 1; end <= 2; end++)
                        {
                            int other = ends[3 - end];
                            // A stiffener counts at an end on the row only when its other end lies
                            // beyond the tolerance on the cut's side, so a stiffener lying along
                            // the row is never taken.
                            if (!OnRow(ends[end], row, tolerance) || side * (nodes[other].Y - rowY[row]) <= tolerance) continue;
                            double[] forces = ElementForces(StiffenerStiffness(s, u), StiffenerDofs(s), u, stiffenerCaseLoads, s, combination);
                            AddNodeForces(nodeForces, ends[end], forces, Dof * (end - 1), side);
                        }
                    }
                    // No element met the row on this side, so the slots stay zero and valid reads
                    // 0.
                    if (nodeForces.Count == 0) continue;
                    double xc;
                    if (weight > 0.0)
                    {
                        // Edges of 1 m at t 0.2 with midpoints 0.5 and 1.5, and one at t 0.3 with
                        // midpoint 2.5, give 1.15 / 0.7 ≈ 1.64. Without plate edges, as with
                        // stiffeners only, the plain mean x of the cut nodes is used.
                        xc = weightedX / weight;
                    }
                    else
                    {
                        xc = 0.0;
                        foreach (int n in nodeForces.Keys) xc += nodes[n].X / nodeForces.Count;
                    }
                    var result = new double[8];
                    result[0] = 1.0;
                    result[1] = xc;
                    foreach (KeyValuePair<int, double[]> pair in nodeForces)
                    {
                        double dx = nodes[pair.Key].X - xc;
                        double[] f = pair.Value;
                        result[2] += f[0];
                        result[3] += f[1];
                        result[4] += f[2];
                        result[5] += f[3];
                        // Every cut node lies on the row, so only the x offset moves moments: My
                        // loses dx Fz and Mz gains dx Fy.
                        result[6] += f[4] - dx * f[2];
                        result[7] += f[5] + dx * f[1];
                    }
                    for (int k = 0; k < 8; k++) sectionForces[combination, row, cut, k] = result[k];
                    sectionLengths[row, cut] = length;
                    sectionThickness[row, cut] = length > 0.0 ? weight / length : 0.0;
                    // Length, mean thickness, strength and depth are rewritten for each
                    // combination with the same values, since they depend only on geometry.
                    sectionStrength[row, cut] = SideConcreteStrength(row, cut, tolerance, out sectionDepth[row, cut]);
                }
            }
        }

        /// <summary>
        /// The mean concrete strength of the plates meeting a row on one side, and their mean
        /// effective depth: thickness less the smaller cover, or 0.8 of it without a usable cover.
        /// </summary>
        private double SideConcreteStrength(int row, int cut, double tolerance, out double depth)
        {
            double side = cut == 2 ? 1.0 : -1.0;
            double strength = 0.0, depthSum = 0.0;
            int count = 0;
            for (int e = 1; e < plates.Length; e++)
            {
                int[] corners = plates[e].Nodes;
                double centreY = 0.0;
                bool touches = false;
                for (int i = 1; i <= 4; i++)
                {
                    centreY += 0.25 * nodes[corners[i]].Y;
                    if (OnRow(corners[i], row, tolerance)) touches = true;
                }
                // Unlike ComputeSectionForces, this also counts a plate that touches the row at a
                // single corner.
                if (!touches || side * (centreY - rowY[row]) <= 0.0) continue;
                double t = plates[e].Thickness;
                double cover = Math.Min(plates[e].Cover1, plates[e].Cover2);
                strength += plates[e].ConcreteStrength;
                // t 0.25 with covers 0.04 and 0.05 gives d = 0.21; a cover of zero, or one not
                // below t, falls back to 0.8 t, which is 0.2 here.
                depthSum += cover > 0.0 && cover < t ? t - cover : 0.8 * t;
                count++;
            }
            depth = count > 0 ? depthSum / count : 0.0;
            return count > 0 ? strength / count : 0.0;
        }

        private void ComputePierChecks()
        {
            for (int row = 1; row < rowY.Length; row++)
            {
                for (int cut = 1; cut <= 2; cut++)
                {
                    double length = sectionLengths[row, cut];
                    double strength = sectionStrength[row, cut];
                    // A side without plate edges or concrete strength is skipped, leaving its
                    // flags at 0.
                    if (length <= 0.0 || strength <= 0.0) continue;
                    // root is sqrt(f'c) taken in MPa or psi and scaled back so that, times an area
                    // in m2 or ft2, it gives kN or kip. 30000 kPa gives sqrt(30) × 1000 ≈ 5477;
                    // 576 ksf is 4000 psi, giving 63.25 × 0.144 ≈ 9.11.
                    double root = metricUnits != 0
                        ? Math.Sqrt(strength / 1000.0) * 1000.0
                        : Math.Sqrt(strength * 1000.0 / 144.0) * 144.0 / 1000.0;
                    double rootStrength = (metricUnits != 0 ? 0.17 : 2.0) * root;
                    for (int check = 1; check <= 2; check++)
                    {
                        // Check 1 uses t × 0.8 L as the area, and check 2 uses L × d.
                        double area = check == 1 ? sectionThickness[row, cut] * 0.8 * length : length * sectionDepth[row, cut];
                        double simplified = ShearStrengthFactor * rootStrength * area;
                        double worst = -1.0;
                        for (short c = 1; c <= combinationCount; c++)
                        {
                            // Only ultimate combinations with a valid cut on this side compete.
                            if (combinationLevel[c] != UltimateLevel || sectionForces[c, row, cut, 0] == 0.0) continue;
                            double vu = Math.Abs(sectionForces[c, row, cut, check == 1 ? 2 : 4]);
                            double phiVc = check == 1 && shearDesign == DetailedEquation
                                ? ShearStrengthFactor * DetailedShearStrength(root, sectionThickness[row, cut], length, c, row, cut)
                                : simplified;
                            // A phiVc of zero or less gives the largest ratio, so that combination
                            // governs.
                            double ratio = phiVc > 0.0 ? vu / phiVc : double.MaxValue;
                            // Ties keep the earlier combination; worst starts at -1, so the first
                            // valid combination is always recorded, even one with no shear.
                            if (ratio <= worst) continue;
                            worst = ratio;
                            pierChecks[row, cut, check, 0] = vu <= phiVc ? 1.0 : 2.0;
                            pierChecks[row, cut, check, 1] = c;
                            pierChecks[row, cut, check, 2] = sectionForces[c, row, cut, 3];
                            // Mu is Muz for the in-plane check and Mux for the out-of-plane one;
                            // Nu is always Nuy.
                            pierChecks[row, cut, check, 3] = sectionForces[c, row, cut, check == 1 ? 7 : 5];
                            pierChecks[row, cut, check, 4] = vu;
                            pierChecks[row, cut, check, 5] = phiVc;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ACI 318's detailed in-plane shear strength of a wall section, lambda 1, d = 0.8 lw: the
        /// lesser of 0.27 sqrt(f'c) h d + Nu d / (4 lw) and [0.05 sqrt(f'c) + lw (0.1 sqrt(f'c) +
        /// 0.2 Nu / (lw h)) / (Mu/Vu - lw/2)] h d, the second only where Mu/Vu - lw/2 > 0 (MPa;
        /// 3.3, 0.6 and 1.25 in psi), with the combination's Nu (positive in compression), Muz and
        /// Vux at the row cut. root is sqrt(f'c) in MPa or psi, given in the stress unit of E.
        /// </summary>
        private double DetailedShearStrength(double root, double thickness, double length, short combination, int row, int cut)
        {
            bool metric = metricUnits != 0;
            double axial = sectionForces[combination, row, cut, 3];
            double shear = Math.Abs(sectionForces[combination, row, cut, 2]);
            double moment = Math.Abs(sectionForces[combination, row, cut, 7]);
            // Vux or Muz below 1e-9 of the section's forces is round-off of the sums and counts as
            // none: no moment makes Mu/Vu - lw/2 negative, no shear makes Mu/Vu infinite.
            double noise = 1e-9 * (Math.Abs(axial) + shear + Math.Abs(sectionForces[combination, row, cut, 4])
                + (Math.Abs(sectionForces[combination, row, cut, 5]) + Math.Abs(sectionForces[combination, row, cut, 6]) + moment) / length);
            double depth = 0.8 * length;
            double strength = (metric ? 0.27 : 3.3) * root * thickness * depth + axial * depth / (4.0 * length);
            // With no moment the arm is -1, so only the first expression counts. Worked example
            // with root 5477, t 0.2, L 4 and Nu 500: the first expression is 946.4 + 100 = 1046.4.
            // With Mu 800 and Vu 100 the arm is 8 - 2 = 6, and (273.9 + 4 × (547.7 + 125) / 6) ×
            // 0.64 ≈ 462.3 governs.
            double arm = moment <= noise * length ? -1.0 : shear <= noise ? double.PositiveInfinity : moment / shear - length / 2.0;
            if (arm <= 0.0) return strength;
            return Math.Min(strength, ((metric ? 0.05 : 0.6) * root + length * ((metric ? 0.1 : 1.25) * root + 0.2 * axial / (length * thickness)) / arm) * thickness * depth);
        }

        /// <summary>
        /// Multiplies the element stiffness by its unknowns and subtracts its factored element
        /// loads, giving the forces its nodes apply to it beyond the load it carries itself.
        /// </summary>
        private double[] ElementForces(double[,] stiffness, int[] dofs, double[] u, double[][][] caseLoads, int element, short combination)
        {
            var forces = new double[dofs.Length];
            for (int i = 0; i < dofs.Length; i++)
            {
                for (int j = 0; j < dofs.Length; j++) forces[i] += stiffness[i, j] * u[dofs[j]];
                for (int lc = 1; lc <= CaseCount; lc++) forces[i] -= combinationFactor[combination, lc] * caseLoads[lc][element][i];
            }
            return forces;
        }

        /// <summary>
        /// Keeps one six-term sum per node, created on first use, so the forces of several elements
        /// meeting at a node add up.
        /// </summary>
        private static void AddNodeForces(Dictionary<int, double[]> nodeForces, int node, double[] forces, int offset, double side)
        {
            double[] sum;
            if (!nodeForces.TryGetValue(node, out sum))
            {
                sum = new double[Dof];
                nodeForces[node] = sum;
            }
            for (int k = 0; k < Dof; k++) sum[k] += side * forces[offset + k];
        }

        private bool OnRow(int node, int row, double tolerance)
        {
            return Math.Abs(nodes[node].Y - rowY[row]) <= tolerance;
        }

        /// <summary>
        /// The largest |x| or |y| of any node, measured from the origin: a node at (10, -3) gives
        /// 10.
        /// </summary>
        private double ModelExtent()
        {
            double extent = 0.0;
            for (int n = 1; n < nodes.Length; n++)
            {
                extent = Math.Max(extent, Math.Max(Math.Abs(nodes[n].X), Math.Abs(nodes[n].Y)));
            }
            return extent;
        }

        /// <summary>
        /// The weight centre of plates and stiffeners; the area centre when nothing has weight.
        /// </summary>
        private void ComputeGravityCenter()
        {
            // Shoelace sums per plate: the area is signed by corner order, and cx / area stays the
            // true centroid because both flip sign together. A 2 by 2 square from the origin gives
            // area 4 and centroid (1, 1).
            double w = 0.0, wx = 0.0, wy = 0.0, a = 0.0, ax = 0.0, ay = 0.0;
            for (int e = 1; e < plates.Length; e++)
            {
                int[] c = plates[e].Nodes;
                double area = 0.0, cx = 0.0, cy = 0.0;
                for (int i = 1; i <= 4; i++)
                {
                    int j = c[i % 4 + 1];
                    double cross = nodes[c[i]].X * nodes[j].Y - nodes[j].X * nodes[c[i]].Y;
                    area += 0.5 * cross;
                    cx += (nodes[c[i]].X + nodes[j].X) * cross / 6.0;
                    cy += (nodes[c[i]].Y + nodes[j].Y) * cross / 6.0;
                }
                // Plates with zero area are left out of both centres.
                if (area == 0.0) continue;
                double weight = Math.Abs(area) * plates[e].Thickness * plates[e].UnitWeight;
                a += Math.Abs(area);
                ax += Math.Abs(area) * cx / area;
                ay += Math.Abs(area) * cy / area;
                w += weight;
                wx += weight * cx / area;
                wy += weight * cy / area;
            }
            for (int s = 1; s < stiffeners.Length; s++)
            {
                int[] n = stiffeners[s].Nodes;
                double mx = 0.5 * (nodes[n[1]].X + nodes[n[2]].X);
                double my = 0.5 * (nodes[n[1]].Y + nodes[n[2]].Y);
                double weight = stiffeners[s].UnitWeight * stiffeners[s].Area * StiffenerLength(s);
                w += weight;
                wx += weight * mx;
                wy += weight * my;
            }
            // With no weight and no area, the centre stays at 0, 0 from ClearResults.
            if (w > 0.0)
            {
                gravityX = wx / w;
                gravityY = wy / w;
            }
            else if (a > 0.0)
            {
                gravityX = ax / a;
                gravityY = ay / a;
            }
        }

        /// <summary>
        /// The 24x24 plate stiffness in node order BL, BR, TR, TL, six unknowns each: the
        /// membrane on ux, uy and the DKQ bending element on uz, rx, ry, each with the cracking
        /// factor of the level. Under second order the membrane forces Nx, Ny, Nxy of state (at
        /// the plate centre) add their geometric stiffness on uz, rx, ry; tension stiffens.
        /// </summary>
        private double[,] PlateStiffness(int element, byte level, double[] state)
        {
            AnalysisState.ElementRecord plate = plates[element];
            bool ultimate = level == UltimateLevel;
            double inPlane = ultimate ? plate.CrackInPlaneUltimate : plate.CrackInPlaneService;
            double outOfPlane = ultimate ? plate.CrackOutOfPlaneUltimate : plate.CrackOutOfPlaneService;
            var result = new double[4 * Dof, 4 * Dof];
            double[,] centre;
            double[,] membrane = MembraneStiffness(element, inPlane, out centre);
            // Membrane index i goes to corner i / 2, unknown i % 2, so i = 5 lands on corner 2's
            // uy, row 7.
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++) result[Dof * (i / 2) + i % 2, Dof * (j / 2) + j % 2] = membrane[i, j];
            }
            var packed = new ElementVector { Values = new double[79] };
            var recovery = new ElementMatrix { Values = new double[4, 13] };
            QuadElementMath.AssembleStiffnessMatrix(ref plates[element], ref packed, ref recovery);
            double nu = plate.PoissonRatio;
            double rigidity = outOfPlane * plate.ElasticModulus * Math.Pow(plate.Thickness, 3.0) / (12.0 * (1.0 - nu * nu));
            var membraneForces = new double[3];
            var slopesX = new ElementVector { Values = new double[79] };
            var slopesY = new ElementVector { Values = new double[79] };
            var slopesMixed = new ElementVector { Values = new double[79] };
            // The membrane forces come from the state's ux, uy through the centre matrix, which
            // already carries the in-plane cracking factor.
            if (secondOrder != 0 && state != null)
            {
                QuadElementMath.AssembleMassTerms(ref plates[element], ref slopesX, ref slopesY, ref slopesMixed);
                for (int r = 0; r < 3; r++)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        for (int k = 0; k < 2; k++) membraneForces[r] += centre[r, 2 * i + k] * state[DofIndex(plate.Nodes[i + 1], k)];
                    }
                }
            }
            int index = 0;
            // packed is read row by row as the upper triangle of a 12 x 12 matrix, 78 terms from
            // index 1. Bending index i goes to corner (i - 1) / 3, unknown (i - 1) % 3 + 2, so i =
            // 4 is corner 2's uz, row 8. The rz rows stay zero.
            for (int i = 1; i <= 12; i++)
            {
                for (int j = i; j <= 12; j++)
                {
                    index++;
                    int p = Dof * ((i - 1) / 3) + (i - 1) % 3 + 2;
                    int q = Dof * ((j - 1) / 3) + (j - 1) % 3 + 2;
                    result[p, q] = rigidity * packed.Values[index] + membraneForces[0] * slopesX.Values[index]
                        + membraneForces[1] * slopesY.Values[index] + membraneForces[2] * slopesMixed.Values[index];
                    result[q, p] = result[p, q];
                }
            }
            return result;
        }

        /// <summary>
        /// Bilinear plane-stress quadrilateral, 2x2 Gauss points, unknowns ux, uy per node.
        /// centre is the force matrix at the element centre: (Nx, Ny, Nxy) = centre u.
        /// </summary>
        private double[,] MembraneStiffness(int element, double factor, out double[,] centre)
        {
            AnalysisState.ElementRecord plate = plates[element];
            double nu = plate.PoissonRatio;
            // scale = f E t / (1 - nu²): f 0.7, E 3e7, t 0.2 and nu 0.2 give 4.375e6. The 2 x 2
            // Gauss weights are 1, so each point adds B'DB times the Jacobian determinant.
            double scale = factor * plate.ElasticModulus * plate.Thickness / (1.0 - nu * nu);
            double[,] d = { { scale, scale * nu, 0.0 }, { scale * nu, scale, 0.0 }, { 0.0, 0.0, scale * (1.0 - nu) / 2.0 } };
            var k = new double[8, 8];
            double g = 1.0 / Math.Sqrt(3.0);
            for (int gi = 0; gi < 2; gi++)
            {
                for (int gj = 0; gj < 2; gj++)
                {
                    double det;
                    double[,] b = MembraneStrain(plate, gi == 0 ? -g : g, gj == 0 ? -g : g, out det);
                    for (int i = 0; i < 8; i++)
                    {
                        for (int j = 0; j < 8; j++)
                        {
                            double sum = 0.0;
                            for (int p = 0; p < 3; p++)
                            {
                                for (int q = 0; q < 3; q++) sum += b[p, i] * d[p, q] * b[q, j];
                            }
                            k[i, j] += sum * det;
                        }
                    }
                }
            }
            double centreDet;
            // The centre matrix is D B at xi = eta = 0, giving Nx, Ny, Nxy per unit length.
            double[,] bc = MembraneStrain(plate, 0.0, 0.0, out centreDet);
            centre = new double[3, 8];
            for (int p = 0; p < 3; p++)
            {
                for (int j = 0; j < 8; j++)
                {
                    for (int q = 0; q < 3; q++) centre[p, j] += d[p, q] * bc[q, j];
                }
            }
            return k;
        }

        private double[,] MembraneStrain(AnalysisState.ElementRecord plate, double xi, double eta, out double det)
        {
            // Corner natural coordinates in the BL, BR, TR, TL order of Nodes.
            double[] xiNode = { -1.0, 1.0, 1.0, -1.0 };
            double[] etaNode = { -1.0, -1.0, 1.0, 1.0 };
            var dXi = new double[4];
            var dEta = new double[4];
            double j11 = 0.0, j12 = 0.0, j21 = 0.0, j22 = 0.0;
            for (int i = 0; i < 4; i++)
            {
                dXi[i] = 0.25 * xiNode[i] * (1.0 + eta * etaNode[i]);
                dEta[i] = 0.25 * etaNode[i] * (1.0 + xi * xiNode[i]);
                double x = nodes[plate.Nodes[i + 1]].X;
                double y = nodes[plate.Nodes[i + 1]].Y;
                j11 += dXi[i] * x;
                j12 += dXi[i] * y;
                j21 += dEta[i] * x;
                j22 += dEta[i] * y;
            }
            // A zero det, from a collapsed quadrilateral, gives infinite or NaN terms rather than
            // an exception, since double division does not throw.
            det = j11 * j22 - j12 * j21;
            var b = new double[3, 8];
            for (int i = 0; i < 4; i++)
            {
                // The x and y derivatives come from applying the inverse Jacobian to the xi and
                // eta derivatives.
                double dx = (j22 * dXi[i] - j12 * dEta[i]) / det;
                double dy = (-j21 * dXi[i] + j11 * dEta[i]) / det;
                b[0, 2 * i] = dx;
                b[1, 2 * i + 1] = dy;
                b[2, 2 * i] = dy;
                b[2, 2 * i + 1] = dx;
            }
            return b;
        }

        /// <summary>
        /// The 12x12 stiffener stiffness, six unknowns per end: the plane frame on ux, uy, rz and
        /// the grid member on uz, rx, ry, which under second order takes the geometric stiffness
        /// of the axial force of state.
        /// </summary>
        private double[,] StiffenerStiffness(int element, double[] state)
        {
            // Both 7 x 7 matrices are 1-based: start unknowns 1..3, end unknowns 4..6.
            var frame = new double[7, 7];
            var grid = new double[7, 7];
            double axial = SecondOrderAxialForce(element, state);
            FrameElementMatrices.TransformToGlobal(ref stiffeners[element], ref frame);
            FrameElementMatrices.AddGlobalStiffness(ref axial, ref stiffeners[element], ref grid);
            int[] inPlane = { 0, 1, 5 };
            int[] outOfPlane = { 2, 3, 4 };
            var result = new double[2 * Dof, 2 * Dof];
            for (int i = 0; i < 6; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    // Index i goes to end i / 3 and to the component at i % 3 of inPlane or
                    // outOfPlane, so i = 5 is the end's rz, row 11; frame and grid terms never
                    // couple.
                    result[Dof * (i / 3) + inPlane[i % 3], Dof * (j / 3) + inPlane[j % 3]] = frame[i + 1, j + 1];
                    result[Dof * (i / 3) + outOfPlane[i % 3], Dof * (j / 3) + outOfPlane[j % 3]] = grid[i + 1, j + 1];
                }
            }
            return result;
        }

        /// <summary>
        /// The axial force of a stiffener (tension positive) from the in-plane displacements of
        /// state under second order; 0 otherwise.
        /// </summary>
        private double SecondOrderAxialForce(int element, double[] state)
        {
            if (secondOrder == 0 || state == null) return 0.0;
            AnalysisState.StiffenerRecord stiffener = stiffeners[element];
            int[] n = stiffener.Nodes;
            double length = StiffenerLength(element);
            // stretch is the relative displacement dotted with the member vector, so stretch / L²
            // is the strain. A vertical 3 m member shortened by 0.001 gives -0.003 / 9, so its
            // force is EA times -1/3000, a compression.
            double stretch = (state[DofIndex(n[2], 0)] - state[DofIndex(n[1], 0)]) * (nodes[n[2]].X - nodes[n[1]].X)
                + (state[DofIndex(n[2], 1)] - state[DofIndex(n[1], 1)]) * (nodes[n[2]].Y - nodes[n[1]].Y);
            return stiffener.ElasticModulus * stiffener.Area * stiffener.AreaFactor * stretch / (length * length);
        }

        private double StiffenerLength(int element)
        {
            int[] n = stiffeners[element].Nodes;
            double dx = nodes[n[2]].X - nodes[n[1]].X;
            double dy = nodes[n[2]].Y - nodes[n[1]].Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        private int[] PlateDofs(int element)
        {
            var dofs = new int[4 * Dof];
            for (int i = 0; i < 4; i++)
            {
                for (int k = 0; k < Dof; k++) dofs[Dof * i + k] = DofIndex(plates[element].Nodes[i + 1], k);
            }
            return dofs;
        }

        private int[] StiffenerDofs(int element)
        {
            var dofs = new int[2 * Dof];
            for (int i = 0; i < 2; i++)
            {
                for (int k = 0; k < Dof; k++) dofs[Dof * i + k] = DofIndex(stiffeners[element].Nodes[i + 1], k);
            }
            return dofs;
        }

        private int HalfBandwidth()
        {
            // The widest gap between the unknowns of one element: plate nodes 4, 5, 9, 8 span 5,
            // giving 6 × 5 + 5 = 35; 5 is the minimum, one node's own unknowns. Node numbering
            // therefore sets band storage and solve cost.
            int band = Dof - 1;
            for (int e = 1; e < plates.Length; e++)
            {
                int[] n = plates[e].Nodes;
                int low = Math.Min(Math.Min(n[1], n[2]), Math.Min(n[3], n[4]));
                int high = Math.Max(Math.Max(n[1], n[2]), Math.Max(n[3], n[4]));
                band = Math.Max(band, Dof * (high - low) + Dof - 1);
            }
            for (int s = 1; s < stiffeners.Length; s++)
            {
                band = Math.Max(band, Dof * Math.Abs(stiffeners[s].Nodes[2] - stiffeners[s].Nodes[1]) + Dof - 1);
            }
            return band;
        }

        /// <summary>
        /// Adds an element matrix into the upper band: band[i, j - i] holds K[i, j] for j >= i.
        /// </summary>
        private static void AddToBand(double[,] band, double[,] stiffness, int[] dofs)
        {
            for (int i = 0; i < dofs.Length; i++)
            {
                for (int j = 0; j < dofs.Length; j++)
                {
                    // Only entries on or right of the diagonal are stored; the lower half is
                    // implied by symmetry.
                    if (dofs[j] >= dofs[i]) band[dofs[i], dofs[j] - dofs[i]] += stiffness[i, j];
                }
            }
        }

        /// <summary>
        /// Adds one element's K u into the global vector at its unknowns.
        /// </summary>
        private static void AddProduct(double[] target, double[,] stiffness, int[] dofs, double[] u)
        {
            for (int i = 0; i < dofs.Length; i++)
            {
                double sum = 0.0;
                for (int j = 0; j < dofs.Length; j++) sum += stiffness[i, j] * u[dofs[j]];
                target[dofs[i]] += sum;
            }
        }

        /// <summary>
        /// Banded Cholesky, K = U'U, in place. False when a pivot is not clearly positive, which
        /// means a mechanism.
        /// </summary>
        private static bool FactorBand(double[,] band, int halfBand)
        {
            int n = band.GetLength(0);
            for (int i = 0; i < n; i++)
            {
                double original = band[i, 0];
                int last = Math.Min(n - 1, i + halfBand);
                for (int j = i; j <= last; j++)
                {
                    double sum = band[i, j - i];
                    for (int k = Math.Max(0, j - halfBand); k < i; k++) sum -= band[k, i - k] * band[k, j - k];
                    if (j == i)
                    {
                        // A pivot must exceed 1e-10 of its original diagonal; a NaN pivot fails
                        // too, since the comparison is then false.
                        if (!(sum > 1e-10 * Math.Abs(original))) return false;
                        band[i, 0] = Math.Sqrt(sum);
                    }
                    else
                    {
                        // band[i, j - i] now holds U[i, j].
                        band[i, j - i] = sum / band[i, 0];
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Solves U'U x = b in place with FactorBand's factor: forward with U', then back with U.
        /// </summary>
        private static void SolveBand(double[,] band, int halfBand, double[] rhs)
        {
            int n = rhs.Length;
            for (int i = 0; i < n; i++)
            {
                double sum = rhs[i];
                for (int k = Math.Max(0, i - halfBand); k < i; k++) sum -= band[k, i - k] * rhs[k];
                rhs[i] = sum / band[i, 0];
            }
            for (int i = n - 1; i >= 0; i--)
            {
                double sum = rhs[i];
                int last = Math.Min(n - 1, i + halfBand);
                for (int j = i + 1; j <= last; j++) sum -= band[i, j - i] * rhs[j];
                rhs[i] = sum / band[i, 0];
            }
        }

        /// <summary>
        /// Sums the per-case vectors with the combination's factors, for example 1.2 times case A
        /// plus 1.6 times case B; zero factors and missing cases are skipped.
        /// </summary>
        private double[] Combine(double[][] perCase, short combination, int length)
        {
            var result = new double[length];
            for (int lc = 1; lc <= CaseCount; lc++)
            {
                double factor = combinationFactor[combination, lc];
                if (factor == 0.0 || perCase[lc] == null) continue;
                for (int i = 0; i < length; i++) result[i] += factor * perCase[lc][i];
            }
            return result;
        }

        /// <summary>
        /// Every result array drops to one slot, so the getters' index checks reject every request
        /// until the next successful Solve or LoadResults.
        /// </summary>
        private void ClearResults()
        {
            analysisStatus = 0;
            gravityX = 0.0;
            gravityY = 0.0;
            loadSums = new double[1, Dof];
            reactionSums = new double[1, Dof];
            displacements = new double[1, 1, Dof];
            plateForces = new double[1, 1, Dof];
            reactionNodes = new int[1];
            reactions = new double[1, 1, Dof];
            beamForces = new double[1, 1, 12];
            sectionForces = new double[1, 1, 3, 8];
            pierChecks = new double[1, 1, 3, 6];
        }

        private void AllocateResults()
        {
            int combinations = combinationCount + 1;
            loadSums = new double[combinations, Dof];
            reactionSums = new double[combinations, Dof];
            displacements = new double[combinations, nodes.Length, Dof];
            plateForces = new double[combinations, plates.Length, Dof];
            // A sorted set keeps each supported node once, in ascending id order; CopyTo starts at
            // 1 to keep slot 0 unused.
            var supported = new SortedSet<int>();
            for (int s = 1; s < supportNodes.Length; s++)
            {
                if (supportNodes[s] > 0) supported.Add(supportNodes[s]);
            }
            for (int s = 1; s < springNodes.Length; s++)
            {
                if (springNodes[s] > 0) supported.Add(springNodes[s]);
            }
            reactionNodes = new int[supported.Count + 1];
            supported.CopyTo(reactionNodes, 1);
            reactions = new double[combinations, reactionNodes.Length, Dof];
            beamForces = new double[combinations, stiffeners.Length, 12];
            sectionForces = new double[combinations, rowY.Length, 3, 8];
            // Pier checks have no combination dimension: each row, cut and check keeps only its
            // governing combination.
            pierChecks = new double[rowY.Length, 3, 3, 6];
            sectionLengths = new double[rowY.Length, 3];
            sectionThickness = new double[rowY.Length, 3];
            sectionStrength = new double[rowY.Length, 3];
            sectionDepth = new double[rowY.Length, 3];
        }

        private byte ReadSix(double[,] values, short combination, ref float a, ref float b, ref float c, ref float d, ref float e, ref float f)
        {
            // Refuses any read unless the status is 1 and the index lies in the array.
            if (analysisStatus != 1 || combination < 1 || combination >= values.GetLength(0)) return 1;
            a = (float)values[combination, 0];
            b = (float)values[combination, 1];
            c = (float)values[combination, 2];
            d = (float)values[combination, 3];
            e = (float)values[combination, 4];
            f = (float)values[combination, 5];
            return 0;
        }

        private byte ReadSix(double[,,] values, int item, short combination, ref float a, ref float b, ref float c, ref float d, ref float e, ref float f)
        {
            if (analysisStatus != 1 || combination < 1 || combination >= values.GetLength(0) || item < 1 || item >= values.GetLength(1)) return 1;
            a = (float)values[combination, item, 0];
            b = (float)values[combination, item, 1];
            c = (float)values[combination, item, 2];
            d = (float)values[combination, item, 3];
            e = (float)values[combination, item, 4];
            f = (float)values[combination, item, 5];
            return 0;
        }

        private static void WriteArray(BinaryWriter writer, Array values)
        {
            writer.Write(values.Rank);
            for (int r = 0; r < values.Rank; r++) writer.Write(values.GetLength(r));
            // foreach walks a multidimensional array with the last index fastest, the order
            // ReadArray rebuilds.
            foreach (double value in values) writer.Write(value);
        }

        private static Array ReadArray(BinaryReader reader)
        {
            var lengths = new int[reader.ReadInt32()];
            for (int r = 0; r < lengths.Length; r++) lengths[r] = reader.ReadInt32();
            Array values = Array.CreateInstance(typeof(double), lengths);
            var index = new int[lengths.Length];
            // index advances like an odometer, last dimension first: for lengths 2 x 3 it visits
            // (0,0), (0,1), (0,2), (1,0) and so on.
            for (int i = 0; i < values.Length; i++)
            {
                values.SetValue(reader.ReadDouble(), index);
                for (int r = lengths.Length - 1; r >= 0; r--)
                {
                    if (++index[r] < lengths[r]) break;
                    index[r] = 0;
                }
            }
            return values;
        }

        private static string ResultsFilePath(string path)
        {
            // A folder gets the results file name appended; any other path is used as the file
            // itself.
            return Directory.Exists(path) ? Path.Combine(path, ResultsFileName) : path;
        }

        private void Message(string text)
        {
            // The text is stored before the handler sees it, so a handler that changes it through
            // ref leaves the stored copy as it was.
            messages.Add(text);
            if (messageHandler != null) messageHandler(ref text);
        }

        private bool IsNode(int node)
        {
            return node >= 1 && node < nodes.Length;
        }

        private bool IsCase(short loadCase)
        {
            // Until setNumberOfLoadCases has run, no case is valid and every load setter returns
            // 1.
            return loadCaseCount > 0 && loadCase >= 1 && loadCase <= loadCaseCount;
        }

        private bool IsCombination(short combination)
        {
            return combination >= 1 && combination <= combinationCount;
        }

        private static int DofIndex(int node, int component)
        {
            // Node 1's ux is index 0 and node 2's ux is index 6.
            return (node - 1) * Dof + component;
        }
    }
}
