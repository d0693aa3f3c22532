using System;
using FeaAnalysis;

namespace DesignAnalysis
{
	/// <summary>
	/// The analysis results as the ACI 318-14 design modules read them from DesignState2.solver
	/// (also reached as forceTable). Each call returns 1 on error and 0 otherwise, as
	/// the solver does.
	/// </summary>
	internal static class DesignSolverResults
	{
		/// <summary>
		/// Displacements of one node for one combination: dx, dy, dz, rx, ry, rz.
		/// </summary>
		public static byte GetCombinationResults(this AnalysisSolver solver, short node, short combination, ref float dx, ref float dy, ref float dz, ref float rx, ref float ry, ref float rz)
		{
			return solver.getNodeDisplacements(node, combination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz);
		}

		/// <summary>
		/// Forces per unit length of one plate element for one combination: the membrane forces
		/// Nx, Ny, Nxy first, then the moments Mx, My, Mxy.
		/// </summary>
		public static byte GetPlateForces(this AnalysisSolver solver, short element, short combination, ref float nx, ref float ny, ref float nxy, ref float mx, ref float my, ref float mxy)
		{
			return solver.getPlateInternalForcesAndMoments(element, combination, ref nx, ref ny, ref nxy, ref mx, ref my, ref mxy);
		}

		/// <summary>
		/// End forces of one stiffener for one combination, start then end, each as N, Vy, Vz, T,
		/// My, Mz.
		/// </summary>
		public static byte ReadForces(this AnalysisSolver solver, short element, short combination, ref float n1, ref float vy1, ref float vz1, ref float t1, ref float my1, ref float mz1, ref float n2, ref float vy2, ref float vz2, ref float t2, ref float my2, ref float mz2)
		{
			return solver.getBeamInternalForces(element, combination, ref n1, ref vy1, ref vz1, ref t1, ref my1, ref mz1, ref n2, ref vy2, ref vz2, ref t2, ref my2, ref mz2);
		}

		/// <summary>
		/// In-plane shear of one plate element (ACI 318-14 11.5.4, shear per unit length over the
		/// ultimate combinations, Vu = |Nxy|, Vc = 2 lambda sqrt(f'c) h d, d = 0.8 of the length,
		/// phi = phiShear) for the reinforcement of direction 1 (horizontal) or 2 (vertical). Gives the
		/// governing combination, whether Vu stays within phi 10 sqrt(f'c) h d, the least ratio
		/// (0.0025 once Vu exceeds phi Vc / 2), a stress term (0 here), the force per length the
		/// steel must carry over d (Av fy d / s = Vs), Vu and phi Vc in the input units, then a
		/// height and a length whose ratio (here 2.5, the element having no wall proportions of its
		/// own) adds no vertical steel beyond the minimum, the length being the thickness. Reads
		/// thickness and f'c from DesignState2.
		/// </summary>
		public static byte GetPlateInPlaneShear(this AnalysisSolver solver, short element, short direction, ref int combination, ref bool passes, ref float minimumRatio, ref float stressRatio, ref float steelForce, ref float shear, ref float capacity, ref float height, ref float length)
		{
			float mx = 0f, my = 0f, mxy = 0f, nx = 0f, ny = 0f, nxy = 0f;
			double vu = -1.0;
			combination = 0;
			for (short combo = 1; combo <= DesignState2.combinationCount; combo++)
			{
				if (DesignState2.combinationTypes[combo] != 1)
				{
					continue;
				}
				if (solver.getPlateInternalForcesAndMoments(element, combo, ref nx, ref ny, ref nxy, ref mx, ref my, ref mxy) == 1)
				{
					return 1;
				}
				if (Math.Abs(nxy) > vu)
				{
					vu = Math.Abs(nxy);
					combination = combo;
				}
			}
			if (combination == 0)
			{
				return 1;
			}
			// Internal units: lb, in, psi.
			double t = DesignState2.thicknesses[element] * DesignState2.lengthScale;
			double fc = DesignState2.compressiveStrengths[element] * DesignState2.stressScale;
			if (fc > DesignState2.factorF)
			{
				fc = DesignState2.factorF;
			}
			double rootFc = DesignFactors.GetBaseGain(DesignState2.precastFlags[element]) * Math.Sqrt(fc);
			double vuInternal = vu * DesignState2.forcePerLengthScale;
			double phi = DesignState2.phiShear;
			double vc = 2.0 * rootFc * t * 0.8;
			double vs = vuInternal / phi - vc;
			passes = vuInternal <= phi * 10.0 * rootFc * t * 0.8;
			minimumRatio = vuInternal > 0.5 * phi * vc ? 0.0025f : 0f;
			stressRatio = 0f;
			steelForce = vs > 0.0 ? (float)(vs / 0.8 * DesignState2.valueX / DesignState2.stressScale) : 0f;
			shear = (float)vu;
			capacity = (float)(phi * vc / DesignState2.forcePerLengthScale);
			height = 2.5f * DesignState2.thicknesses[element];
			length = DesignState2.thicknesses[element];
			return 0;
		}
	}
}
