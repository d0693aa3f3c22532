/*
 * Flips DesignState.DesignStatus between 1 and 0 on each click of Command1. The caption then names
 * the other action, and Command2 is usable only while the status is 1.
 */
using System;
using System.Windows.Forms;

namespace App.Design
{
    internal sealed partial class DesignForm
    {
        /// <summary>
        /// Suspends the running design (WaitWhileSuspended then holds it) or resumes it.
        /// </summary>
        private void Command1_Click(object sender, EventArgs e)
        {
            if (DesignState.DesignStatus == 1)
            {
                DesignState.DesignStatus = 0;
                Command1.Text = "&Suspend";
                Command2.Enabled = false;
            }
            else
            {
                DesignState.DesignStatus = 1;
                Command1.Text = "&Resume";
                Command2.Enabled = true;
            }
            // Lets queued window messages run, so the new caption and the enabled state show at
            // once.
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
