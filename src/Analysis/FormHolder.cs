/*
 * Keeps one shared DesignForm; ResetFormInstance swaps in a fresh one before each displayed run.
 */
namespace Analysis
{
	internal sealed class FormHolder
	{
		private static DesignForm designForm = new DesignForm();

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

		internal static void ResetFormInstance()
		{
			designForm = new DesignForm();
		}
	}
}
