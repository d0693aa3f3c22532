/*
 * Progress window for one design run. The run starts on the form's first activation, runs
 * synchronously on the UI thread, and closes the form when it returns. The shared DesignState
 * module carries data both ways: the Cancel button writes RunState, the run's status helpers write
 * the labels while FormExists is 1, and the outcome is stored in DesignResult. Load centers the
 * form and sets FormExists; FormClosed clears it.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.Compatibility.VB6;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DesignTool
{
	[DesignerGenerated()]
    sealed partial class DesignForm : System.Windows.Forms.Form
    {
		/// <summary>
		/// Only the form-level handlers are attached here. The Click handlers are attached by the
		/// Command1 and Command2 setters, which InitializeComponent calls.
		/// </summary>
		[DebuggerNonUserCode()]
        public DesignForm()
        {
            Activated += Form_Activated;
            Load += DesignForm_Load;
            FormClosed += DesignForm_FormClosed;
			InitializeComponent();
		}
					
        
		//Form remplace la méthode Dispose pour nettoyer la liste des composants.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip HelpToolTip;
		[AccessedThroughProperty("Command1")]
		private System.Windows.Forms.Button _Command1;
		
		[AccessedThroughProperty("Command2")]
		private System.Windows.Forms.Button _Command2;
		
		[AccessedThroughProperty("Label1")]
		private System.Windows.Forms.Label _Label1;
		
		[AccessedThroughProperty("lblStatus")]
		private System.Windows.Forms.Label _lblStatus;
		
		[AccessedThroughProperty("lblCounter")]
		private System.Windows.Forms.Label _lblCounter;
		
		[AccessedThroughProperty("Frame1")]
		private System.Windows.Forms.GroupBox _Frame1;
		
		/// <summary>
		/// The setter moves the Click subscription from the old button to the new one.
		/// Command1_Click therefore stays attached only to the current button, and a replaced
		/// button no longer raises it.
		/// </summary>
		public System.Windows.Forms.Button Command1
		{
			get {
				return _Command1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = Command1_Click;
				if (_Command1 != null) {
					_Command1.Click -= handler;
				}
				_Command1 = value;
				if (_Command1 != null) {
					_Command1.Click += handler;
				}
			}
		}
		
		public System.Windows.Forms.Button Command2
		{
			get {
				return _Command2;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler handler = Command2_Click;
				if (_Command2 != null) {
					_Command2.Click -= handler;
				}
				_Command2 = value;
				if (_Command2 != null) {
					_Command2.Click += handler;
				}
			}
		}
		
		public System.Windows.Forms.Label Label1
		{
			get {
				return _Label1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_Label1 = value;
			}
		}
		
		public System.Windows.Forms.Label lblStatus
		{
			get {
				return _lblStatus;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblStatus = value;
			}
		}
		
		public System.Windows.Forms.Label lblCounter
		{
			get {
				return _lblCounter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_lblCounter = value;
			}
		}
		
		public System.Windows.Forms.GroupBox Frame1
		{
			get {
				return _Frame1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				_Frame1 = value;
			}
		}
		
        //NOTE : la procédure suivante est requise par le Concepteur Windows Form
		//Elle peut être modifiée en utilisant le Concepteur Windows Form.  
		//Ne la modifiez pas en utilisant l'éditeur de code.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DesignForm));
			components = new System.ComponentModel.Container();
			this.HelpToolTip = new System.Windows.Forms.ToolTip(components);
			this.Frame1 = new System.Windows.Forms.GroupBox();
			this.Command1 = new System.Windows.Forms.Button();
			this.Command2 = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblCounter = new System.Windows.Forms.Label();
			this._Frame1.SuspendLayout();
			this.SuspendLayout();
			this.HelpToolTip.Active = true;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Text = "bridaTix (Design - Code Name)";
			this.ClientSize = new System.Drawing.Size(243, 132);
			this.Location = new System.Drawing.Point(213, 114);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ControlBox = true;
			this.Enabled = true;
			this.KeyPreview = false;
			this.Cursor = System.Windows.Forms.Cursors.Default;
			this.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.ShowInTaskbar = true;
			this.HelpButton = false;
			this.WindowState = System.Windows.Forms.FormWindowState.Normal;
			this.Name = "frmDesign";
			this._Frame1.Size = new System.Drawing.Size(227, 119);
			this._Frame1.Location = new System.Drawing.Point(8, 4);
			this._Frame1.TabIndex = 0;
			this._Frame1.BackColor = System.Drawing.SystemColors.Control;
			this._Frame1.Enabled = true;
			this._Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._Frame1.Visible = true;
			this._Frame1.Name = "Frame1";
			this._Command1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._Command1.BackColor = System.Drawing.SystemColors.Control;
			this._Command1.Text = "&Suspend";
			this._Command1.Size = new System.Drawing.Size(81, 25);
			this._Command1.Location = new System.Drawing.Point(126, 80);
			this._Command1.TabIndex = 2;
			this._Command1.CausesValidation = true;
			this._Command1.Enabled = true;
			this._Command1.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Command1.Cursor = System.Windows.Forms.Cursors.Default;
			this._Command1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._Command1.TabStop = true;
			this._Command1.Name = "Command1";
			this._Command2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this._Command2.BackColor = System.Drawing.SystemColors.Control;
			this._Command2.Text = "&Cancel";
			this._Command2.Size = new System.Drawing.Size(81, 25);
			this._Command2.Location = new System.Drawing.Point(14, 80);
			this._Command2.TabIndex = 1;
			this._Command2.CausesValidation = true;
			this._Command2.Enabled = true;
			this._Command2.ForeColor = System.Drawing.SystemColors.ControlText;
			this._Command2.Cursor = System.Windows.Forms.Cursors.Default;
			this._Command2.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._Command2.TabStop = true;
			this._Command2.Name = "Command2";
			this._Label1.Text = "Status:";
			this._Label1.ForeColor = System.Drawing.SystemColors.WindowText;
			this._Label1.Size = new System.Drawing.Size(41, 17);
			this._Label1.Location = new System.Drawing.Point(8, 16);
			this._Label1.TabIndex = 5;
			this._Label1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this._Label1.BackColor = System.Drawing.SystemColors.Control;
			this._Label1.Enabled = true;
			this._Label1.Cursor = System.Windows.Forms.Cursors.Default;
			this._Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._Label1.UseMnemonic = true;
			this._Label1.Visible = true;
			this._Label1.AutoSize = false;
			this._Label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._Label1.Name = "Label1";
			this._lblStatus.Text = "lblStatus";
			this._lblStatus.ForeColor = System.Drawing.SystemColors.WindowText;
			this._lblStatus.Size = new System.Drawing.Size(131, 34);
			this._lblStatus.Location = new System.Drawing.Point(64, 16);
			this._lblStatus.TabIndex = 4;
			this._lblStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this._lblStatus.BackColor = System.Drawing.SystemColors.Control;
			this._lblStatus.Enabled = true;
			this._lblStatus.Cursor = System.Windows.Forms.Cursors.Default;
			this._lblStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lblStatus.UseMnemonic = true;
			this._lblStatus.Visible = true;
			this._lblStatus.AutoSize = false;
			this._lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._lblStatus.Name = "lblStatus";
			this._lblCounter.Text = "lblCounter";
			this._lblCounter.ForeColor = System.Drawing.SystemColors.WindowText;
			this._lblCounter.Size = new System.Drawing.Size(129, 17);
			this._lblCounter.Location = new System.Drawing.Point(64, 51);
			this._lblCounter.TabIndex = 3;
			this._lblCounter.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this._lblCounter.BackColor = System.Drawing.SystemColors.Control;
			this._lblCounter.Enabled = true;
			this._lblCounter.Cursor = System.Windows.Forms.Cursors.Default;
			this._lblCounter.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this._lblCounter.UseMnemonic = true;
			this._lblCounter.Visible = true;
			this._lblCounter.AutoSize = false;
			this._lblCounter.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._lblCounter.Name = "lblCounter";
			this.Controls.Add(this._Frame1);
			this._Frame1.Controls.Add(this._Command1);
			this._Frame1.Controls.Add(this._Command2);
			this._Frame1.Controls.Add(this._Label1);
			this._Frame1.Controls.Add(this._lblStatus);
			this._Frame1.Controls.Add(this._lblCounter);
			this._Frame1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        /// <summary>
        /// Stays 0 until the first activation. Activated fires again each time the form regains
        /// focus, and this flag keeps the design from starting a second time.
        /// </summary>
        byte dirty = 0;

		 /// <summary>
		 /// RunState 2 is read by DesignState.WaitWhileSuspended at the next load step, which
		 /// raises the cancel error that makes RunDesign return 1. Disabling both buttons blocks
		 /// further clicks while the run unwinds.
		 /// </summary>
		 void Command2_Click(object sender, EventArgs e)
		{
			DesignState.RunState = 2;
			lblStatus.Text = DesignState.GetStatus() + " - Cancelling design";
			Command1.Enabled = false;
			Command2.Enabled = false;
			Application.DoEvents();
		}

		void Form_Activated(object sender, EventArgs e)
		{
			if (dirty == 0) {
				dirty = 1;
				DesignState.RunState = 0;
                // RunDesign runs to its end inside this handler. The form responds to input only
                // through the DoEvents calls in the status helpers and in WaitWhileSuspended. A
                // return of 0 sets DesignResult to 1, and any other value sets it to 0.
                if (LoadTableBuilder.RunDesign(null) == 0) {
					DesignState.DesignResult = 1;
					lblStatus.Text = "Design completed";
				} else {
					DesignState.DesignResult = 0;
					lblStatus.Text = "Design canelled";
				}
				Close();
			}
		}

		void DesignForm_Load(object sender, EventArgs e)
		{
			lblStatus.Text = "";
			lblCounter.Text = "";
			
			Command1.Enabled = true;
			Command2.Enabled = false;
			
			// * Indicate that the Design Form exists
			DesignState.FormExists = 1;
			
			// The position is worked out in twips and converted back: left is half of (screen
			// width minus form width). For example, a 1920-pixel screen and a 260-pixel form give
			// 830. StartPosition is Manual, so this SetBounds decides where the form appears.
			float left = (float)(0.5 * (Support.PixelsToTwipsX(Screen.PrimaryScreen.Bounds.Width) - Support.PixelsToTwipsX(this.Width))); // * Center horizontally
			float top = (float)(0.5 * (Support.PixelsToTwipsY(Screen.PrimaryScreen.Bounds.Height) - Support.PixelsToTwipsY(this.Height))); // * Center vertically
			
			this.SetBounds(checked((int) Math.Round(Support.TwipsToPixelsX(left))), checked((int) Math.Round(Support.TwipsToPixelsY(top))), this.Width, this.Height);

			Application.DoEvents();
		}

		void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Stops later status, counter and suspend updates from writing to the labels of a
			// closed form.
			DesignState.FormExists = 0;
		}
	} // Class end.
}
