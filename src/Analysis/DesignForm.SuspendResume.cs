using System;
using System.Windows.Forms;

namespace Analysis
{
	internal sealed partial class DesignForm
	{
		/// <summary>
		/// Suspends the running design (WaitWhileSuspended then holds it) or resumes it.
		/// </summary>
		private void Command1_Click(object eventSender, EventArgs eventArgs)
		{
			if (DesignState.runState == 1)
			{
				DesignState.runState = 0;
				Command1.Text = "&Suspend";
				Command2.Enabled = false;
			}
			else
			{
				DesignState.runState = 1;
				Command1.Text = "&Resume";
				Command2.Enabled = true;
			}
			System.Windows.Forms.Application.DoEvents();
		}
	}
}
