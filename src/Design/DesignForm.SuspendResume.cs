using System;
using System.Windows.Forms;

namespace Design;

internal sealed partial class DesignForm
{
    /// <summary>
    /// Suspends the running design (WaitWhileSuspended then holds it) or resumes it.
    /// </summary>
    private void Command1_Click(object sender, EventArgs e)
    {
        if (DesignState.RunState == 1)
        {
            DesignState.RunState = 0;
            this.Command1.Text = "&Suspend";
            this.Command2.Enabled = false;
        }
        else
        {
            DesignState.RunState = 1;
            this.Command1.Text = "&Resume";
            this.Command2.Enabled = true;
        }
        System.Windows.Forms.Application.DoEvents();
    }
}
