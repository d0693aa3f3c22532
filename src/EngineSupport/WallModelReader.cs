/*
 * Fills a caller-supplied Model from a transfer file, given as a path or as a stream, by pulling
 * each section through one TransferFileReader. It reads the design, analysis and environment
 * options first, then rows, nodes, area and line elements, restraint and spring assignments,
 * materials, cracking coefficients, design criteria, stiffener sections, point springs, load
 * combinations with their factors, and finally point, line and area loads. Each section takes a
 * count and then reads that many items, narrowing doubles to float and turning the file's 1-based
 * uint indices into 0-based ints. Nothing here clears the model's collections, so reading into a
 * model that already holds data appends to it. WallAnalysisRunner passes its own Model here and
 * maps a false result to InputFileMissing.
 */
using System.IO;

using MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model;

using App.WallTransfer;

using DesignOptions = MeldaZa.Kernel.CoreAssets.Engine.Wall.DataClasses.Model.DesignOptions;

namespace EngineSupport
{
    /// <summary>
    /// Stateless. Both overloads end in the stream overload, so the path overload only adds opening
    /// and disposing the file.
    /// </summary>
    static class WallModelReader
    {
        /// <summary>
        /// Reads model data from a file.
        /// </summary>
        /// <param name="path">The path to the file.</param>
        /// <param name="model">The model where data is written to.</param>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        public static bool ReadModel(string path, Model model)
        {
            // File.OpenRead throws for a missing or unreadable path instead of returning false, so
            // that case surfaces as an exception. The using block disposes the stream after the
            // read, including when reading throws.
            using (FileStream fs = File.OpenRead(path))
            {
                return ReadModel(fs, model);
            }
        }

