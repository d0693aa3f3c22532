/*
 * A progress dialog that runs the wall design when it first becomes active and lets the user stop
 * it. Load centres the window and sets DesignState.displayEnabled. That flag lets DesignState's
 * status helpers write into lblStatus and lblCounter. The first Activated event calls
 * DesignHelpers.RunDesign on the UI thread, records designCompleted and closes the form. While the
 * design runs, the form repaints and takes clicks only when the design code pumps messages through
 * DoEvents. Command2 sets runState to 2, which WaitWhileSuspended turns into a raised error.
 * FormClosed clears displayEnabled so later status calls leave the form alone.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Analysis
{
	[DesignerGenerated]
	internal sealed partial class DesignForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Owns ToolTip1; Dispose releases it through this container when the form is disposed.
		/// </summary>
		private IContainer components_cs;

		public ToolTip ToolTip1;

		[AccessedThroughProperty("Command1")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Forms.Button _Command1;

		[AccessedThroughProperty("Command2")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Forms.Button _Command2;

		[AccessedThroughProperty("Label1")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Forms.Label _Label1;

		[AccessedThroughProperty("lblStatus")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Forms.Label _lblStatus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("lblCounter")]
		private System.Windows.Forms.Label _lblCounter;

		[AccessedThroughProperty("Frame1")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.Windows.Forms.GroupBox _Frame1;

		/// <summary>
		/// Stays 0 until the first Activated event, so the design runs once even though Activated
		/// fires each time the form regains focus.
		/// </summary>
		[SpecialName]
		private byte activatedOnce;

		[DebuggerNonUserCode]
		public DesignForm()
		{
			// These handlers fire only after the form is shown, so attaching them before
			// InitializeComponent does not expose half-built controls.
			Activated += new EventHandler(DesignForm_Activated);
			Load += new EventHandler(DesignForm_Load);
			FormClosed += new FormClosedEventHandler(DesignForm_FormClosed);
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components_cs != null)
			{
				components_cs.Dispose();
			}
			base.Dispose(disposing);
		}

		public System.Windows.Forms.Button Command1
		{
			get
			{
				return _Command1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// A new delegate to the same method compares equal, so -= detaches the handler
				// from the old button; replacing the button moves the Click subscription instead
				// of doubling it.
				EventHandler value2 = new EventHandler(Command1_Click);
				if (_Command1 != null)
				{
					_Command1.Click -= value2;
				}
				_Command1 = value;
				if (_Command1 != null)
				{
					_Command1.Click += value2;
				}
			}
			
		}

		public System.Windows.Forms.Button Command2
		{
			get
			{
				return _Command2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Same rewiring as Command1: the old button loses Command2_Click before the new
				// one gets it.
				EventHandler value2 = new EventHandler(Command2_Click);
				if (_Command2 != null)
				{
					_Command2.Click -= value2;
				}
				_Command2 = value;
				if (_Command2 != null)
				{
					_Command2.Click += value2;
				}
			}
		}

		public System.Windows.Forms.Label Label1
		{
			get
			{
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label1 = value;
			}
		}

		public System.Windows.Forms.Label lblStatus
		{
			get
			{
				return _lblStatus;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStatus = value;
			}
		}

		public System.Windows.Forms.Label lblCounter
		{
			get
			{
				return _lblCounter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblCounter = value;
			}
		}

		public System.Windows.Forms.GroupBox Frame1
		{
			get
			{
				return _Frame1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Frame1 = value;
			}
		}

		/// <summary>
		/// Builds Frame1 and its five child controls while layout is suspended. Assigning Command1
		/// and Command2 through their properties also attaches their Click handlers.
		/// </summary>
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			new System.Resources.ResourceManager(typeof(DesignForm));
			this.components_cs = new System.ComponentModel.Container();
			this.ToolTip1 = new ToolTip(this.components_cs);
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.Command1 = new System.Windows.Forms.Button();
			this.Command2 = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblCounter = new System.Windows.Forms.Label();
			this.Frame1.SuspendLayout();
			base.SuspendLayout();
			this.ToolTip1.Active = true;
			base.StartPosition = FormStartPosition.Manual;
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Text = "spWall (Design - Code Name)";
			base.ClientSize = new Size(243, 132);
			base.Location = new Point(213, 114);
			this.ForeColor = SystemColors.WindowText;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Control;
			base.ControlBox = true;
			base.Enabled = true;
			this.KeyPreview = false;
			this.Cursor = Cursors.Default;
			this.RightToLeft = RightToLeft.No;
			base.ShowInTaskbar = true;
			this.HelpButton = false;
			base.WindowState = FormWindowState.Normal;
			base.Name = "frmDesign";
			this.Frame1.Size = new Size(227, 119);
			this.Frame1.Location = new Point(8, 4);
			this.Frame1.TabIndex = 0;
			this.Frame1.BackColor = SystemColors.Control;
			this.Frame1.Enabled = true;
			this.Frame1.ForeColor = SystemColors.ControlText;
			this.Frame1.RightToLeft = RightToLeft.No;
			this.Frame1.Visible = true;
			this.Frame1.Name = "Frame1";
			this.Command1.TextAlign = ContentAlignment.MiddleCenter;
			this.Command1.BackColor = SystemColors.Control;
			this.Command1.Text = "&Suspend";
			this.Command1.Size = new Size(81, 25);
			this.Command1.Location = new Point(126, 80);
			this.Command1.TabIndex = 2;
			this.Command1.CausesValidation = true;
			this.Command1.Enabled = true;
			this.Command1.ForeColor = SystemColors.ControlText;
			this.Command1.Cursor = Cursors.Default;
			this.Command1.RightToLeft = RightToLeft.No;
			this.Command1.TabStop = true;
			this.Command1.Name = "Command1";
			this.Command2.TextAlign = ContentAlignment.MiddleCenter;
			this.Command2.BackColor = SystemColors.Control;
			this.Command2.Text = "&Cancel";
			this.Command2.Size = new Size(81, 25);
			this.Command2.Location = new Point(14, 80);
			this.Command2.TabIndex = 1;
			this.Command2.CausesValidation = true;
			this.Command2.Enabled = true;
			this.Command2.ForeColor = SystemColors.ControlText;
			this.Command2.Cursor = Cursors.Default;
			this.Command2.RightToLeft = RightToLeft.No;
			this.Command2.TabStop = true;
			this.Command2.Name = "Command2";
			this.Label1.Text = "Status:";
			this.Label1.ForeColor = SystemColors.WindowText;
			this.Label1.Size = new Size(41, 17);
			this.Label1.Location = new Point(8, 16);
			this.Label1.TabIndex = 5;
			this.Label1.TextAlign = ContentAlignment.TopLeft;
			this.Label1.BackColor = SystemColors.Control;
			this.Label1.Enabled = true;
			this.Label1.Cursor = Cursors.Default;
			this.Label1.RightToLeft = RightToLeft.No;
			this.Label1.UseMnemonic = true;
			this.Label1.Visible = true;
			this.Label1.AutoSize = false;
			this.Label1.BorderStyle = BorderStyle.None;
			this.Label1.Name = "Label1";
			this.lblStatus.Text = "lblStatus";
			this.lblStatus.ForeColor = SystemColors.WindowText;
			this.lblStatus.Size = new Size(131, 34);
			this.lblStatus.Location = new Point(64, 16);
			this.lblStatus.TabIndex = 4;
			this.lblStatus.TextAlign = ContentAlignment.TopLeft;
			this.lblStatus.BackColor = SystemColors.Control;
			this.lblStatus.Enabled = true;
			this.lblStatus.Cursor = Cursors.Default;
			this.lblStatus.RightToLeft = RightToLeft.No;
			this.lblStatus.UseMnemonic = true;
			this.lblStatus.Visible = true;
			this.lblStatus.AutoSize = false;
			this.lblStatus.BorderStyle = BorderStyle.None;
			this.lblStatus.Name = "lblStatus";
			this.lblCounter.Text = "lblCounter";
			this.lblCounter.ForeColor = SystemColors.WindowText;
			this.lblCounter.Size = new Size(129, 17);
			this.lblCounter.Location = new Point(64, 51);
			this.lblCounter.TabIndex = 3;
			this.lblCounter.TextAlign = ContentAlignment.TopLeft;
			this.lblCounter.BackColor = SystemColors.Control;
			this.lblCounter.Enabled = true;
			this.lblCounter.Cursor = Cursors.Default;
			this.lblCounter.RightToLeft = RightToLeft.No;
			this.lblCounter.UseMnemonic = true;
			this.lblCounter.Visible = true;
			this.lblCounter.AutoSize = false;
			this.lblCounter.BorderStyle = BorderStyle.None;
			this.lblCounter.Name = "lblCounter";
			base.Controls.Add(this.Frame1);
			this.Frame1.Controls.Add(this.Command1);
			this.Frame1.Controls.Add(this.Command2);
			this.Frame1.Controls.Add(this.Label1);
			this.Frame1.Controls.Add(this.lblStatus);
			this.Frame1.Controls.Add(this.lblCounter);
            this.Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void Command2_Click(object eventSender, EventArgs eventArgs)
		{
			// runState 2 marks a cancel request; WaitWhileSuspended sees it on its next call and
			// raises the cancel error.
			DesignState.runState = 2;
			lblStatus.Text = DesignState.GetStatusText() + " - Cancelling design";
			// Both buttons are disabled so no further suspend or cancel can be queued while the
			// cancel unwinds.
			Command1.Enabled = false;
			Command2.Enabled = false;
			// Paints the new status text before control returns to the design loop that is pumping
			// messages.
			System.Windows.Forms.Application.DoEvents();
		}

		private void DesignForm_Activated(object eventSender, EventArgs eventArgs)
		{
			if (activatedOnce == 0)
			{
				activatedOnce = 1;
				// Clears any suspend or cancel left from an earlier run before the design starts.
				DesignState.runState = 0;
				// RunDesign blocks here until the design ends; 0 counts as completed, and any
				// other result is recorded as not completed.
				if (DesignHelpers.RunDesign(null) == 0)
				{
					DesignState.designCompleted = 1;
					lblStatus.Text = "Design completed";
				}
				else
				{
					DesignState.designCompleted = 0;
					lblStatus.Text = "Design canelled";
				}
				// Closing ends ShowDialog in the caller and raises FormClosed, which turns
				// displayEnabled off.
				Close();
			}
		}

		private void DesignForm_Load(object eventSender, EventArgs eventArgs)
		{
			lblStatus.Text = "";
			lblCounter.Text = "";
			Command1.Enabled = true;
			Command2.Enabled = false;
			// From here on, SetStatusText, SetCounterText and WaitWhileSuspended write into this
			// form's labels.
			DesignState.displayEnabled = 1;
			// Horizontal offset that centres the form: half of (screen width minus form width),
			// worked in twips. At 15 twips per pixel with a 1920 px screen and a 251 px form:
			// (28800 - 3765) / 2 = 12517.5 twips.
			float num = (float)(0.5 * (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX((double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX((double)this.Width)));
			float num2 = (float)(0.5 * (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY((double)Screen.PrimaryScreen.Bounds.Height) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY((double)this.Height)));
			// checked makes an out-of-range double-to-int cast throw OverflowException instead of
			// wrapping.
			checked
			{
				// Converts the offsets back to pixels. For example, 12517.5 / 15 = 834.5, which
				// Math.Round (round half to even) gives as 834; the size stays unchanged.
				this.SetBounds((int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsX((double)num)), (int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsY((double)num2)), this.Width, this.Height);
			}
			System.Windows.Forms.Application.DoEvents();
		}

        private void DesignForm_FormClosed(object eventSender, FormClosedEventArgs eventArgs)
		{
			// Status helpers stop touching the closed form once this is 0.
			DesignState.displayEnabled = 0;
		}
	}
}
