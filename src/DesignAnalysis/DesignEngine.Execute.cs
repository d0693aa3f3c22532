#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using System;
using App.Support;

namespace DesignAnalysis
{
	internal sealed partial class DesignEngine
	{
		/// <summary>
		/// The design run: the service envelope of the node displacements, then every plate
		/// element and every stiffener over the ultimate combinations. Returns 0 when it completed
		/// and 1 when it stopped (no combination of a level, a solver error or a cancel), with
		/// the reason in errorMessage.
		/// </summary>
		public static byte Execute(DesignInput input)
		{
			try
			{
				string text = "Displacement envelopes";
				DesignState2.ShowStatus(ref text);
				RunDesignLoop();
				text = "Designing plates";
				DesignState2.ShowStatus(ref text);
				WallDesignEngine.RunWallDesign();
				text = "Designing stiffeners";
				DesignState2.ShowStatus(ref text);
				UltimateLoadDesigner.ComputeAllLoadCases();
				return 0;
			}
			catch (Exception ex)
			{
				if (string.IsNullOrEmpty(DesignState2.errorMessage) && DesignState2.runCommand != 2)
				{
					DesignState2.errorMessage = ex.Message;
				}
				return 1;
			}
		}
	}
}
