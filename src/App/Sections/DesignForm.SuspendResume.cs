using System;
using System.Windows.Forms;

namespace App.Sections
{
	internal sealed partial class DesignForm
	{
		/// <summary>
		/// Command1's click: suspends the running design (WaitWhileSuspended then holds it) or
		/// resumes it.
		/// </summary>
		private void Command1_Click(object sender, EventArgs e)
		{
			if (DesignState.RunState == 1)
			{
				DesignState.RunState = 0;
				Command1.Text = "&Suspend";
				Command2.Enabled = false;
			}
			else
			{
				DesignState.RunState = 1;
				Command1.Text = "&Resume";
				Command2.Enabled = true;
			}
			System.Windows.Forms.Application.DoEvents();
		}
	}
}
