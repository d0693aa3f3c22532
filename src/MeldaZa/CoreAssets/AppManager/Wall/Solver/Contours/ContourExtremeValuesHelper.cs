/*
 * Fills a new ExtremeValueSet with the value range of each load combination. This covers Dx, Dy
 * and Dz under service combinations and under ultimate combinations. For each of the six selection
 * and component pairs, it builds one parameters object per combination index and passes the list
 * to CollectExtremes. CollectExtremes appends one MinMax for each range the provider returns. The
 * Dxyz lists are never filled here.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeldaZa.CoreAssets.AppManager.Wall.Solver.Contours
{
	public sealed class ContourExtremeValuesHelper
	{
		/// <summary>
		/// One list is refilled for each group. With 3 service combinations, each of
		/// EnvelopeAndServiceDx, Dy and Dz gets at most 3 entries.
		/// </summary>
		public static ContourEngine.ExtremeValueSet ComputeExtremeValues(MeshLoading.WallSolverState a)
		{
			ContourEngine.ExtremeValueSet c = new ContourEngine.ExtremeValueSet();
			List<ContoursDrawingParameters> b = new List<ContoursDrawingParameters>();
			b.AddRange(from index in Enumerable.Range(0, a.Input.ServiceLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Service, ContourEngine.ContourQuantityType.Dx, index));
			CollectExtremes(c.EnvelopeAndServiceDx, a, b);
			b.Clear();
			b.AddRange(from index in Enumerable.Range(0, a.Input.ServiceLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Service, ContourEngine.ContourQuantityType.Dy, index));
			CollectExtremes(c.EnvelopeAndServiceDy, a, b);
			b.Clear();
			b.AddRange(from index in Enumerable.Range(0, a.Input.ServiceLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Service, ContourEngine.ContourQuantityType.Dz, index));
			CollectExtremes(c.EnvelopeAndServiceDz, a, b);
            b.Clear();
            b.AddRange(from index in Enumerable.Range(0, a.Input.UltimateLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Ultimate, ContourEngine.ContourQuantityType.Dx, index));
			CollectExtremes(c.UltimateDx, a, b);
			b.Clear();
			b.AddRange(from index in Enumerable.Range(0, a.Input.UltimateLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Ultimate, ContourEngine.ContourQuantityType.Dy, index));
			CollectExtremes(c.UltimateDy, a, b);
			b.Clear();
			b.AddRange(from index in Enumerable.Range(0, a.Input.UltimateLoadCombinations.Count) select new ContoursDrawingParameters(ContourEngine.ContourSelectionType.Ultimate, ContourEngine.ContourQuantityType.Dz, index));
			CollectExtremes(c.UltimateDz, a, b);
			return c;
		}
		/// <summary>
		/// Uses a new provider for each parameters object. A failed range is skipped silently, so
		/// the list can be shorter than the number of combinations, and its positions then no
		/// longer match combination indexes. Ranges are stored without the legend-unit scaling that
		/// ContourDrawingBuilder applies.
		/// </summary>
		private static void CollectExtremes(ContourEngine.ContourExtremes a, MeshLoading.WallSolverState b, List<ContoursDrawingParameters> c)
		{
			foreach (ContoursDrawingParameters current in c)
			{
				ContourEngine.ContourValueProvider provider = new ContourEngine.ContourValueProvider(b);
				float num;
				float num2;
				if (provider.TryGetRange(current.SelectionType, current.SubSelection, current.Selected, out num, out num2))
				{
					a.AddExtreme(new MinMax((double)num, (double)num2));
				}
			}
		}
	}
}
