/*
 * Progress window for one design run, shown modally by MessageRelay.RunDesign through FormHolder.
 * Load clears the labels, centres the window and sets formVisible, so the status helpers in
 * DesignState2 write to its labels. The first Activated event runs DesignEngine.Execute on the UI
 * thread, records designCompleted and closes the form. While the run pumps messages, button clicks
 * set DesignState2.runCommand, which WaitWhileSuspended polls.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DesignAnalysis
{
	[DesignerGenerated]
	internal sealed partial class DesignForm : Form
	{
		private IContainer components;

		public ToolTip ToolTip1;

		private Button _Command1;

		private Button _Command2;

		private Label _Label1;

		private Label _lblStatus;

		private Label _lblCounter;

		private GroupBox _Frame1;

		/// <summary>
		/// Activated fires whenever the window regains focus, including during message pumping in
		/// the run. This flag lets only the first one start the design.
		/// </summary>
		private byte activated;

		[DebuggerNonUserCode]
		public DesignForm()
		{
			this.Activated += new EventHandler(this.DesignForm_Activated);
			this.Load += new EventHandler(this.DesignForm_Load);
			this.FormClosed += new FormClosedEventHandler(this.DesignForm_FormClosed);
			InitializeComponent();
		}

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Replacing the button moves the Click handler from the old instance to the new one.
		/// InitializeComponent assigns through this property, which is how the handler gets
		/// attached.
		/// </summary>
		public Button Command1
		{
			get
			{
				return this._Command1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// A new delegate for the same method and target compares equal to the one added
				// earlier, so the -= below removes it.
				EventHandler val = new EventHandler(this.Command1_Click);
				Button obj = this._Command1;
				if (obj != null)
				{
					obj.Click -= val;
				}
				this._Command1 = value;
				obj = this._Command1;
				if (obj != null)
				{
					obj.Click += val;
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
				EventHandler val = new EventHandler(this.Command2_Click);
				Button obj = this._Command2;
				if (obj != null)
				{
					obj.Click -= val;
				}
				this._Command2 = value;
				obj = this._Command2;
				if (obj != null)
				{
					obj.Click += val;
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

		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			new System.Resources.ResourceManager(typeof(DesignForm));
			this.components = new Container();
			this.ToolTip1 = new ToolTip(this.components);
			this.Frame1 = new GroupBox();
			this.Command1 = new Button();
			this.Command2 = new Button();
			this.Label1 = new Label();
			this.lblStatus = new Label();
			this.lblCounter = new Label();
			((Control)this.Frame1).SuspendLayout();
			((Control)this).SuspendLayout();
			this.ToolTip1.Active = true;
			((Form)this).StartPosition = FormStartPosition.Manual;
			((Form)this).FormBorderStyle = FormBorderStyle.FixedSingle;
			((Control)this).Text = "bridaTix (Design - Code Name)";
			((Control)this).ClientSize = new System.Drawing.Size(243, 132);
			((Control)this).Location = new System.Drawing.Point(213, 114);
			((Control)this).ForeColor = System.Drawing.SystemColors.WindowText;
			((Form)this).MaximizeBox = false;
			((Form)this).MinimizeBox = false;
			((ContainerControl)this).AutoScaleMode = AutoScaleMode.Font;
			((Control)this).BackColor = System.Drawing.SystemColors.Control;
			((Form)this).ControlBox = true;
			((Control)this).Enabled = true;
			((Form)this).KeyPreview = false;
			((Control)this).Cursor = Cursors.Default;
			((Control)this).RightToLeft = RightToLeft.No;
			((Form)this).ShowInTaskbar = true;
			((Form)this).HelpButton = false;
			((Form)this).WindowState = FormWindowState.Normal;
			((Control)this).Name = "frmDesign";
			((Control)this.Frame1).Size = new System.Drawing.Size(227, 119);
			((Control)this.Frame1).Location = new System.Drawing.Point(8, 4);
			((Control)this.Frame1).TabIndex = 0;
			((Control)this.Frame1).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.Frame1).Enabled = true;
			((Control)this.Frame1).ForeColor = System.Drawing.SystemColors.ControlText;
			((Control)this.Frame1).RightToLeft = RightToLeft.No;
			((Control)this.Frame1).Visible = true;
			((Control)this.Frame1).Name = "Frame1";
			((Button)this.Command1).TextAlign = ContentAlignment.MiddleCenter;
			((Control)this.Command1).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.Command1).Text = "&Suspend";
			((Control)this.Command1).Size = new System.Drawing.Size(81, 25);
			((Control)this.Command1).Location = new System.Drawing.Point(126, 80);
			((Control)this.Command1).TabIndex = 2;
			((Control)this.Command1).CausesValidation = true;
			((Control)this.Command1).Enabled = true;
			((Control)this.Command1).ForeColor = System.Drawing.SystemColors.ControlText;
			((Control)this.Command1).Cursor = Cursors.Default;
			((Control)this.Command1).RightToLeft = RightToLeft.No;
			((Control)this.Command1).TabStop = true;
			((Control)this.Command1).Name = "Command1";
			((Button)this.Command2).TextAlign = ContentAlignment.MiddleCenter;
			((Control)this.Command2).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.Command2).Text = "&Cancel";
			((Control)this.Command2).Size = new System.Drawing.Size(81, 25);
			((Control)this.Command2).Location = new System.Drawing.Point(14, 80);
			((Control)this.Command2).TabIndex = 1;
			((Control)this.Command2).CausesValidation = true;
			((Control)this.Command2).Enabled = true;
			((Control)this.Command2).ForeColor = System.Drawing.SystemColors.ControlText;
			((Control)this.Command2).Cursor = Cursors.Default;
			((Control)this.Command2).RightToLeft = RightToLeft.No;
			((Control)this.Command2).TabStop = true;
			((Control)this.Command2).Name = "Command2";
			((Label)this.Label1).Text = "Status:";
			((Control)this.Label1).ForeColor = System.Drawing.SystemColors.WindowText;
			((Control)this.Label1).Size = new System.Drawing.Size(41, 17);
			((Control)this.Label1).Location = new System.Drawing.Point(8, 16);
			((Control)this.Label1).TabIndex = 5;
			((Label)this.Label1).TextAlign = ContentAlignment.TopLeft;
			((Control)this.Label1).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.Label1).Enabled = true;
			((Control)this.Label1).Cursor = Cursors.Default;
			((Control)this.Label1).RightToLeft = RightToLeft.No;
			((Label)this.Label1).UseMnemonic = true;
			((Control)this.Label1).Visible = true;
			((Label)this.Label1).AutoSize = false;
			((Label)this.Label1).BorderStyle = BorderStyle.None;
			((Control)this.Label1).Name = "Label1";
			((Control)this.lblStatus).Text = "lblStatus";
			((Control)this.lblStatus).ForeColor = System.Drawing.SystemColors.WindowText;
			((Control)this.lblStatus).Size = new System.Drawing.Size(131, 34);
			((Control)this.lblStatus).Location = new System.Drawing.Point(64, 16);
			((Control)this.lblStatus).TabIndex = 4;
			((Label)this.lblStatus).TextAlign = ContentAlignment.TopLeft;
			((Control)this.lblStatus).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.lblStatus).Enabled = true;
			((Control)this.lblStatus).Cursor = Cursors.Default;
			((Control)this.lblStatus).RightToLeft = RightToLeft.No;
			((Label)this.lblStatus).UseMnemonic = true;
			((Control)this.lblStatus).Visible = true;
			((Label)this.lblStatus).AutoSize = false;
			((Label)this.lblStatus).BorderStyle = BorderStyle.None;
			((Control)this.lblStatus).Name = "lblStatus";
			((Control)this.lblCounter).Text = "lblCounter";
			((Control)this.lblCounter).ForeColor = System.Drawing.SystemColors.WindowText;
			((Control)this.lblCounter).Size = new System.Drawing.Size(129, 17);
			((Control)this.lblCounter).Location = new System.Drawing.Point(64, 51);
			((Control)this.lblCounter).TabIndex = 3;
			((Label)this.lblCounter).TextAlign = ContentAlignment.TopLeft;
			((Control)this.lblCounter).BackColor = System.Drawing.SystemColors.Control;
			((Control)this.lblCounter).Enabled = true;
			((Control)this.lblCounter).Cursor = Cursors.Default;
			((Control)this.lblCounter).RightToLeft = RightToLeft.No;
			((Label)this.lblCounter).UseMnemonic = true;
			((Control)this.lblCounter).Visible = true;
			((Label)this.lblCounter).AutoSize = false;
			((Label)this.lblCounter).BorderStyle = BorderStyle.None;
			((Control)this.lblCounter).Name = "lblCounter";
			((Control)this).Controls.Add((Control)(object)this.Frame1);
			((Control)this.Frame1).Controls.Add((Control)(object)this.Command1);
			((Control)this.Frame1).Controls.Add((Control)(object)this.Command2);
			((Control)this.Frame1).Controls.Add((Control)(object)this.Label1);
			((Control)this.Frame1).Controls.Add((Control)(object)this.lblStatus);
			((Control)this.Frame1).Controls.Add((Control)(object)this.lblCounter);
			((Control)this.Frame1).ResumeLayout(false);
			((Control)this).ResumeLayout(false);
			((Control)this).PerformLayout();
		}

		/// <summary>
		/// Cancel takes effect at the next WaitWhileSuspended check, not at once. Both buttons are
		/// disabled so no later click can overwrite runCommand 2.
		/// </summary>
		private void Command2_Click(object sender, EventArgs e)
		{
			DesignState2.runCommand = 2;
			this.lblStatus.Text = DesignState2.GetStatus() + " - Cancelling design";
			this.Command1.Enabled = false;
			this.Command2.Enabled = false;
			Application.DoEvents();
		}

		private void DesignForm_Activated(object sender, EventArgs e)
		{
			if (this.activated == 0)
			{
				this.activated = 1;
				// Clears any leftover suspend or cancel request before the run starts.
				DesignState2.runCommand = 0;
				// Execute returns 0 on success; any other value is reported as cancelled.
				if (DesignEngine.Execute(null) == 0)
				{
					DesignState2.designCompleted = 1;
					this.lblStatus.Text = "Design completed";
				}
				else
				{
					DesignState2.designCompleted = 0;
					this.lblStatus.Text = "Design canelled";
				}
				// Closing ends ShowDialog, which returns control to RunDesign so it can read
				// designCompleted.
				this.Close();
			}
		}

		private void DesignForm_Load(object sender, EventArgs e)
		{
			this.lblStatus.Text = "";
			this.lblCounter.Text = "";
			this.Command1.Enabled = true;
			this.Command2.Enabled = false;
			DesignState2.formVisible = 1;
			// Centres on the primary screen at half of the screen width minus the form width,
			// computed in twips and converted back. At 96 dpi, a 1920-pixel screen and a 259-pixel
			// form give 830.5, which rounds to 830.
			float num = (float)(0.5 * (Support.PixelsToTwipsX((double)Screen.PrimaryScreen.Bounds.Width) - Support.PixelsToTwipsX((double)this.Width)));
			float num2 = (float)(0.5 * (Support.PixelsToTwipsY((double)Screen.PrimaryScreen.Bounds.Height) - Support.PixelsToTwipsY((double)this.Height)));
			this.SetBounds((int)Math.Round(Support.TwipsToPixelsX((double)num)), (int)Math.Round(Support.TwipsToPixelsY((double)num2)), this.Width, this.Height);
			Application.DoEvents();
		}

		private void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Stops ShowStatus, ShowCounter and WaitWhileSuspended from writing to this form's
			// labels after it closes.
			DesignState2.formVisible = 0;
		}

	}
}
