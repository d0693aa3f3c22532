/*
 * Computes per-element arrays for a four-node quadrilateral with three degrees of freedom per
 * node, twelve in all: a packed stiffness matrix with a stress-recovery matrix, nodal forces from
 * a uniform load, and Gauss-integrated products of slopes on a rectangle. Node coordinates come
 * from AnalysisState.Links through element.Nodes[1..4]. Every array is used from index 1, with
 * index 0 left unused. The methods pass data through static scratch fields rather than arguments,
 * so call order matters: SetupElementGeometry fills the edge terms, Gauss table and elasticity
 * that BuildStrainMatrix and the stiffness loop read. BuildStrainMatrix itself runs
 * EvaluateShapeFunctions, then ComputeCoefficientTransform, before combining globalGrad into
 * strainMatrix. Because the buffers are shared, only one element computation can be in progress at
 * a time.
 */
using System;

namespace FeaAnalysis
{
    internal static class QuadElementMath
    {
        /// <summary>
        /// Determinant of jacobian at the last point passed to ComputeCoefficientTransform;
        /// AssembleStiffnessMatrix reads it right after BuildStrainMatrix as the area factor for
        /// that Gauss point. For a unit square it is 0.25, a quarter of the area.
        /// </summary>
        private static double jacobianDet;
        /// <summary>
        /// Edge terms set by SetupElementGeometry for edges 1 to 4 (node k to node k+1, edge 4
        /// closing back to node 1), each over the squared edge length L² = zDiff² + yDiff²: ySix =
        /// 6·yDiff/L², zSix = 6·zDiff/L², zyThree = 3·zDiff·yDiff/L², zzThree = 3·zDiff²/L²,
        /// yyThree = 3·yDiff²/L², so zzThree + yyThree is 3 for any edge of nonzero length. For an
        /// edge from (0,0) to (1,0) they are 6, 0, 0, 0 and 3.
        /// </summary>
        private static double ySix1;
        private static double ySix2;
        private static double ySix3;
        private static double ySix4;
        private static double zyThree1;
        private static double zyThree2;
        private static double zyThree3;
        private static double zyThree4;
        private static double zzThree1;
        private static double zzThree2;
        private static double zzThree3;
        private static double zzThree4;
        private static double yyThree1;
        private static double yyThree2;
        private static double yyThree3;
        private static double yyThree4;
        private static double zSix1;
        private static double zSix2;
        private static double zSix3;
        private static double zSix4;
        /// <summary>
        /// Absolute X and Y extents of the 1-3 diagonal, set only by AssembleMassTerms and used as
        /// divisors by EvaluateShapeDerivatives, so they must be set and nonzero before that method
        /// runs.
        /// </summary>
        private static double elementWidth;
        private static double elementHeight;
        /// <summary>
        /// Kept apart from gaussPoints, so IntegrateNodalForces leaves the table from
        /// SetupElementGeometry intact; length 4 fits order 3 at indices 1 to 3.
        /// </summary>
        private static double[] loadGaussPoints = new double[4];
        private static double[] loadGaussWeights = new double[4];
        /// <summary>
        /// Row 1 holds X-derivatives and row 2 Y-derivatives of the nine functions in localGrad
        /// (columns 1 to 9), produced by ComputeCoefficientTransform as inverseJacobian times
        /// localGrad.
        /// </summary>
        private static double[,] globalGrad = new double[3, 10];
        /// <summary>
        /// Row 1 holds xi-derivatives and row 2 eta-derivatives of nine functions at one point;
        /// BuildStrainMatrix ties columns 1 to 4 to the corner nodes, 5 to 8 to edges 1 to 4 and
        /// column 9 to the diagonal terms.
        /// </summary>
        private static double[,] localGrad = new double[3, 10];
        /// <summary>
        /// Rows are d/dxi and d/deta, columns X and Y, of the bilinear map from the reference
        /// square to the element; only the 2x2 block at indices 1 and 2 is used.
        /// </summary>
        private static double[,] jacobian = new double[3, 3];
        private static double[,] inverseJacobian = new double[3, 3];
        /// <summary>
        /// Two writers share this buffer: BuildStrainMatrix fills rows 1 to 3 for the stiffness,
        /// and EvaluateShapeDerivatives fills rows 1 and 2 for AssembleMassTerms, each overwriting
        /// the other. Columns 1 to 12 follow the nodal degrees of freedom, three per node.
        /// </summary>
        private static double[,] strainMatrix = new double[4, 13];
        /// <summary>
        /// zDiff holds Y differences and yDiff X differences of node coordinates: entries 1 to 4
        /// for the four edges and 5, 6 for the diagonals 1-3 and 2-4. The two arrays take their
        /// differences in opposite directions, as set in SetupElementGeometry.
        /// </summary>
        private static double[] zDiff = new double[7];
        private static double[] yDiff = new double[7];
        /// <summary>
        /// Elasticity times strainMatrix at the current Gauss point, rows 1 to 3 by columns 1 to
        /// 12.
        /// </summary>
        private static double[,] stressMatrix = new double[4, 13];
        /// <summary>
        /// Filled by SetupElementGeometry; AssembleStiffnessMatrix multiplies by only the entries
        /// [1,1], [1,2], [2,1], [2,2] and [3,3].
        /// </summary>
        private static double[,] elasticity = new double[4, 4];
        /// <summary>
        /// Written by both SetupElementGeometry and AssembleMassTerms; length 10 holds orders up to
        /// 9 at indices 1 to order.
        /// </summary>
        private static double[] gaussPoints = new double[10];
        private static double[] gaussWeights = new double[10];

