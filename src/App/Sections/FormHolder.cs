/*
 * Keeps the one DesignForm that DesignState writes progress to; ResetForm replaces it with a new
 * instance.
 */
#pragma warning disable

namespace App.Sections
{
	internal sealed class FormHolder
	{
		private static DesignForm form = new DesignForm();

		internal static DesignForm frmDesign
		{
			get
			{
				return form;
			}
		}

		internal static void ResetForm()
		{
			form = new DesignForm();
		}
	}
}
