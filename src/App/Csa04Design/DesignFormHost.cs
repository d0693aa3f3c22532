/*
 * Keeps one shared DesignForm, created when the type initializes; frmDesign returns whichever
 * instance is current, and ResetDesignForm swaps in a fresh one.
 */
#region Using directives
#pragma warning disable
using System.Windows.Forms;
#endregion
namespace App.Csa04Design
{
    internal sealed class DesignFormHost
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

      internal static void ResetDesignForm()
      {
        designForm = new DesignForm();
      }
    }
}
