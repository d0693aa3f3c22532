/*
 * Keeps the one progress form. ResetForm swaps in a new instance before each shown run, so its
 * activated flag starts at 0 again.
 */
#pragma warning disable CS0649, CS0169, CS0414, CS0162, CS0164, BC42104, BC42321
using Microsoft.VisualBasic.CompilerServices;

namespace DesignAnalysis
{
	internal sealed class FormHolder
	{
		private static DesignForm designForm;
		static FormHolder()
		{
			designForm = new DesignForm();
		}

		public FormHolder()
		{
		}

		internal static DesignForm frmDesign
		{
			get
			{
				return designForm;
			}
		}

		internal static void ResetForm()
		{
			designForm = new DesignForm();
		}
	}
}
