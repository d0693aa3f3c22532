/*
 * Keeps one shared DesignForm; ResetDesignForm replaces it with a fresh instance.
 */
namespace Design;


internal sealed class FormHolder
{
    internal static DesignForm frmDesign
    {
        get
        {
            return designForm;
        }
    }

    internal static void ResetDesignForm()
    {
        designForm = new DesignForm();
    }

    private static DesignForm designForm = new();
}
