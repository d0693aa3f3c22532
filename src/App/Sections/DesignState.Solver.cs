using System;
using FeaAnalysis;

namespace App.Sections
{
	/// <summary>
	/// The analysis results as the CSA A23.3-94 design modules read them from DesignState.Solver
	/// (also read as DesignState.Results and DesignState.DataSource). Each call returns 1 on error
	/// and 0 otherwise, as the solver does.
	/// </summary>
	internal static class DesignStateSolverResults
	{
		/// <summary>
		/// Displacements of one node for one combination: dx, dy, dz, rx, ry, rz.
		/// </summary>
		public static byte GetNodeDisplacements(this AnalysisSolver solver, short node, short combination, ref float dx, ref float dy, ref float dz, ref float rx, ref float ry, ref float rz)
		{
			return solver.getNodeDisplacements(node, combination, ref dx, ref dy, ref dz, ref rx, ref ry, ref rz);
		}

		/// <summary>
		/// End forces of one stiffener for one combination, start then end, each as N, Vy, Vz, T,
		/// My, Mz.
		/// </summary>
		public static byte GetForces(this AnalysisSolver solver, short element, short combination, ref float n1, ref float vy1, ref float vz1, ref float t1, ref float my1, ref float mz1, ref float n2, ref float vy2, ref float vz2, ref float t2, ref float my2, ref float mz2)
		{
			return solver.getBeamInternalForces(element, combination, ref n1, ref vy1, ref vz1, ref t1, ref my1, ref mz1, ref n2, ref vy2, ref vz2, ref t2, ref my2, ref mz2);
		}

		/// <summary>
		/// Forces per unit length of one plate element for one combination: the membrane forces
		/// Nx, Ny, Nxy first, then the moments Mx, My, Mxy.
		/// </summary>
		public static byte GetSectionForces(this AnalysisSolver solver, short element, short combination, ref float nx, ref float ny, ref float nxy, ref float mx, ref float my, ref float mxy)
		{
			return solver.getPlateInternalForcesAndMoments(element, combination, ref nx, ref ny, ref nxy, ref mx, ref my, ref mxy);
		}

		/// <summary>
		/// In-plane shear of one plate element (CSA A23.3-94 11.3, simplified method: shear per
		/// unit length over the ultimate combinations, Vf = |Nxy|, Vc = 0.2 phi_c sqrt(f'c) bw d
		/// with d = 0.8 of the length, sqrt(f'c) from f'c held at its cap, theta = 45 degrees) for
		/// the reinforcement of direction 1 (horizontal) or 2 (vertical). Gives the governing
		/// combination, whether Vf stays within Vc + 0.8 phi_c sqrt(f'c) bw d (11.3.4), a least
		/// ratio (0 here), the stress 0.06 sqrt(f'c) whose ratio to fy is the least steel once Vf
		/// exceeds Vc (11.2.8.4), the force per length the steel must carry (Vs = phi_s Av fy d /
		/// s), Vf and Vc in the input units, then a height and a length whose ratio (2.5, the
		/// element having no wall proportions of its own) adds no vertical steel beyond the
		/// minimum, the length being the thickness. Reads thickness and f'c from DesignState.
		/// </summary>
		public static byte GetSectionLimits(this AnalysisSolver solver, short element, short direction, ref int combination, ref bool passes, ref float minimumRatio, ref float stressRatio, ref float steelForce, ref float shear, ref float capacity, ref float height, ref float length)
		{
			float mx = 0f, my = 0f, mxy = 0f, nx = 0f, ny = 0f, nxy = 0f;
			double vf = -1.0;
			combination = 0;
			for (short combo = 1; combo <= DesignState.CombinationCount; combo++)
			{
				if (DesignState.CombinationLevels[combo] != 1)
				{
					continue;
				}
				if (solver.getPlateInternalForcesAndMoments(element, combo, ref nx, ref ny, ref nxy, ref mx, ref my, ref mxy) == 1)
				{
					return 1;
				}
				if (Math.Abs(nxy) > vf)
				{
					vf = Math.Abs(nxy);
					combination = combo;
				}
			}
			if (combination == 0)
			{
				return 1;
			}
			// Internal units: N, mm, MPa.
			double t = DesignState.PlateThickness[element] * DesignState.LengthFactor;
			double fc = DesignState.PlateConcreteStrength[element] * DesignState.StressFactor;
			double rootFc = Math.Sqrt(fc > DesignState.ScalarQ ? DesignState.ScalarQ : fc);
			double phiC = DesignDefaults.GetConcreteFactor(DesignState.PlatePrecast[element]);
			double phiS = DesignState.ScalarD;
			double vfInternal = vf * DesignState.ForcePerLengthFactor;
			double vc = 0.2 * phiC * rootFc * t * 0.8;
			double vs = vfInternal - vc;
			passes = vfInternal <= vc + 0.8 * phiC * rootFc * t * 0.8;
			minimumRatio = 0f;
			stressRatio = vs > 0.0 ? (float)(0.06 * rootFc / DesignState.StressFactor) : 0f;
			steelForce = vs > 0.0 ? (float)(vs / (phiS * 0.8) * DesignState.AreaPerLengthFactor / DesignState.StressFactor) : 0f;
			shear = (float)vf;
			capacity = (float)(vc / DesignState.ForcePerLengthFactor);
			height = 2.5f * DesignState.PlateThickness[element];
			length = DesignState.PlateThickness[element];
			return 0;
		}
	}
}
