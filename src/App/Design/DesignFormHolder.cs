/*
 * Keeps one shared DesignForm, created at type initialization; ResetDesignWindow replaces it, and
 * later frmDesign reads return the new instance.
 */
namespace App.Design
{
    internal sealed class DesignFormHolder
    {
        private static DesignForm designForm = new DesignForm();

        internal static DesignForm frmDesign
        {
            get
            {
                DesignForm form = designForm;
                return form;
            }
        }

        internal static void ResetDesignWindow()
        {
            designForm = new DesignForm();
        }
    }
}
