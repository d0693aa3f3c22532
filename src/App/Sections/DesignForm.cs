/*
 * Shows a modal progress window that runs the whole design on its first activation and closes
 * itself when the run returns. Load centres the window and sets ShowProgress, so DesignState's
 * status and counter calls write into lblStatus and lblCounter until FormClosed clears it. The run
 * executes on the UI thread. The DoEvents calls inside it let the buttons' Click handlers run, and
 * Cancel sets RunState to 2, which the run picks up at its next suspend check.
 */
#pragma warning disable
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Windows.Forms;
using global::Microsoft.VisualBasic.CompilerServices;
using VB6 = global::Microsoft.VisualBasic.Compatibility.VB6.Support;

namespace App.Sections
{
	[DesignerGenerated()]
	internal sealed partial class DesignForm : Form
	{
		[DebuggerNonUserCode()]
		public DesignForm()
		{
			base.Activated += this.Form_Activated;
			base.Load += this.Form_Load;
			base.FormClosed += this.Form_FormClosed;
			this.InitializeComponent();
		}

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		public Button Command1
		{
			get
			{
				return this._Command1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// The handler is detached from the previous button before it is attached to the
				// new one. Assigning Command1 in InitializeComponent is what wires its Click, and
				// assigning the same button again leaves one handler, not two.
				EventHandler value2 = new EventHandler(this.Command1_Click);
				bool flag = this._Command1 != null;
				if (flag)
				{
					this._Command1.Click -= value2;
				}
				this._Command1 = value;
				bool flag2 = this._Command1 != null;
				if (flag2)
				{
					this._Command1.Click += value2;
				}
			}
		}

		public Button Command2
		{
			get
			{
				return this._Command2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler value2 = new EventHandler(this.Command2_Click);
				bool flag = this._Command2 != null;
				if (flag)
				{
					this._Command2.Click -= value2;
				}
				this._Command2 = value;
				bool flag2 = this._Command2 != null;
				if (flag2)
				{
					this._Command2.Click += value2;
				}
			}
		}

		public Label Label1
		{
			get
			{
				return this._Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Label1 = value;
			}
		}

		public Label lblStatus
		{
			get
			{
				return this._lblStatus;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._lblStatus = value;
			}
		}

		public Label lblCounter
		{
			get
			{
				return this._lblCounter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._lblCounter = value;
			}
		}

		public GroupBox Frame1
		{
			get
			{
				return this._Frame1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				this._Frame1 = value;
			}
		}

		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			ResourceManager resourceManager = new ResourceManager(typeof(DesignForm));
			this.components = new System.ComponentModel.Container();
			this.ToolTip1 = new ToolTip(this.components);
			this.Frame1 = new GroupBox();
			this.Command1 = new Button();
			this.Command2 = new Button();
			this.Label1 = new Label();
			this.lblStatus = new Label();
			this.lblCounter = new Label();
			this.Frame1.SuspendLayout();
			base.SuspendLayout();
			this.ToolTip1.Active = true;
			base.StartPosition = FormStartPosition.Manual;
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Text = "bridaTix (Design - Code Name)";
			base.ClientSize = new Size(243, 132);
			base.Location = new Point(213, 114);
			base.ForeColor = SystemColors.WindowText;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.AutoScaleMode = AutoScaleMode.Font;
			base.BackColor = SystemColors.Control;
			base.ControlBox = true;
			base.Enabled = true;
			base.KeyPreview = false;
			base.Cursor = Cursors.Default;
			base.RightToLeft = RightToLeft.No;
			base.ShowInTaskbar = true;
			base.HelpButton = false;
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
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private void Command2_Click(object sender, EventArgs e)
		{
			// Only flags the cancel: the run raises at its next WaitWhileSuspended call, at the
			// start of a node, so the current node finishes first. Both buttons are disabled so
			// they cannot be clicked meanwhile.
			DesignState.RunState = 2;
			this.lblStatus.Text = DesignState.GetStatus() + " - Cancelling design";
			this.Command1.Enabled = false;
			this.Command2.Enabled = false;
			Application.DoEvents();
		}

		private void Form_Activated(object sender, EventArgs e)
		{
			// Activated fires again whenever the window regains focus, and can fire while the run
			// pumps messages. started is set before the run so only the first activation starts
			// one.
			bool flag = this.started == 0;
			if (flag)
			{
				this.started = 1;
				DesignState.RunState = 0;
				// A nonzero result covers both errors and a cancel, so both are reported with the
				// same text.
				bool flag2 = DesignSearch.RunDesign(null) == 0;
				if (flag2)
				{
					DesignState.DesignSucceeded = 1;
					this.lblStatus.Text = "Design completed";
				}
				else
				{
					DesignState.DesignSucceeded = 0;
					this.lblStatus.Text = "Design canelled";
				}
				this.Close();
			}
		}

		private void Form_Load(object sender, EventArgs e)
		{
			this.lblStatus.Text = "";
			this.lblCounter.Text = "";
			this.Command1.Enabled = true;
			this.Command2.Enabled = false;
			DesignState.ShowProgress = 1;
			// Half the free space on each axis centres the window. On a 1920-pixel-wide screen
			// with a 260-pixel-wide form, x = 0.5 × (1920 − 260) = 830; the twip conversions
			// cancel out again.
			float num = (float)(0.5 * (VB6.PixelsToTwipsX((double)Screen.PrimaryScreen.Bounds.Width) - VB6.PixelsToTwipsX((double)this.Width)));
			float num2 = (float)(0.5 * (VB6.PixelsToTwipsY((double)Screen.PrimaryScreen.Bounds.Height) - VB6.PixelsToTwipsY((double)this.Height)));
			checked
			{
				this.SetBounds((int)Math.Round(VB6.TwipsToPixelsX((double)num)), (int)Math.Round(VB6.TwipsToPixelsY((double)num2)), this.Width, this.Height);
				Application.DoEvents();
			}
		}

		private void Form_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Once the form is closed, UpdateStatus and UpdateCounter stop writing to its labels.
			DesignState.ShowProgress = 0;
		}

		private IContainer components;

		public ToolTip ToolTip1;

		[AccessedThroughProperty("Command1")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Button _Command1;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("Command2")]
		private Button _Command2;

		[AccessedThroughProperty("Label1")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Label _Label1;

		[AccessedThroughProperty("lblStatus")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Label _lblStatus;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("lblCounter")]
		private Label _lblCounter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[AccessedThroughProperty("Frame1")]
		private GroupBox _Frame1;

		private byte started;
	}
}