        /// <summary>
        /// Reads model data from a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="model">The model where data is written to.</param>
        /// <returns><see langword="true"/> if successful; otherwise, <see langword="false"/>.</returns>
        public static bool ReadModel(Stream stream, Model model)
        {
            // One reader is made over the stream and used for every section below. The stream is
            // not disposed here, so its lifetime stays with the caller.
            TransferFileReader inputFile = new TransferFileReader(stream);

            // Read Options
            inputFile.ReadWallDesignOption(
                out byte designCode,
                out byte wallShearDesign,
                out bool includeSecondOrderEffect);
            // The bytes are cast straight to enums with no range check, so a value outside the
            // defined members is stored as an undefined enum value rather than rejected.
            model.Options.DesignOptions.DesignCode = (DesignCodes)designCode;
            model.Options.DesignOptions.WallShearDesign = (DesignOptions.WallShearDesigns)wallShearDesign;
            model.Options.DesignOptions.IncludeSecondOrderEffect = includeSecondOrderEffect;

            inputFile.ReadWallAnalysisOption(
                out bool includeSelfWeightWithCaseA,
                out bool designOnly);
            model.Options.AnalysisOptions.IncludeSelfWeightWithCaseA = includeSelfWeightWithCaseA;
            // DesignOnly comes from the file. WallAnalysisRunner uses it to skip the solver and
            // reload stored analysis results, and to keep the .res and .tmp files instead of
            // deleting them.
            model.Options.AnalysisOptions.DesignOnly = designOnly;

            inputFile.ReadWallEnvironmentOption(
                out bool metricUnit);
            // Only the unit flag is read from the environment options, and it lands in
            // MetricUnitForUI.
            model.Options.EnvironmentOptions.MetricUnitForUI = metricUnit;

            // Read Rows
            int rowCount = inputFile.CountWallRows();
            // A count of zero leaves the list untouched. Each row arrives as a double and is
            // narrowed to float, which keeps about seven significant digits.
            for (int i = 0; i < rowCount; i++)
            {
                inputFile.ReadWallRow(out double row);
                model.Rows.Add((float)row);
            }

            // Read Nodes
            int nodeCount = inputFile.CountNodes();
            for (int i = 0; i < nodeCount; i++)
            {
                // Read Nodes
                inputFile.ReadNode(
                    out double nodeX,
                    out double nodeY,
                    out double nodeZ);

                // Nodes are appended in file order, so the node that is nth in the file sits at
                // list position n - 1 when the model starts empty.
                Node node = new Node((float)nodeX, (float)nodeY, (float)nodeZ);
                model.Nodes.Add(node);
            }

            // Read Area Elements
            int plateCount = inputFile.CountAreaElements();
            for (int i = 0; i < plateCount; i++)
            {
                // Read Area Elements
                inputFile.ReadAreaElement(
                    out uint iNdPlt,
                    out uint jNdPlt,
                    out uint kNdPlt,
                    out uint lNdPlt,
                    out double thickness,
                    out uint mPlt,
                    out uint rPlt,
                    out uint multPlt,
                    out uint sindPlt);

                // Every index is shifted from 1-based to 0-based in uint arithmetic before the int
                // cast. A stored 4 becomes 3, while a stored 0 wraps to uint.MaxValue and, in the
                // default unchecked context, casts to -1. Thickness is the only value narrowed to
                // float.
                AreaElement area = new AreaElement(
                    (int)(iNdPlt - 1),
                    (int)(jNdPlt - 1),
                    (int)(kNdPlt - 1),
                    (int)(lNdPlt - 1),
                    (float)thickness,
                    (int)(mPlt - 1),
                    (int)(rPlt - 1),
                    (int)(multPlt - 1),
                    (int)(sindPlt - 1));

                model.AreaElements.Add(area);
            }

            // Read Line Elements
            int lineCount = inputFile.CountLineElements();
            for (int i = 0; i < lineCount; i++)
            {
                // Read Line Elements
                inputFile.ReadLineElement(
                    out uint iNdLine,
                    out uint jNdLine,
                    out uint kNdLine,
                    out uint type,
                    out uint mLine,
                    out uint consSect,
                    out uint hingeSect);

                // This uses the same 1-based to 0-based shift as the area elements, including
                // type, which stays an int here rather than being cast to an enum.
                LineElement line = new LineElement(
                    (int)(iNdLine - 1),
                    (int)(jNdLine - 1),
                    (int)(kNdLine - 1),
                    (int)(type - 1),
                    (int)(mLine - 1),
                    (int)(consSect - 1),
                    (int)(hingeSect - 1));

                model.LineElements.Add(line);
            }

            // Read Restrained Node Assignments
            int restraintCount = inputFile.CountNodeRestraintAssignments();
            if (restraintCount > 0)
            {
                for (int i = 0; i < restraintCount; i++)
                {
                    // Read shared data
                    inputFile.ReadNodeRestraintAssignment(
                        out uint node,
                        out bool dx,
                        out bool dy,
                        out bool dz,
                        out bool rx,
                        out bool ry,
                        out bool rz);

                    // Only the node index is shifted; the six flags pass through as read.
                    RestrainedNodeAssignment restraint = new RestrainedNodeAssignment(
                        (int)(node - 1),
                        dx,
                        dy,
                        dz,
                        rx,
                        ry,
                        rz);

                    model.RestrainedNodeAssignments.Add(restraint);
                }
            }

            // Read Point Spring Assignments
            int springCount = inputFile.CountPointSpringAssignments();
            if (springCount > 0)
            {
                for (int i = 0; i < springCount; i++)
                {
                    // Read data
                    inputFile.ReadPointSpringAssignment(
                        out uint node,
                        out uint spring);

                    // Both the node and the spring index are shifted from 1-based to 0-based, so a
                    // stored pair 2, 1 becomes 1, 0.
                    PointSpringAssignment assignment = new PointSpringAssignment(
                        (int)(node - 1),
                        (int)(spring - 1));

                    model.PointSpringAssignments.Add(assignment);
                }
            }

            // Read Material - Concrete
            int concreteMaterialCount = inputFile.CountConcreteMaterials();
            for (int i = 0; i < concreteMaterialCount; i++)
            {
                // Read data
                inputFile.ReadConcreteMaterial(
                    out double fc,
                    out double ec,
                    out double v,
                    out double w,
                    out bool type);

                // Four numeric properties are narrowed to float, and the boolean type flag passes
                // through unchanged.
                ConcreteMaterial concreteMaterial = new ConcreteMaterial(
                    (float)fc,
                    (float)ec,
                    (float)v,
                    (float)w,
                    type);

                model.ConcreteMaterials.Add(concreteMaterial);
            }

            // Read Material - Steel
            int steelMaterialCount = inputFile.CountSteelMaterials();
            for (int i = 0; i < steelMaterialCount; i++)
            {
                // Read data
                inputFile.ReadSteelMaterial(
                    out double fy,
                    out double es);

                SteelMaterial steelMaterial = new SteelMaterial((float)fy, (float)es);

                model.SteelMaterials.Add(steelMaterial);
            }

            // Read Plate Cracking Coefficients
            int plateCrackingCoefficientCount = inputFile.CountPlateCrackingCoefficients();
            for (int i = 0; i < plateCrackingCoefficientCount; i++)
            {
                // Read data
                inputFile.ReadPlateCrackingCoefficients(
                    out double inPlaneStictnessCOMBelowCrack,
                    out double inPlaneStictnessCOMAboveCrack,
                    out double bendingStictnessCOMBelowCrack,
                    out double bendingStictnessCOMAboveCrack);

                PlateCrackingCoefficient plateCrackingCoefficient = new PlateCrackingCoefficient(
                    (float)inPlaneStictnessCOMBelowCrack,
                    (float)inPlaneStictnessCOMAboveCrack,
                    (float)bendingStictnessCOMBelowCrack,
                    (float)bendingStictnessCOMAboveCrack);

                model.PlateCrackingCoefficients.Add(plateCrackingCoefficient);
            }

            // Read Plate Design Crieria
            int plateDesignCriteriaCount = inputFile.CountPlateDesignCriteria();
            for (int i = 0; i < plateDesignCriteriaCount; i++)
            {
                // Read data
                inputFile.ReadPlateDesignCriteria(
                    out int matNoPlt,
                    out double tPlt,
                    out double cDx,
                    out double cDy,
                    out double cBx,
                    out double cBy,
                    out double coverFaceXtop,
                    out double coverFaceXbot,
                    out double coverFaceY,
                    out bool axialAndBendOn,
                    out bool shearOn);

                // Unlike the element and assignment indices, matNoPlt arrives as an int and is
                // passed through without the -1 shift, so it keeps the numbering the file uses.
                // The eight doubles are narrowed to float, and the two flags pass through.
                PlateDesignCriteria plateDesignCriteria = new PlateDesignCriteria(
                    matNoPlt,
                    (float)tPlt,
                    (float)cDx,
                    (float)cDy,
                    (float)cBx,
                    (float)cBy,
                    (float)coverFaceXtop,
                    (float)coverFaceXbot,
                    (float)coverFaceY,
                    axialAndBendOn,
                    shearOn);

                // Criteria are appended in file order, as every section here is.
                model.PlateDesignCriteria.Add(plateDesignCriteria);
            }

            // Read Stiffener Sections
            int stiffenerSectionCount = inputFile.CountWallStiffenerSections();
            for (int i = 0; i < stiffenerSectionCount; i++)
            {
                // Read data
                inputFile.ReadWallStiffenerSection(
                    out byte consType,
                    out byte projType,
                    out double hwStoredAsB,
                    out double bfStoredAsH,
                    out double tw,
                    out double twDividedByBf,
                    out double tfTopDividedByBf,
                    out double tfBotDividedByBf);

                // consType and projType become enums by unchecked casts. The six measurements are
                // passed positionally in the order they were read, so the constructor receives
                // hwStoredAsB and then bfStoredAsH.
                StiffenerSection section = new StiffenerSection(
                    (StiffenerSection.StiffenerSectionType)consType,
                    (StiffenerSection.StiffenerProjection)projType,
                    (float)hwStoredAsB,
                    (float)bfStoredAsH,
                    (float)tw,
                    (float)twDividedByBf,
                    (float)tfTopDividedByBf,
                    (float)tfBotDividedByBf);

                model.StiffenerSections.Add(section);
            }

            // Read Stiffener Cracking Coefficients
            int stiffenerCrackingCoefficientCount = inputFile.CountWallStiffenerCrackingCoefficients();
            for (int i = 0; i < stiffenerCrackingCoefficientCount; i++)
            {
                // Read data
                inputFile.ReadWallStiffenerCrackingCoefficients(
                    out double cocOnWebInTensionClose,
                    out double cocOnWebInTensionFar,
                    out double cocOnWebInComprClose,
                    out double cocOnWebInComprFar);

                // The four values go through in read order, narrowed to float.
                StiffenerCrackingCoefficient stiffenerCrackingCoefficient =
                    new StiffenerCrackingCoefficient(
                        (float)cocOnWebInTensionClose,
                        (float)cocOnWebInTensionFar,
                        (float)cocOnWebInComprClose,
                        (float)cocOnWebInComprFar);

                model.StiffenerCrackingCoefficients.Add(stiffenerCrackingCoefficient);
            }

            // Read Stiffener Design Criteria
            int stiffenerDesignCriteriaCount = inputFile.CountWallStiffenerDesignCriteria();
            for (int i = 0; i < stiffenerDesignCriteriaCount; i++)
            {
                // Read data
                inputFile.ReadWallStiffenerDesignCriteria(
                    out byte reinfAtWeb,
                    out double reinfTension,
                    out double reinfWeb,
                    out double reinfComprsn,
                    out double barCoverOnTension,
                    out double barCoverOnComprsn,
                    out double barCoverOnWeb);

                // reinfAtWeb becomes a StiffenerReinforcementArrangement by a direct cast, and the
                // six measurements are narrowed to float.
                StiffenerDesignCriteria stiffenerDesignCriteria = new StiffenerDesignCriteria(
                    (StiffenerReinforcementArrangement)reinfAtWeb,
                    (float)reinfTension,
                    (float)reinfWeb,
                    (float)reinfComprsn,
                    (float)barCoverOnTension,
                    (float)barCoverOnComprsn,
                    (float)barCoverOnWeb);

                model.StiffenerDesignCriteria.Add(stiffenerDesignCriteria);
            }

            // Read Point Springs
            int pointSpringCount = inputFile.CountPointSprings();
            for (int i = 0; i < pointSpringCount; i++)
            {
                // Read data
                inputFile.ReadPointSpring(
                    out double kx,
                    out double ky,
                    out double kz,
                    out double mxx,
                    out double myy,
                    out double mzz);

                // All six values are narrowed to float in the order read.
                PointSpring pointSpring = new PointSpring(
                    (float)kx,
                    (float)ky,
                    (float)kz,
                    (float)mxx,
                    (float)myy,
                    (float)mzz);

                model.PointSprings.Add(pointSpring);
            }

            // Read Load Combinations
            int loadCombinationCount = inputFile.CountLoadCombinations();
            for (int i = 0; i < loadCombinationCount; i++)
            {
                // Read shared data
                inputFile.ReadLoadCombination(out byte s1);

                // Each combination starts with only its load level. Its factors are attached by
                // the next loop, which is why all combinations must be read first.
                LoadCombination combination = new LoadCombination(
                    (LoadLevel)s1);

                model.LoadCombinations.Add(combination);
            }

            int loadFactorCount = inputFile.CountLoadCombinationFactors();
            // Factors can target any combination in any order, and several may go to one
            // combination. Each is added to that combination's Factors under its load case.
            for (int i = 0; i < loadFactorCount; i++)
            {
                // Read data
                inputFile.ReadLoadCombinationFactor(
                    out uint loadCombinationIndex,
                    out byte loadCase,
                    out double factor);

                // loadCombinationIndex is 1-based and indexes the whole LoadCombinations list, so
                // a factor tagged 2 goes to the second entry. Because the cast to int comes before
                // the subtraction, a stored 0 gives -1 without unsigned wrap-around. If the model
                // already held combinations, indices count from the first of those rather than
                // from the ones just read.
                model.LoadCombinations[(int)loadCombinationIndex - 1].Factors.Add(
                    (LoadCases)loadCase,
                    factor);
            }

            // Read Load Assignments
            int pointLoadCount = inputFile.CountPointLoadAssignments();
            // All three load counts are taken before any load is read, and the groups are then
            // read in point, line, area order.
            int lineLoadCount = inputFile.CountLineLoadAssignments();
            int areaLoadCount = inputFile.CountAreaLoadAssignments();

            // Read Point Loads
            if (pointLoadCount > 0)
            {
                for (int i = 0; i < pointLoadCount; i++)
                {
                    // Read data
                    inputFile.ReadPointLoadAssignment(
                        out uint iLoadCp,
                        out byte isCurCases,
                        out double loadAtNode,
                        out double loadPerpToX,
                        out double loadPerpToY,
                        out double loadPerpToZ,
                        out double momentAboutX,
                        out double momentAboutY,
                        out double momentAboutZ);

                    // Here the cast precedes the subtraction, so the index is shifted in int
                    // arithmetic: 5 becomes 4 and 0 becomes -1.
                    PointLoadAssignment loadAssignment = new PointLoadAssignment(
                        (int)iLoadCp - 1,
                        (LoadCases)isCurCases,
                        (float)loadAtNode,
                        (float)loadPerpToX,
                        (float)loadPerpToY,
                        (float)loadPerpToZ,
                        (float)momentAboutX,
                        (float)momentAboutY,
                        (float)momentAboutZ);

                    model.PointLoadAssignments.Add(loadAssignment);
                }
            }

            // Read Line Loads
            if (lineLoadCount > 0)
            {
                for (int i = 0; i < lineLoadCount; i++)
                {
                    // Read data
                    inputFile.ReadLineLoadAssignment(
                        out uint iLoadCl,
                        out uint lEltNo,
                        out byte isCurCases,
                        out double loadPerpZi,
                        out double loadPerpZj,
                        out double loadPerpZk,
                        out double loadPerpZl);

                    // iLoadCl and lEltNo are both shifted to 0-based the same way as point loads.
                    // isCurCases is cast to LoadCases, and the four values are narrowed to float.
                    LineLoadAssignment loadAssignment = new LineLoadAssignment(
                        (int)iLoadCl - 1,
                        (int)lEltNo - 1,
                        (LoadCases)isCurCases,
                        (float)loadPerpZi,
                        (float)loadPerpZj,
                        (float)loadPerpZk,
                        (float)loadPerpZl);

                    model.LineLoadAssignments.Add(loadAssignment);
                }
            }

            // Read Area Loads
            if (areaLoadCount > 0)
            {
                for (int i = 0; i < areaLoadCount; i++)
                {
                    // Read data
                    inputFile.ReadAreaLoadAssignment(
                        out uint iLoadCa,
                        out byte isCurCases,
                        out double loadPerpZa,
                        out double loadPerpZb,
                        out double loadPerpZc);

                    // This follows the same pattern with three values; isCurCases is a byte cast
                    // to LoadCases without a range check.
                    AreaLoadAssignment loadAssignment = new AreaLoadAssignment(
                        (int)iLoadCa - 1,
                        (LoadCases)isCurCases,
                        (float)loadPerpZa,
                        (float)loadPerpZb,
                        (float)loadPerpZc);

                    model.AreaLoadAssignments.Add(loadAssignment);
                }
            }

            // The method has no false return, so any read failure that does not throw still ends
            // here with true.
            return true;
        }
    }
}
