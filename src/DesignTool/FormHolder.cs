/*
 * Holds the shared DesignForm that the status helpers write to; ResetDesignForm replaces it with a
 * new instance.
 */
namespace DesignTool
{
	sealed class FormHolder
	{
		private static DesignForm designForm = new DesignForm();
		
		internal static DesignForm frmDesign
		{
			get {
				DesignForm form = designForm;
				return form;
			}
		}
		
		internal static void ResetDesignForm()
		{
			designForm = new DesignForm();
		}
	} // Class end.
}
