/*
 * Keeps one shared DesignForm that the engine's status updates write to. ResetDesignForm swaps in
 * a fresh instance before each shown run, so its one-time activation guard starts at zero.
 */
using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace Analysis.Design
{
    internal sealed class FormHolder
    {
        public FormHolder() { }
        private static DesignForm designForm = new DesignForm();
        internal static DesignForm frmDesign
        {
            [DebuggerNonUserCode]
            get
            {
                return designForm;
            }
        }

        [DebuggerNonUserCode]
        internal static void ResetDesignForm()
        {
            designForm = new DesignForm();
        }
    }
}