        /// <summary>
        /// Fills rows 1 to 3, columns 1 to 12 of strainMatrix at (xi, eta) from the nine derivative
        /// columns in globalGrad and the edge and diagonal terms set by SetupElementGeometry, which
        /// must have run for this element first. Node k owns columns 3k-2 to 3k, and its corner
        /// derivative enters column 3k-1 in row 1 and column 3k in row 2.
        /// </summary>
        public static void BuildStrainMatrix(ref double xi, ref double eta)
        {
            // Arguments follow EvaluateShapeFunctions' (eta, xi) parameter list, so each value
            // reaches the parameter of the same name; local derivatives must exist before
            // ComputeCoefficientTransform maps them into globalGrad.
            EvaluateShapeFunctions(ref eta, ref xi);
            ComputeCoefficientTransform(ref xi, ref eta);
            // Cross product of the diagonals 1→3 and 2→4, equal to twice the element area: for the
            // unit square (0,0),(1,0),(1,1),(0,1) it is −(−1)·1 + 1·1 = 2, giving diagScale 0.75
            // and diagQuarter 0.125. The diagonals must not be parallel, or both scales divide by
            // zero.
            double diagonalCross = -yDiff[5] * zDiff[6] + yDiff[6] * zDiff[5];
            double diagScale = 3.0 / (2.0 * diagonalCross);
            double diagQuarter = 1.0 / (4.0 * diagonalCross);
            // Row 1 uses only globalGrad row 1. Each node's first column takes the ySix terms of
            // its two edges, its second the negated corner term plus the yyThree − 2 terms, and
            // its third the zyThree terms. Every column also gets a column-9 term scaled by
            // diagScale or diagQuarter with a zDiff diagonal factor.
            strainMatrix[1, 1] = ((ySix1 * 0.25 * globalGrad[1, 5]) - (ySix4 * 0.25 * globalGrad[1, 8]) + (diagScale * zDiff[6] * globalGrad[1, 9]));
            strainMatrix[1, 2] = ((-globalGrad[1, 1]) + ((yyThree1 - 2.0) * 0.25 * globalGrad[1, 5]) + ((yyThree4 - 2.0) * 0.25 * globalGrad[1, 8]) + (zDiff[6] * (yDiff[1] - yDiff[4]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 3] = ((-zyThree1 * 0.25 * globalGrad[1, 5]) - (zyThree4 * 0.25 * globalGrad[1, 8]) + (zDiff[6] * (zDiff[4] - zDiff[1]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 4] = ((-ySix1 * 0.25 * globalGrad[1, 5]) + (ySix2 * 0.25 * globalGrad[1, 6]) - (diagScale * zDiff[5] * globalGrad[1, 9]));
            strainMatrix[1, 5] = ((-globalGrad[1, 2]) + ((yyThree1 - 2.0) * 0.25 * globalGrad[1, 5]) + ((yyThree2 - 2.0) * 0.25 * globalGrad[1, 6]) - (zDiff[5] * (yDiff[2] - yDiff[1]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 6] = ((-zyThree1 * 0.25 * globalGrad[1, 5]) - (zyThree2 * 0.25 * globalGrad[1, 6]) - (zDiff[5] * (zDiff[1] - zDiff[2]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 7] = ((-ySix2 * 0.25 * globalGrad[1, 6]) + (ySix3 * 0.25 * globalGrad[1, 7]) + (diagScale * (-zDiff[6]) * globalGrad[1, 9]));
            strainMatrix[1, 8] = ((-globalGrad[1, 3]) + ((yyThree2 - 2.0) * 0.25 * globalGrad[1, 6]) + ((yyThree3 - 2.0) * 0.25 * globalGrad[1, 7]) + ((-zDiff[6]) * (yDiff[3] - yDiff[2]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 9] = ((-zyThree2 * 0.25 * globalGrad[1, 6]) - (zyThree3 * 0.25 * globalGrad[1, 7]) + ((-zDiff[6]) * (zDiff[2] - zDiff[3]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 10] = ((-ySix3 * 0.25 * globalGrad[1, 7]) + (ySix4 * 0.25 * globalGrad[1, 8]) + (diagScale * zDiff[5] * globalGrad[1, 9]));
            strainMatrix[1, 11] = ((-globalGrad[1, 4]) + ((yyThree3 - 2.0) * 0.25 * globalGrad[1, 7]) + ((yyThree4 - 2.0) * 0.25 * globalGrad[1, 8]) + (zDiff[5] * (yDiff[4] - yDiff[3]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[1, 12] = ((-zyThree3 * 0.25 * globalGrad[1, 7]) - (zyThree4 * 0.25 * globalGrad[1, 8]) + (zDiff[5] * (zDiff[3] - zDiff[4]) * diagQuarter * globalGrad[1, 9]));
            // Row 2 follows row 1's layout on globalGrad row 2: zSix replaces ySix in each node's
            // first column with the opposite sign, the zyThree terms move to the second column,
            // the corner term with zzThree − 2 moves to the third, and yDiff diagonals replace
            // zDiff ones.
            strainMatrix[2, 1] = ((-zSix1 * 0.25 * globalGrad[2, 5]) + (zSix4 * 0.25 * globalGrad[2, 8]) + (diagScale * yDiff[6] * globalGrad[2, 9]));
            strainMatrix[2, 2] = ((-zyThree1 * 0.25 * globalGrad[2, 5]) - (zyThree4 * 0.25 * globalGrad[2, 8]) + (yDiff[6] * (yDiff[1] - yDiff[4]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 3] = ((-globalGrad[2, 1]) + ((zzThree1 - 2.0) * 0.25 * globalGrad[2, 5]) + ((zzThree4 - 2.0) * 0.25 * globalGrad[2, 8]) + (yDiff[6] * (zDiff[4] - zDiff[1]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 4] = ((zSix1 * 0.25 * globalGrad[2, 5]) - (zSix2 * 0.25 * globalGrad[2, 6]) + (diagScale * (-yDiff[5]) * globalGrad[2, 9]));
            strainMatrix[2, 5] = ((-zyThree1 * 0.25 * globalGrad[2, 5]) - (zyThree2 * 0.25 * globalGrad[2, 6]) + ((-yDiff[5]) * (yDiff[2] - yDiff[1]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 6] = ((-globalGrad[2, 2]) + ((zzThree1 - 2.0) * 0.25 * globalGrad[2, 5]) + ((zzThree2 - 2.0) * 0.25 * globalGrad[2, 6]) + ((-yDiff[5]) * (zDiff[1] - zDiff[2]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 7] = ((zSix2 * 0.25 * globalGrad[2, 6]) - (zSix3 * 0.25 * globalGrad[2, 7]) + (diagScale * (-yDiff[6]) * globalGrad[2, 9]));
            strainMatrix[2, 8] = ((-zyThree2 * 0.25 * globalGrad[2, 6]) - (zyThree3 * 0.25 * globalGrad[2, 7]) + ((-yDiff[6]) * (yDiff[3] - yDiff[2]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 9] = ((-globalGrad[2, 3]) + ((zzThree2 - 2.0) * 0.25 * globalGrad[2, 6]) + ((zzThree3 - 2.0) * 0.25 * globalGrad[2, 7]) + ((-yDiff[6]) * (zDiff[2] - zDiff[3]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 10] = ((zSix3 * 0.25 * globalGrad[2, 7]) - (zSix4 * 0.25 * globalGrad[2, 8]) + (diagScale * yDiff[5] * globalGrad[2, 9]));
            strainMatrix[2, 11] = ((-zyThree3 * 0.25 * globalGrad[2, 7]) - (zyThree4 * 0.25 * globalGrad[2, 8]) + (yDiff[5] * (yDiff[4] - yDiff[3]) * diagQuarter * globalGrad[2, 9]));
            strainMatrix[2, 12] = ((-globalGrad[2, 4]) + ((zzThree3 - 2.0) * 0.25 * globalGrad[2, 7]) + ((zzThree4 - 2.0) * 0.25 * globalGrad[2, 8]) + (yDiff[5] * (zDiff[3] - zDiff[4]) * diagQuarter * globalGrad[2, 9]));
            // Each row-3 entry is the row-1 pattern applied to globalGrad row 2 plus the row-2
            // pattern applied to globalGrad row 1; this is the row that AssembleStiffnessMatrix
            // scales by elasticity[3,3].
            strainMatrix[3, 1] = ((ySix1 * 0.25 * globalGrad[2, 5]) - (ySix4 * 0.25 * globalGrad[2, 8]) + (diagScale * zDiff[6] * globalGrad[2, 9]) - (zSix1 * 0.25 * globalGrad[1, 5]) + (zSix4 * 0.25 * globalGrad[1, 8]) + (diagScale * yDiff[6] * globalGrad[1, 9]));
            strainMatrix[3, 2] = ((-globalGrad[2, 1]) + ((yyThree1 - 2.0) * 0.25 * globalGrad[2, 5]) + ((yyThree4 - 2.0) * 0.25 * globalGrad[2, 8]) + (zDiff[6] * (yDiff[1] - yDiff[4]) * diagQuarter * globalGrad[2, 9]) - (zyThree1 * 0.25 * globalGrad[1, 5]) - (zyThree4 * 0.25 * globalGrad[1, 8]) + (yDiff[6] * (yDiff[1] - yDiff[4]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 3] = ((-zyThree1 * 0.25 * globalGrad[2, 5]) - (zyThree4 * 0.25 * globalGrad[2, 8]) + (zDiff[6] * (zDiff[4] - zDiff[1]) * diagQuarter * globalGrad[2, 9]) - globalGrad[1, 1] + ((zzThree1 - 2.0) * 0.25 * globalGrad[1, 5]) + ((zzThree4 - 2.0) * 0.25 * globalGrad[1, 8]) + (yDiff[6] * (zDiff[4] - zDiff[1]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 4] = ((-ySix1 * 0.25 * globalGrad[2, 5]) + (ySix2 * 0.25 * globalGrad[2, 6]) - (diagScale * zDiff[5] * globalGrad[2, 9]) + (zSix1 * 0.25 * globalGrad[1, 5]) - (zSix2 * 0.25 * globalGrad[1, 6]) + (diagScale * (-yDiff[5]) * globalGrad[1, 9]));
            strainMatrix[3, 5] = ((-globalGrad[2, 2]) + ((yyThree1 - 2.0) * 0.25 * globalGrad[2, 5]) + ((yyThree2 - 2.0) * 0.25 * globalGrad[2, 6]) - (zDiff[5] * (yDiff[2] - yDiff[1]) * diagQuarter * globalGrad[2, 9]) - (zyThree1 * 0.25 * globalGrad[1, 5]) - (zyThree2 * 0.25 * globalGrad[1, 6]) + ((-yDiff[5]) * (yDiff[2] - yDiff[1]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 6] = ((-zyThree1 * 0.25 * globalGrad[2, 5]) - (zyThree2 * 0.25 * globalGrad[2, 6]) - (zDiff[5] * (zDiff[1] - zDiff[2]) * diagQuarter * globalGrad[2, 9]) - globalGrad[1, 2] + ((zzThree1 - 2.0) * 0.25 * globalGrad[1, 5]) + ((zzThree2 - 2.0) * 0.25 * globalGrad[1, 6]) + ((-yDiff[5]) * (zDiff[1] - zDiff[2]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 7] = ((-ySix2 * 0.25 * globalGrad[2, 6]) + (ySix3 * 0.25 * globalGrad[2, 7]) + (diagScale * (-zDiff[6]) * globalGrad[2, 9]) + (zSix2 * 0.25 * globalGrad[1, 6]) - (zSix3 * 0.25 * globalGrad[1, 7]) + (diagScale * (-yDiff[6]) * globalGrad[1, 9]));
            strainMatrix[3, 8] = ((-globalGrad[2, 3]) + ((yyThree2 - 2.0) * 0.25 * globalGrad[2, 6]) + ((yyThree3 - 2.0) * 0.25 * globalGrad[2, 7]) + ((-zDiff[6]) * (yDiff[3] - yDiff[2]) * diagQuarter * globalGrad[2, 9]) - (zyThree2 * 0.25 * globalGrad[1, 6]) - (zyThree3 * 0.25 * globalGrad[1, 7]) + ((-yDiff[6]) * (yDiff[3] - yDiff[2]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 9] = ((-zyThree2 * 0.25 * globalGrad[2, 6]) - (zyThree3 * 0.25 * globalGrad[2, 7]) + ((-zDiff[6]) * (zDiff[2] - zDiff[3]) * diagQuarter * globalGrad[2, 9]) - globalGrad[1, 3] + ((zzThree2 - 2.0) * 0.25 * globalGrad[1, 6]) + ((zzThree3 - 2.0) * 0.25 * globalGrad[1, 7]) + ((-yDiff[6]) * (zDiff[2] - zDiff[3]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 10] = ((-ySix3 * 0.25 * globalGrad[2, 7]) + (ySix4 * 0.25 * globalGrad[2, 8]) + (diagScale * zDiff[5] * globalGrad[2, 9]) + (zSix3 * 0.25 * globalGrad[1, 7]) - (zSix4 * 0.25 * globalGrad[1, 8]) + (diagScale * yDiff[5] * globalGrad[1, 9]));
            strainMatrix[3, 11] = ((-globalGrad[2, 4]) + ((yyThree3 - 2.0) * 0.25 * globalGrad[2, 7]) + ((yyThree4 - 2.0) * 0.25 * globalGrad[2, 8]) + (zDiff[5] * (yDiff[4] - yDiff[3]) * diagQuarter * globalGrad[2, 9]) - (zyThree3 * 0.25 * globalGrad[1, 7]) - (zyThree4 * 0.25 * globalGrad[1, 8]) + (yDiff[5] * (yDiff[4] - yDiff[3]) * diagQuarter * globalGrad[1, 9]));
            strainMatrix[3, 12] = ((-zyThree3 * 0.25 * globalGrad[2, 7]) - (zyThree4 * 0.25 * globalGrad[2, 8]) + (zDiff[5] * (zDiff[3] - zDiff[4]) * diagQuarter * globalGrad[2, 9]) - globalGrad[1, 4] + ((zzThree3 - 2.0) * 0.25 * globalGrad[1, 7]) + ((zzThree4 - 2.0) * 0.25 * globalGrad[1, 8]) + (yDiff[5] * (zDiff[3] - zDiff[4]) * diagQuarter * globalGrad[1, 9]));
        }

        /// <summary>
        /// Turns a load per unit area into twelve nodal forces by integrating each bilinear corner
        /// function over the element with 3x3 Gauss points. nodeWeight k is node k's share of the
        /// area, and loads[c] for c = 1 to 3 goes to degree of freedom c of every node (forces c,
        /// c+3, c+6, c+9). Only loads[1..3] are read and forces[1..12] written.
        /// </summary>
        public static void IntegrateNodalForces(ref AnalysisState.ElementRecord element, ref double[] loads, ref double[] forces)
        {
            // Clearing first matters because the branches below skip zero load components, which
            // must leave their forces at 0.
            for (short dof = 1; dof <= 12; dof++)
            {
                forces[dof] = 0.0;
            }
            double nodeWeight1 = 0.0;
            double nodeWeight2 = 0.0;
            double nodeWeight3 = 0.0;
            double nodeWeight4 = 0.0;
            short order = 3;
            // Order 3 fills indices 1 to 3 with −0.7746, 0 and +0.7746 and weights 5/9, 8/9 and
            // 5/9.
            GetGaussPoints(ref order, ref loadGaussPoints, ref loadGaussWeights);
            for (short i = 1; i <= 3; i++)
            {
                // xi comes from the outer index and eta from the inner; xiMinus and xiPlus are the
                // 1 ∓ xi factors shared by the four corner functions.
                double xi = loadGaussPoints[i];
                double weightXi = loadGaussWeights[i];
                double xiMinus = 1.0 - xi;
                double xiPlus = 1.0 + xi;
                for (short j = 1; j <= 3; j++)
                {
                    double eta = loadGaussPoints[j];
                    double weightEta = loadGaussWeights[j];
                    double etaMinus = 1.0 - eta;
                    double etaPlus = 1.0 + eta;
                    // Each value is 4 times a derivative of the bilinear map, for example dyDXi =
                    // 4·dX/dxi, built from edges 1→2 and 4→3 weighted by 1 ∓ eta; the dy and dz
                    // names refer to the X and Y coordinates.
                    double dyDXi = etaMinus * (AnalysisState.Links[element.Nodes[2]].X - AnalysisState.Links[element.Nodes[1]].X);
                    dyDXi += etaPlus * (AnalysisState.Links[element.Nodes[3]].X - AnalysisState.Links[element.Nodes[4]].X);
                    double dzDXi = etaMinus * (AnalysisState.Links[element.Nodes[2]].Y - AnalysisState.Links[element.Nodes[1]].Y);
                    dzDXi += etaPlus * (AnalysisState.Links[element.Nodes[3]].Y - AnalysisState.Links[element.Nodes[4]].Y);
                    double dyDEta = xiMinus * (AnalysisState.Links[element.Nodes[4]].X - AnalysisState.Links[element.Nodes[1]].X);
                    dyDEta += xiPlus * (AnalysisState.Links[element.Nodes[3]].X - AnalysisState.Links[element.Nodes[2]].X);
                    double dzDEta = xiMinus * (AnalysisState.Links[element.Nodes[4]].Y - AnalysisState.Links[element.Nodes[1]].Y);
                    dzDEta += xiPlus * (AnalysisState.Links[element.Nodes[3]].Y - AnalysisState.Links[element.Nodes[2]].Y);
                    // The product of two factor-4 derivatives carries 16, which 0.0625 removes.
                    // For the unit square dyDXi = dzDEta = 2 and the cross terms are 0, so detJ =
                    // 0.25.
                    double detJ = 0.0625 * ((dyDXi * dzDEta) - (dyDEta * dzDXi));
                    // 0.25·(1 ∓ xi)(1 ∓ eta) is node k's bilinear function, with node 1 at
                    // (−1,−1), node 2 at (+1,−1), node 3 at (+1,+1) and node 4 at (−1,+1). On the
                    // unit square each weight sums to 0.25, a quarter of the area, so a load of 10
                    // gives 2.5 per node.
                    nodeWeight1 += 0.25 * xiMinus * etaMinus * detJ * weightXi * weightEta;
                    nodeWeight2 += 0.25 * xiPlus * etaMinus * detJ * weightXi * weightEta;
                    nodeWeight3 += 0.25 * xiPlus * etaPlus * detJ * weightXi * weightEta;
                    nodeWeight4 += 0.25 * xiMinus * etaPlus * detJ * weightXi * weightEta;
                }
            }
            // A nonzero loads[1] sends each node's area share times the load to that node's first
            // degree of freedom; the next two branches do the same for the second and third.
            if (loads[1] != 0.0)
            {
                forces[1] = nodeWeight1 * loads[1];
                forces[4] = nodeWeight2 * loads[1];
                forces[7] = nodeWeight3 * loads[1];
                forces[10] = nodeWeight4 * loads[1];
            }
            if (loads[2] != 0.0)
            {
                forces[2] = nodeWeight1 * loads[2];
                forces[5] = nodeWeight2 * loads[2];
                forces[8] = nodeWeight3 * loads[2];
                forces[11] = nodeWeight4 * loads[2];
            }
            if (loads[3] != 0.0)
            {
                forces[3] = nodeWeight1 * loads[3];
                forces[6] = nodeWeight2 * loads[3];
                forces[9] = nodeWeight3 * loads[3];
                forces[12] = nodeWeight4 * loads[3];
            }
        }

        /// <summary>
        /// Writes Gauss–Legendre abscissas and weights on [−1, 1] for orders 2 to 10 into
        /// points[1..order] and weights[1..order]. Each branch sets only the negative half and any
        /// zero middle point, and the loop after them mirrors the rest. Both arrays need length at
        /// least order + 1, and for orders outside 2 to 10 no branch matches.
        /// </summary>
        public static void GetGaussPoints(ref short order, ref double[] points, ref double[] weights)
        {
            if (order == 2)
            {
                points[1] = -0.577350269189626;
                weights[1] = 1.0;
            }
            else if (order == 3)
            {
                points[1] = -0.774596669241483;
                points[2] = 0.0;
                weights[1] = 0.555555555555556;
                weights[2] = 0.888888888888889;
            }
            else if (order == 4)
            {
                points[1] = -0.861136311594053;
                points[2] = -0.339981043584856;
                weights[1] = 0.347854845137454;
                weights[2] = 0.652145154862546;
            }
            else if (order == 5)
            {
                points[1] = -0.906179845938664;
                points[2] = -0.538469310105683;
                points[3] = 0.0;
                weights[1] = 0.236926885056189;
                weights[2] = 0.478628670499366;
                weights[3] = 0.568888888888889;
            }
            else if (order == 6)
            {
                points[1] = -0.932469514203152;
                points[2] = -0.661209386466265;
                points[3] = -0.238619186083197;
                weights[1] = 0.17132449237917;
                weights[2] = 0.360761573048139;
                weights[3] = 0.467913934572691;
            }
            else if (order == 7)
            {
                points[1] = -0.949107912342759;
                points[2] = -0.741531185599394;
                points[3] = -0.405845151377397;
                points[4] = 0.0;
                weights[1] = 0.12948496616887;
                weights[2] = 0.279705391489277;
                weights[3] = 0.381830050505119;
                weights[4] = 0.417959183673469;
            }
            else if (order == 8)
            {
                points[1] = -0.960289856497536;
                points[2] = -0.796666477413627;
                points[3] = -0.525532409916329;
                points[4] = -0.18343464249565;
                weights[1] = 0.101228536290376;
                weights[2] = 0.222381034453374;
                weights[3] = 0.313706645877887;
                weights[4] = 0.362683783378362;
            }
            else if (order == 9)
            {
                points[1] = -0.968160239507626;
                points[2] = -0.836031107326636;
                points[3] = -0.61337143270059;
                points[4] = -0.324253423403809;
                points[5] = 0.0;
                weights[1] = 0.081274388361574;
                weights[2] = 0.180648160694857;
                weights[3] = 0.260610696402935;
                weights[4] = 0.312347077040003;
                weights[5] = 0.33023935500126;
            }
            else if (order == 10)
            {
                points[1] = -0.973906528517172;
                points[2] = -0.865063366688985;
                points[3] = -0.679409568299024;
                points[4] = -0.433395394129247;
                points[5] = -0.148874338981631;
                weights[1] = 0.066671344308688;
                weights[2] = 0.149451349150581;
                weights[3] = 0.219086362515982;
                weights[4] = 0.269266719309996;
                weights[5] = 0.295524224714753;
            }
            // Math.Round rounds halves to even here, which still covers each order. Order 3 gives
            // 1.5 → 2, so i = 1 sets points[3] = +0.7746 and i = 2 sets points[2] to −0.0, still
            // zero. Order 5 gives 2.5 → 2, so entries 5 and 4 are mirrored and points[3] keeps its
            // 0 from the branch.
            short half = checked((short)System.Math.Round(order / 2.0));
            for (short i = 1; i <= half; i++)
            {
                // mirror is the positive twin of index i, running from order down to order + 1 −
                // half.
                short mirror = checked((short)(order + 1 - i));
                points[mirror] = -points[i];
                weights[mirror] = weights[i];
            }
        }

        /// <summary>
        /// Fills the per-element edge and diagonal differences, the edge terms, the Gauss table of
        /// gaussOrder and the elasticity matrix, all of which BuildStrainMatrix and
        /// AssembleStiffnessMatrix read. zDiff[k] is Y of node k minus Y of the next node, while
        /// yDiff[k] is X of the next node minus X of node k. The diagonal entries are zDiff[5] = Y3
        /// − Y1, zDiff[6] = Y4 − Y2, yDiff[5] = X1 − X3 and yDiff[6] = X2 − X4.
        /// </summary>
        public static void SetupElementGeometry(ref short gaussOrder, ref AnalysisState.ElementRecord element)
        {
            zDiff[1] = AnalysisState.Links[element.Nodes[1]].Y - AnalysisState.Links[element.Nodes[2]].Y;
            zDiff[2] = AnalysisState.Links[element.Nodes[2]].Y - AnalysisState.Links[element.Nodes[3]].Y;
            zDiff[3] = AnalysisState.Links[element.Nodes[3]].Y - AnalysisState.Links[element.Nodes[4]].Y;
            zDiff[4] = AnalysisState.Links[element.Nodes[4]].Y - AnalysisState.Links[element.Nodes[1]].Y;
            zDiff[5] = AnalysisState.Links[element.Nodes[3]].Y - AnalysisState.Links[element.Nodes[1]].Y;
            zDiff[6] = AnalysisState.Links[element.Nodes[4]].Y - AnalysisState.Links[element.Nodes[2]].Y;
            yDiff[1] = AnalysisState.Links[element.Nodes[2]].X - AnalysisState.Links[element.Nodes[1]].X;
            yDiff[2] = AnalysisState.Links[element.Nodes[3]].X - AnalysisState.Links[element.Nodes[2]].X;
            yDiff[3] = AnalysisState.Links[element.Nodes[4]].X - AnalysisState.Links[element.Nodes[3]].X;
            yDiff[4] = AnalysisState.Links[element.Nodes[1]].X - AnalysisState.Links[element.Nodes[4]].X;
            yDiff[5] = AnalysisState.Links[element.Nodes[1]].X - AnalysisState.Links[element.Nodes[3]].X;
            yDiff[6] = AnalysisState.Links[element.Nodes[2]].X - AnalysisState.Links[element.Nodes[4]].X;
            // Consecutive nodes must be at different points, since each edge term divides by that
            // edge's squared length.
            ySix1 = 6.0 * yDiff[1] / (System.Math.Pow(zDiff[1], 2.0) + System.Math.Pow(yDiff[1], 2.0));
            ySix2 = 6.0 * yDiff[2] / (System.Math.Pow(zDiff[2], 2.0) + System.Math.Pow(yDiff[2], 2.0));
            ySix3 = 6.0 * yDiff[3] / (System.Math.Pow(zDiff[3], 2.0) + System.Math.Pow(yDiff[3], 2.0));
            ySix4 = 6.0 * yDiff[4] / (System.Math.Pow(zDiff[4], 2.0) + System.Math.Pow(yDiff[4], 2.0));
            zyThree1 = 3.0 * zDiff[1] * yDiff[1] / (System.Math.Pow(zDiff[1], 2.0) + System.Math.Pow(yDiff[1], 2.0));
            zyThree2 = 3.0 * zDiff[2] * yDiff[2] / (System.Math.Pow(zDiff[2], 2.0) + System.Math.Pow(yDiff[2], 2.0));
            zyThree3 = 3.0 * zDiff[3] * yDiff[3] / (System.Math.Pow(zDiff[3], 2.0) + System.Math.Pow(yDiff[3], 2.0));
            zyThree4 = 3.0 * zDiff[4] * yDiff[4] / (System.Math.Pow(zDiff[4], 2.0) + System.Math.Pow(yDiff[4], 2.0));
            zzThree1 = 3.0 * System.Math.Pow(zDiff[1], 2.0) / (System.Math.Pow(zDiff[1], 2.0) + System.Math.Pow(yDiff[1], 2.0));
            zzThree2 = 3.0 * System.Math.Pow(zDiff[2], 2.0) / (System.Math.Pow(zDiff[2], 2.0) + System.Math.Pow(yDiff[2], 2.0));
            zzThree3 = 3.0 * System.Math.Pow(zDiff[3], 2.0) / (System.Math.Pow(zDiff[3], 2.0) + System.Math.Pow(yDiff[3], 2.0));
            zzThree4 = 3.0 * System.Math.Pow(zDiff[4], 2.0) / (System.Math.Pow(zDiff[4], 2.0) + System.Math.Pow(yDiff[4], 2.0));
            yyThree1 = 3.0 * System.Math.Pow(yDiff[1], 2.0) / (System.Math.Pow(zDiff[1], 2.0) + System.Math.Pow(yDiff[1], 2.0));
            yyThree2 = 3.0 * System.Math.Pow(yDiff[2], 2.0) / (System.Math.Pow(zDiff[2], 2.0) + System.Math.Pow(yDiff[2], 2.0));
            yyThree3 = 3.0 * System.Math.Pow(yDiff[3], 2.0) / (System.Math.Pow(zDiff[3], 2.0) + System.Math.Pow(yDiff[3], 2.0));
            yyThree4 = 3.0 * System.Math.Pow(yDiff[4], 2.0) / (System.Math.Pow(zDiff[4], 2.0) + System.Math.Pow(yDiff[4], 2.0));
            zSix1 = 6.0 * zDiff[1] / (System.Math.Pow(zDiff[1], 2.0) + System.Math.Pow(yDiff[1], 2.0));
            zSix2 = 6.0 * zDiff[2] / (System.Math.Pow(zDiff[2], 2.0) + System.Math.Pow(yDiff[2], 2.0));
            zSix3 = 6.0 * zDiff[3] / (System.Math.Pow(zDiff[3], 2.0) + System.Math.Pow(yDiff[3], 2.0));
            zSix4 = 6.0 * zDiff[4] / (System.Math.Pow(zDiff[4], 2.0) + System.Math.Pow(yDiff[4], 2.0));
            // gaussOrder must lie in 2 to 9 for its table to fit gaussPoints, which starts at
            // index 1 in an array of length 10.
            GetGaussPoints(ref gaussOrder, ref gaussPoints, ref gaussWeights);
            // Clearing the 3x3 block first keeps entries [1,3], [2,3], [3,1] and [3,2] at zero
            // whatever an earlier element left there.
            for (short row = 1; row <= 3; row++)
            {
                for (short col = 1; col <= 3; col++)
                {
                    elasticity[row, col] = 0.0;
                }
            }
            elasticity[1, 1] = 1.0;
            elasticity[2, 2] = 1.0;
            // PoissonRatio goes in as Poisson's ratio in a plane-stress matrix with no modulus: [[1, nu,
            // 0], [nu, 1, 0], [0, 0, (1-nu)/2]].
            elasticity[1, 2] = element.PoissonRatio;
            elasticity[2, 1] = element.PoissonRatio;
            elasticity[3, 3] = (1.0 - element.PoissonRatio) / 2.0;
        }

        /// <summary>
        /// Writes rows 1 and 2 of strainMatrix with slopes of the twelve Hermite functions at (xi,
        /// eta), mapping the point to [0, 1] as u = (eta + 1)/2 and v = (xi + 1)/2. Row 1 is built
        /// from u-derivatives such as 6u² − 6u, the slope of 2u³ − 3u² + 1, and row 2 from the
        /// matching v-derivatives. Several entries divide by elementWidth or elementHeight, which
        /// AssembleMassTerms sets first; row 3 is left as it was.
        /// </summary>
        public static void EvaluateShapeDerivatives(ref double xi, ref double eta)
        {
            double u = 0.5 * (eta + 1.0);
            double u2 = u * u;
            double u3 = u2 * u;
            double v = 0.5 * (xi + 1.0);
            double v2 = v * v;
            double v3 = v2 * v;
            double uWidth = u * elementWidth;
            double vHeight = v * elementHeight;
            // At the centre xi = eta = 0, u = v = 0.5, so this is (1.5 − 3)·(0.25 − 0.75 +
            // 1)/elementWidth = −0.75/elementWidth.
            strainMatrix[1, 1] = (6.0 * u2 - 6.0 * u) * (2.0 * v3 - 3.0 * v2 + 1.0) / elementWidth;
            strainMatrix[1, 2] = (0.0 - (v2 - 2.0 * v + 1.0)) * vHeight / elementWidth;
            strainMatrix[1, 3] = (0.0 - (3.0 * u2 - 4.0 * u + 1.0)) * (1.0 - v);
            strainMatrix[1, 4] = (6.0 * u - 6.0 * u2) * (2.0 * v3 - 3.0 * v2 + 1.0) / elementWidth;
            // In row 1, columns 5, 10 and 11 are negated copies of columns 2, 7 and 8, so each
            // copy must come after its source line.
            strainMatrix[1, 5] = 0.0 - strainMatrix[1, 2];
            strainMatrix[1, 6] = (0.0 - (3.0 * u2 - 2.0 * u)) * (1.0 - v);
            strainMatrix[1, 7] = (-6.0 * u2 + 6.0 * u) * ((0.0 - (2.0 * v3)) + 3.0 * v2) / elementWidth;
            strainMatrix[1, 8] = (v2 - v) * vHeight / elementWidth;
            strainMatrix[1, 9] = (0.0 - (3.0 * u2 - 2.0 * u)) * v;
            strainMatrix[1, 10] = 0.0 - strainMatrix[1, 7];
            strainMatrix[1, 11] = 0.0 - strainMatrix[1, 8];
            strainMatrix[1, 12] = (0.0 - (3.0 * u2 - 4.0 * u + 1.0)) * v;
            strainMatrix[2, 1] = (2.0 * u3 - 3.0 * u2 + 1.0) * (6.0 * v2 - 6.0 * v) / elementHeight;
            strainMatrix[2, 2] = (1.0 - u) * (3.0 * v2 - 4.0 * v + 1.0);
            strainMatrix[2, 3] = (u2 - 2.0 * u + 1.0) * uWidth / elementHeight;
            strainMatrix[2, 4] = (0.0 - (2.0 * u3 - 3.0 * u2)) * (6.0 * v2 - 6.0 * v) / elementHeight;
            strainMatrix[2, 5] = u * (3.0 * v2 - 4.0 * v + 1.0);
            strainMatrix[2, 6] = (u2 - u) * uWidth / elementHeight;
            // In row 2, columns 7 and 10 are negated copies of columns 4 and 1, while columns 9
            // and 12 are computed directly as the negatives of columns 6 and 3.
            strainMatrix[2, 7] = 0.0 - strainMatrix[2, 4];
            strainMatrix[2, 8] = u * (3.0 * v2 - 2.0 * v);
            strainMatrix[2, 9] = 0.0 - (u2 - u) * uWidth / elementHeight;
            strainMatrix[2, 10] = 0.0 - strainMatrix[2, 1];
            strainMatrix[2, 11] = (1.0 - u) * (3.0 * v2 - 2.0 * v);
            strainMatrix[2, 12] = 0.0 - (u2 - 2.0 * u + 1.0) * uWidth / elementHeight;
        }

        /// <summary>
        /// Builds the 2x2 Jacobian of the bilinear map at (xi, eta) from the differences left by
        /// SetupElementGeometry and stores its determinant in jacobianDet. It then inverts the
        /// matrix through its adjugate and sets globalGrad = inverseJacobian · localGrad for
        /// columns 1 to 9, turning xi/eta derivatives into X/Y derivatives. localGrad must already
        /// hold this point's values, and jacobianDet must be nonzero.
        /// </summary>
        public static void ComputeCoefficientTransform(ref double xi, ref double eta)
        {
            // jacobian[1,1] is dX/dxi = ¼[(1−eta)(X2−X1) + (1+eta)(X3−X4)], rewritten with
            // yDiff[1] = X2−X1 and yDiff[3] = X4−X3; the zDiff entries follow the same form with
            // that array's opposite direction. For the unit square the matrix is 0.5·I, so
            // jacobianDet = 0.25 and the inverse is 2·I.
            jacobian[1, 1] = 0.25 * (yDiff[1] - yDiff[3] - eta * (yDiff[1] + yDiff[3]));
            jacobian[1, 2] = 0.25 * (zDiff[3] - zDiff[1] + eta * (zDiff[3] + zDiff[1]));
            jacobian[2, 1] = 0.25 * (yDiff[2] - yDiff[4] + xi * (yDiff[2] + yDiff[4]));
            jacobian[2, 2] = 0.25 * (zDiff[4] - zDiff[2] - xi * (zDiff[4] + zDiff[2]));
            jacobianDet = jacobian[1, 1] * jacobian[2, 2] - jacobian[1, 2] * jacobian[2, 1];
            inverseJacobian[1, 1] = jacobian[2, 2] / jacobianDet;
            inverseJacobian[2, 2] = jacobian[1, 1] / jacobianDet;
            inverseJacobian[1, 2] = (0.0 - jacobian[1, 2]) / jacobianDet;
            inverseJacobian[2, 1] = (0.0 - jacobian[2, 1]) / jacobianDet;
            // Each entry is reset before summing so values from an earlier point do not carry
            // over; row 3 of globalGrad is not touched.
            for (short row = 1; row <= 2; row++)
            {
                for (short col = 1; col <= 9; col++)
                {
                    globalGrad[row, col] = 0.0;
                    for (short k = 1; k <= 2; k++)
                    {
                        globalGrad[row, col] += inverseJacobian[row, k] * localGrad[k, col];
                    }
                }
            }
        }

        /// <summary>
        /// Integrates products of the slopes (first derivatives) of the rectangle Hermite functions
        /// with 3x3 Gauss points. It fills three packed upper-triangle sets of 78 entries: the y-y,
        /// z-z and symmetrised mixed products. Width and height come from the 1-3 diagonal, so the
        /// element is assumed to be an axis-aligned rectangle.
        /// </summary>
        public static void AssembleMassTerms(ref AnalysisState.ElementRecord element, ref ElementVector termsY, ref ElementVector termsZ, ref ElementVector termsMixed)
        {
            // Clears entries in the same i ≤ j order the accumulation loop below walks, so each
            // index names the same pair in both loops.
            short index = 0;
            for (short i = 1; i <= 12; i++)
            {
                for (short j = i; j <= 12; j++)
                {
                    index++;
                    termsY.Values[index] = 0.0;
                    termsZ.Values[index] = 0.0;
                    termsMixed.Values[index] = 0.0;
                }
            }

            short order = 3;
            // This overwrites the shared gaussPoints table with order 3, replacing any table of
            // another order that SetupElementGeometry left there.
            GetGaussPoints(ref order, ref gaussPoints, ref gaussWeights);
            // Width and height are set before the loop because EvaluateShapeDerivatives divides by
            // them at every point.
            elementHeight = System.Math.Abs(AnalysisState.Links[element.Nodes[3]].Y - AnalysisState.Links[element.Nodes[1]].Y);
            elementWidth = System.Math.Abs(AnalysisState.Links[element.Nodes[3]].X - AnalysisState.Links[element.Nodes[1]].X);
            double area = elementWidth * elementHeight;
            for (short m = 1; m <= order; m++)
            {
                for (short n = 1; n <= order; n++)
                {
                    double xi = gaussPoints[m];
                    double eta = gaussPoints[n];
                    EvaluateShapeDerivatives(ref xi, ref eta);
                    // For an axis-aligned rectangle the Jacobian determinant is area/4 everywhere,
                    // so factor is that times both weights. Over the 3x3 points the weight
                    // products total 4, so the factors sum to the area.
                    double factor = 0.25 * area * gaussWeights[m] * gaussWeights[n];
                    index = 0;
                    for (short i = 1; i <= 12; i++)
                    {
                        for (short j = i; j <= 12; j++)
                        {
                            index++;
                            termsY.Values[index] += strainMatrix[1, i] * strainMatrix[1, j] * factor;
                            termsZ.Values[index] += strainMatrix[2, i] * strainMatrix[2, j] * factor;
                            // Adding both orders of the mixed product keeps termsMixed symmetric
                            // although only i ≤ j is stored; on the diagonal i = j the product is
                            // counted twice.
                            termsMixed.Values[index] += strainMatrix[1, i] * strainMatrix[2, j] * factor;
                            termsMixed.Values[index] += strainMatrix[2, i] * strainMatrix[1, j] * factor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills localGrad at (xi, eta), with row 1 holding the xi-derivatives and row 2 the
        /// eta-derivatives that ComputeCoefficientTransform maps through the inverse Jacobian; the
        /// parameters come in (eta, xi) order. At the centre, row 1 is zero except 0.5 in column 6
        /// and −0.5 in column 8, and row 2 is zero except −0.5 in column 5 and 0.5 in column 7.
        /// </summary>
        public static void EvaluateShapeFunctions(ref double eta, ref double xi)
        {
            localGrad[1, 1] = xi / 6.0 + eta / 4.0 - xi * eta / 2.0 - eta * eta / 4.0;
            localGrad[1, 5] = 0.0 - xi / 3.0 + xi * eta;
            localGrad[1, 2] = xi / 6.0 - eta / 4.0 - xi * eta / 2.0 + eta * eta / 4.0;
            localGrad[1, 6] = 0.5 + 2.0 * xi / 3.0 - eta * eta / 2.0;
            localGrad[1, 3] = xi / 6.0 + eta / 4.0 + xi * eta / 2.0 + eta * eta / 4.0;
            localGrad[1, 7] = 0.0 - xi / 3.0 - xi * eta;
            localGrad[1, 4] = xi / 6.0 - eta / 4.0 + xi * eta / 2.0 - eta * eta / 4.0;
            localGrad[1, 8] = -0.5 + 2.0 * xi / 3.0 + eta * eta / 2.0;
            localGrad[1, 9] = -4.0 * xi / 3.0;
            localGrad[2, 1] = xi / 4.0 + eta / 6.0 - xi * xi / 4.0 - xi * eta / 2.0;
            localGrad[2, 5] = -0.5 + 2.0 * eta / 3.0 + xi * xi / 2.0;
            localGrad[2, 2] = 0.0 - xi / 4.0 + eta / 6.0 - xi * xi / 4.0 + xi * eta / 2.0;
            localGrad[2, 6] = 0.0 - eta / 3.0 - xi * eta;
            localGrad[2, 3] = xi / 4.0 + eta / 6.0 + xi * xi / 4.0 + xi * eta / 2.0;
            localGrad[2, 7] = 0.5 + 2.0 * eta / 3.0 - xi * xi / 2.0;
            localGrad[2, 4] = 0.0 - xi / 4.0 + eta / 6.0 + xi * xi / 4.0 - xi * eta / 2.0;
            localGrad[2, 8] = 0.0 - eta / 3.0 + xi * eta;
            localGrad[2, 9] = -4.0 * eta / 3.0;
        }

        /// <summary>
        /// Builds the 12x12 element stiffness at 3x3 Gauss points and packs the upper triangle row
        /// by row into stiffness.Values: 78 entries, where (1,1) is index 1, (1,12) is index 12 and
        /// (2,2) is index 13. It also fills stressRecovery with the area-averaged stress matrix,
        /// negated. The elasticity matrix has no modulus or thickness factor, so results are per
        /// unit of those.
        /// </summary>
        public static void AssembleStiffnessMatrix(ref AnalysisState.ElementRecord element, ref ElementVector stiffness, ref ElementMatrix stressRecovery)
        {
            // Sums jacobianDet times the Gauss weights, which ends as the element area (1 for the
            // unit square: 0.25 × 4) and divides stressRecovery at the end.
            double totalArea = 0.0;
            short index = 0;
            for (short i = 1; i <= 12; i++)
            {
                for (short j = i; j <= 12; j++)
                {
                    index++;
                    stiffness.Values[index] = 0.0;
                }
                // The three stressRecovery rows of column i are cleared in the same pass as the
                // packed row i.
                for (short k = 1; k <= 3; k++)
                {
                    stressRecovery.Values[k, i] = 0.0;
                }
            }

            short order = 3;
            // Supplies the edge terms, the order-3 table in gaussPoints and the elasticity matrix
            // that the loop reads.
            SetupElementGeometry(ref order, ref element);
            for (short m = 1; m <= order; m++)
            {
                for (short n = 1; n <= order; n++)
                {
                    double xi = gaussPoints[m];
                    double eta = gaussPoints[n];
                    BuildStrainMatrix(ref xi, ref eta);
                    // jacobianDet was set for this point inside BuildStrainMatrix through
                    // ComputeCoefficientTransform, so this line must follow that call.
                    double weight = jacobianDet * gaussWeights[m] * gaussWeights[n];
                    totalArea += weight;
                    for (short row = 1; row <= 3; row++)
                    {
                        // For each node's second and third columns (2-3, 5-6, 8-9, 11-12), the
                        // second is negated and then the two are swapped, turning (a, b) into (b,
                        // −a). This runs before the stress and stiffness products so both use the
                        // reordered columns.
                        for (short col = 2; col <= 11; col += 3)
                        {
                            strainMatrix[row, col] = -strainMatrix[row, col];
                        }
                        for (short col = 2; col <= 11; col += 3)
                        {
                            double swap = strainMatrix[row, col];
                            strainMatrix[row, col] = strainMatrix[row, col + 1];
                            strainMatrix[row, col + 1] = swap;
                        }
                    }
                    // Only the nonzero entries of elasticity enter: stress rows 1 and 2 couple
                    // strain rows 1 and 2, and stress row 3 scales strain row 3.
                    for (short col = 1; col <= 12; col++)
                    {
                        stressMatrix[1, col] = elasticity[1, 1] * strainMatrix[1, col] + elasticity[1, 2] * strainMatrix[2, col];
                        stressMatrix[2, col] = elasticity[2, 1] * strainMatrix[1, col] + elasticity[2, 2] * strainMatrix[2, col];
                        stressMatrix[3, col] = elasticity[3, 3] * strainMatrix[3, col];
                    }
                    for (short col = 1; col <= 12; col++)
                    {
                        for (short row = 1; row <= 3; row++)
                        {
                            // Subtracting builds the negated weighted sum, which the final loop
                            // divides by totalArea.
                            stressRecovery.Values[row, col] = stressRecovery.Values[row, col] - stressMatrix[row, col] * weight;
                        }
                    }
                    index = 0;
                    for (short i = 1; i <= 12; i++)
                    {
                        for (short j = i; j <= 12; j++)
                        {
                            index++;
                            for (short p = 1; p <= 3; p++)
                            {
                                // Upper-triangle entry (i, j) is strainMatrix column i dotted with
                                // stressMatrix column j over rows 1 to 3, scaled by this point's
                                // weight.
                                stiffness.Values[index] += strainMatrix[p, i] * stressMatrix[p, j] * weight;
                            }
                        }
                    }
                }
            }
            // The element must have nonzero area, since totalArea is the divisor here.
            for (short col = 1; col <= 12; col++)
            {
                for (short row = 1; row <= 3; row++)
                {
                    stressRecovery.Values[row, col] = stressRecovery.Values[row, col] / totalArea;
                }
            }
        }

        /// <summary>
        /// Changes nothing; its parameters match IntegrateNodalForces, with element, loads and
        /// forces all passed by reference.
        /// </summary>
        public static void NoOpUpdate(ref AnalysisState.ElementRecord element, ref double[] loads, ref double[] forces)
        {
        }
    }
}
