/*
 * Builds 6×6 element matrices for two-node members and turns them into global stiffness matrices
 * and local end forces. There are two variants: an in-plane frame member (axial, transverse,
 * bending) and an out-of-plane member (transverse, torsion, bending) with an axial-force geometric
 * term. In each variant, a rotation routine reads both end coordinates from AnalysisState.Links,
 * returns the length and fills the shared _transform. A builder then writes the local stiffness
 * into the shared _workMatrix, and the transform and force routines combine the two. All arrays
 * are used 1-based with index 0 left unused. Because the static scratch arrays are overwritten by
 * every call, calls must not run concurrently.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;

namespace FeaAnalysis
{
    [StandardModule]
    internal sealed class FrameElementMatrices
    {
        /// <summary>
        /// Holds the 6×6 rotation T last written by ComputeRotationMatrix or ComputeBeamRotation;
        /// each public routine that reads it calls one of those first.
        /// </summary>
        private static double[,] _transform = new double[7, 7];
        /// <summary>
        /// Scratch for one load case's local-axis displacement vector in the force routines.
        /// </summary>
        private static double[] _workVector = new double[7];
        /// <summary>
        /// Scratch for the local stiffness, then for the Tᵀ·K·T product; after a transform call it
        /// holds the global matrix, not the local one.
        /// </summary>
        private static double[,] _workMatrix = new double[7, 7];

        /// <summary>
        /// Fills stiffness with the local elastic stiffness of a 2D frame member in end-1 (axial,
        /// transverse, rotation) then end-2 order. It uses effective area Area·AreaFactor and
        /// inertia Inertia·InertiaFactor, and clears every entry first, so earlier content is
        /// discarded.
        /// </summary>
        public static void BuildElasticStiffness(ref AnalysisState.StiffenerRecord element, ref double length, ref double[,] stiffness)
        {
            int i = 1;
            do
            {
                int j = 1;
                do
                {
                    stiffness[i, j] = 0.0;
                    j = checked(j + 1);
                }
                while (j <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);

            // Only the lower triangle is written below and the final loop mirrors it. Example:
            // E=200, A=1, L=2 gives stiffness[1,1]=100 and stiffness[4,1]=-100.
            double area;
            double inertia = (element.Inertia * element.InertiaFactor);
            area = element.Area * element.AreaFactor;
            stiffness[1, 1] = (element.ElasticModulus * area / length);
            stiffness[4, 1] = -stiffness[1, 1];
            // Bending terms follow the 12EI/L³, 6EI/L², 4EI/L, 2EI/L pattern; with E·I=8 and L=2
            // these are 12, 12, 16 and 8.
            stiffness[2, 2] = 12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0);
            stiffness[3, 2] = 6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0);
            stiffness[5, 2] = -12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0);
            stiffness[6, 2] = 6E+0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0);
            stiffness[3, 3] = 4.0 * element.ElasticModulus * inertia / length;
            stiffness[5, 3] = -6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0);
            stiffness[6, 3] = 2E+0 * element.ElasticModulus * inertia / length;
            stiffness[4, 4] = stiffness[1, 1];
            stiffness[5, 5] = 12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0);
            stiffness[6, 5] = -6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0);
            stiffness[6, 6] = 4.0 * element.ElasticModulus * inertia / length;
            // Copies each lower entry [k,m] to [m,k] so the result is symmetric; this relies on
            // the whole lower triangle having been written above.
            int m = 1;
            do
            {
                int k = checked(m + 1);
                while (k <= 6)
                {
                    stiffness[m, k] = stiffness[k, m];
                    k = checked(k + 1);
                }
                m = checked(m + 1);
            }
            while (m <= 6);
        }

        /// <summary>
        /// Overwrites matrix with the global stiffness Tᵀ·K·T of the frame member, taking T and the
        /// length from ComputeRotationMatrix and K from BuildElasticStiffness. Because matrix is
        /// also used as scratch for Tᵀ·K, it must be a different array from _workMatrix.
        /// </summary>
        public static void TransformToGlobal(ref AnalysisState.StiffenerRecord element, ref double[,] matrix)
        {
            double length = 0d;
            ComputeRotationMatrix(ref element, ref length);
            BuildElasticStiffness(ref element, ref length, ref _workMatrix);

            // First product: matrix = Tᵀ·K. Reading _transform[l,i] by column gives the transpose
            // without building it.
            int i = 1;
            do
            {
                int k = 1;
                do
                {
                    matrix[i, k] = 0.0;
                    short l = 1;
                    do
                    {
                        matrix[i, k] += _transform[l, i] * _workMatrix[l, k];
                        l = checked((short)(l + 1));
                    }
                    while (l <= 6);
                    k = checked(k + 1);
                }
                while (k <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);

            // Second product: _workMatrix = (Tᵀ·K)·T. K is no longer needed at this point, so its
            // storage is reused.
            i = 1;
            do
            {
                int k = 1;
                do
                {
                    _workMatrix[i, k] = 0.0;
                    short l = 1;
                    do
                    {
                        _workMatrix[i, k] += matrix[i, l] * _transform[l, k];
                        l = checked((short)(l + 1));
                    }
                    while (l <= 6);
                    k = checked(k + 1);
                }
                while (k <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);

            // Copies the result back, leaving the same global matrix in both matrix and
            // _workMatrix.
            i = 1;
            do
            {
                int l = 1;
                do
                {
                    matrix[i, l] = _workMatrix[i, l];
                    l = checked(l + 1);
                }
                while (l <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);
        }

        /// <summary>
        /// Computes local end forces of the frame member for load cases
        /// 1..AnalysisState.LoadCombinationCount. Results go to forces[end, component, case], with
        /// end 1 or 2 and component 1..3 in local DOF order. The input displacements[dof, case]
        /// holds the six global end displacements of each case.
        /// </summary>
        public static void AccumulateElementForces(ref AnalysisState.StiffenerRecord element, ref double[,,] forces, ref double[,] displacements)
        {
            double length = 0d;
            ComputeRotationMatrix(ref element, ref length);
            BuildElasticStiffness(ref element, ref length, ref _workMatrix);

            // Every case is cleared first because the loop below only adds into forces.
            short count = AnalysisState.LoadCombinationCount;
            for (short loadCase = 1; loadCase <= count; loadCase = checked((short)(loadCase + 1)))
            {
                int m = 1;
                do
                {
                    int k = 1;
                    do
                    {
                        forces[k, m, loadCase] = 0d;
                        k = checked(k + 1);
                    }
                    while (k <= 2);
                    m = checked(m + 1);
                }
                while (m <= 3);
            }

            count = AnalysisState.LoadCombinationCount;
            for (short loadCase = 1; loadCase <= count; loadCase = checked((short)(loadCase + 1)))
            {
                // Local displacements u = T·d for this case. With the member along +X, T is the
                // identity and u equals the global values.
                int l = 1;
                do
                {
                    _workVector[l] = 0.0;
                    int k = 1;
                    do
                    {
                        _workVector[l] += _transform[l, k] * displacements[k, loadCase];
                        k = checked(k + 1);
                    }
                    while (k <= 6);
                    l = checked(l + 1);
                }
                while (l <= 6);

                // Rows 1..3 of K·u give the end-1 actions and rows 4..6 the end-2 actions.
                l = 1;
                do
                {
                    int k = 1;
                    do
                    {
                        forces[1, l, loadCase] += _workMatrix[l, k] * _workVector[k];
                        forces[2, l, loadCase] += _workMatrix[checked(l + 3), k] * _workVector[k];
                        k = checked(k + 1);
                    }
                    while (k <= 6);
                    l = checked(l + 1);
                }
                while (l <= 3);
                // Flips end-1 axial, end-2 transverse and end-1 moment, so these three are stored
                // with the opposite sign to K·u; the other three keep the sign of K·u.
                forces[1, 1, loadCase] = -forces[1, 1, loadCase];
                forces[2, 2, loadCase] = -forces[2, 2, loadCase];
                forces[1, 3, loadCase] = -forces[1, 3, loadCase];
            }
        }

        /// <summary>
        /// Returns the member length through length and sets _transform to a block-diagonal
        /// rotation. Each end's block is [[c, s, 0], [−s, c, 0], [0, 0, 1]], with c and s the
        /// direction cosines of node 2 minus node 1. Example: nodes at (0,0) and (3,4) give length
        /// 5, c=0.6 and s=0.8. Coincident nodes give length 0 and NaN cosines.
        /// </summary>
        public static void ComputeRotationMatrix(ref AnalysisState.StiffenerRecord element, ref double length)
        {
            double dy = AnalysisState.Links[element.Nodes[2]].X - AnalysisState.Links[element.Nodes[1]].X;
            double dz = AnalysisState.Links[element.Nodes[2]].Y - AnalysisState.Links[element.Nodes[1]].Y;
            length = Math.Sqrt(dy * dy + dz * dz);
            dy /= length;
            dz /= length;
            // All 36 entries are cleared so no term left by the other rotation routine survives.
            checked
            {
                short i = 1;
                do
                {
                    short j = 1;
                    do
                    {
                        _transform[i, j] = 0.0;
                        j = (short)(j + 1);
                    }
                    while (j <= 6);
                    i = (short)(i + 1);
                }
                while (i <= 6);
                _transform[1, 1] = dy;
                _transform[1, 2] = dz;
                _transform[2, 1] = -dz;
                _transform[2, 2] = dy;
                _transform[3, 3] = 1.0;
                _transform[4, 4] = dy;
                _transform[4, 5] = dz;
                _transform[5, 4] = -dz;
                _transform[5, 5] = dy;
                _transform[6, 6] = 1.0;
            }
        }

        /// <summary>
        /// Fills stiffness with the local matrix of an out-of-plane member whose DOFs per end are
        /// transverse displacement, torsional rotation and bending rotation. A geometric term for
        /// axialForce is added to the bending entries. Bending uses
        /// WeakAxisInertia·WeakAxisInertiaFactor and torsion uses TorsionConstant·TorsionFactor.
        /// Entries are cleared first and the lower triangle is mirrored at the end.
        /// </summary>
        public static void BuildGeometricStiffness(ref double axialForce, ref AnalysisState.StiffenerRecord element, ref double length, ref double[,] stiffness)
        {
            checked
            {
                int i = 1;
                do
                {
                    int j = 1;
                    do
                    {
                        stiffness[i, j] = 0.0;
                        j = j + 1;
                    }
                    while (j <= 6);
                    i = i + 1;
                }
                while (i <= 6);
                double torsion = element.TorsionConstant * element.TorsionFactor;
                double inertia = element.WeakAxisInertia * element.WeakAxisInertiaFactor;
                // G = E/(2(1+ν)); for example, E=260 and ν=0.3 give G=100.
                double shearModulus = 0.5 * element.ElasticModulus / (1f + element.PoissonRatio);
                // The factor P/(30L) multiplies 36, 3L, 4L² and −L² below. Example: axialForce=30
                // and length=1 give 1, adding 36 to [1,1], 4 to [3,3] and −1 to [6,3]. An
                // axialForce of 0 leaves only the elastic terms.
                double geometric = axialForce / (30d * length);
                stiffness[1, 1] = 12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0) + geometric * 36d;
                stiffness[3, 1] = -6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0) - geometric * 3d * length;
                stiffness[4, 1] = -12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0) - geometric * 36d;
                stiffness[6, 1] = -6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0) - geometric * 3d * length;
                // Torsion couples only DOFs 2 and 5 and carries no geometric term.
                stiffness[2, 2] = shearModulus * torsion / length;
                stiffness[5, 2] = -stiffness[2, 2];
                stiffness[3, 3] = 4.0 * element.ElasticModulus * inertia / length + geometric * 4d * Math.Pow(length, 2.0);
                stiffness[4, 3] = 6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0) + geometric * 3 * length;
                stiffness[6, 3] = 2.0 * element.ElasticModulus * inertia / length - geometric * Math.Pow(length, 2.0);
                stiffness[4, 4] = 12.0 * element.ElasticModulus * inertia / Math.Pow(length, 3.0) + geometric * 36.0;
                stiffness[6, 4] = 6.0 * element.ElasticModulus * inertia / Math.Pow(length, 2.0) + geometric * 3 * length;
                stiffness[5, 5] = shearModulus * torsion / length;
                stiffness[6, 6] = 4.0 * element.ElasticModulus * inertia / length + geometric * 4.0 * Math.Pow(length, 2.0);
                // Mirrors the lower triangle into the upper one, as in BuildElasticStiffness.
                int k = 1;
                do
                {
                    int l = k + 1;
                    while (l <= 6)
                    {
                        stiffness[k, l] = stiffness[l, k];
                        l = l + 1;
                    }
                    k = k + 1;
                }
                while (k <= 6);
            }
        }

        /// <summary>
        /// Applies the same Tᵀ·K·T procedure as TransformToGlobal, but with ComputeBeamRotation and
        /// BuildGeometricStiffness for the given axialForce. The matrix argument is overwritten,
        /// not added to, and doubles as scratch, so it must not be _workMatrix.
        /// </summary>
        public static void AddGlobalStiffness(ref double axialForce, ref AnalysisState.StiffenerRecord element, ref double[,] matrix)
        {
            double length = 0.0;
            ComputeBeamRotation(ref element, ref length);
            BuildGeometricStiffness(ref axialForce, ref element, ref length, ref _workMatrix);

            // The three passes work as in TransformToGlobal: Tᵀ·K goes into matrix, the product
            // with T goes into _workMatrix, and the result is copied back.
            int i = 1;
            do
            {
                int k = 1;
                do
                {
                    matrix[i, k] = 0.0;
                    short l = 1;
                    do
                    {
                        matrix[i, k] += _transform[l, i] * _workMatrix[l, k];
                        l = checked((short)(l + 1));
                    }
                    while (l <= 6);
                    k = checked(k + 1);
                }
                while (k <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);

            i = 1;
            do
            {
                int k = 1;
                do
                {
                    _workMatrix[i, k] = 0.0;
                    short l = 1;
                    do
                    {
                        _workMatrix[i, k] += matrix[i, l] * _transform[l, k];
                        l = checked((short)(l + 1));
                    }
                    while (l <= 6);
                    k = checked(k + 1);
                }
                while (k <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);

            i = 1;
            do
            {
                int k = 1;
                do
                {
                    matrix[i, k] = _workMatrix[i, k];
                    k = checked(k + 1);
                }
                while (k <= 6);
                i = checked(i + 1);
            }
            while (i <= 6);
        }

        /// <summary>
        /// Computes local end forces of the out-of-plane member under axialForce for load cases
        /// 1..caseCount, rather than the shared count. The layout of forces and displacements
        /// matches AccumulateElementForces. A caseCount of 0 or less leaves forces untouched.
        /// </summary>
        public static void AccumulateLoadCases(ref double axialForce, ref AnalysisState.StiffenerRecord element, ref double[,,] forces, ref double[,] displacements, short caseCount)
        {
            double length = 0.0;
            ComputeBeamRotation(ref element, ref length);
            BuildGeometricStiffness(ref axialForce, ref element, ref length, ref _workMatrix);

            // Clears each case before accumulating, since the loop below only adds.
            for (short loadCase = 1; loadCase <= caseCount; loadCase = checked((short)(loadCase + 1)))
            {
                int m = 1;
                do
                {
                    int k = 1;
                    do
                    {
                        forces[k, m, loadCase] = 0d;
                        k = checked(k + 1);
                    }
                    while (k <= 2);
                    m = checked(m + 1);
                }
                while (m <= 3);
            }

            // Computes u = T·d, then sends rows 1..3 and 4..6 of K·u to ends 1 and 2.
            for (short loadCase = 1; loadCase <= caseCount; loadCase = checked((short)(loadCase + 1)))
            {
                int l = 1;
                do
                {
                    _workVector[l] = 0.0;
                    int k = 1;
                    do
                    {
                        _workVector[l] += _transform[l, k] * displacements[k, loadCase];
                        k = checked(k + 1);
                    }
                    while (k <= 6);
                    l = checked(l + 1);
                }
                while (l <= 6);

                l = 1;
                do
                {
                    int k = 1;
                    do
                    {
                        forces[1, l, loadCase] += _workMatrix[l, k] * _workVector[k];
                        forces[2, l, loadCase] += _workMatrix[checked(l + 3), k] * _workVector[k];
                        k = checked(k + 1);
                    }
                    while (k <= 6);
                    l = checked(l + 1);
                }
                while (l <= 3);
                // All three end-2 components are negated here, while end 1 keeps the sign of K·u,
                // which differs from the frame routine.
                forces[2, 1, loadCase] = -forces[2, 1, loadCase];
                forces[2, 2, loadCase] = -forces[2, 2, loadCase];
                forces[2, 3, loadCase] = -forces[2, 3, loadCase];
            }
        }

        /// <summary>
        /// Computes the length as ComputeRotationMatrix does, but rotates DOFs 2–3 and 5–6 (the two
        /// rotations) while DOFs 1 and 4 pass through with 1. Example: nodes (0,0) and (0,2) give
        /// length 2, c=0 and s=1, so _transform[2,3]=1 and _transform[3,2]=−1.
        /// </summary>
        public static void ComputeBeamRotation(ref AnalysisState.StiffenerRecord element, ref double length)
        {
            double dy = AnalysisState.Links[element.Nodes[2]].X - AnalysisState.Links[element.Nodes[1]].X;
            double dz = AnalysisState.Links[element.Nodes[2]].Y - AnalysisState.Links[element.Nodes[1]].Y;
            length = Math.Sqrt(dy * dy + dz * dz);
            dy /= length;
            dz /= length;
            // Clears the whole matrix, since the frame rotation fills different entries that would
            // otherwise remain.
            checked
            {
                short i = 1;
                do
                {
                    short j = 1;
                    do
                    {
                        _transform[i, j] = 0.0;
                        j = (short)(j + 1);
                    }
                    while (j <= 6);
                    i = (short)(i + 1);
                }
                while (i <= 6);
                _transform[2, 2] = dy;
                _transform[2, 3] = dz;
                _transform[3, 2] = -dz;
                _transform[3, 3] = dy;
                _transform[1, 1] = 1.0;
                _transform[5, 5] = dy;
                _transform[5, 6] = dz;
                _transform[6, 5] = -dz;
                _transform[6, 6] = dy;
                _transform[4, 4] = 1.0;
            }
        }
    }
}
