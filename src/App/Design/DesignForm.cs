/*
 * Small progress window that drives one design run. On its first activation it calls
 * EnvelopeCalculator.RunDesign on the UI thread, records pass or fail in DesignState, and then
 * closes itself. While the run works, DesignState helpers write into lblStatus and lblCounter and
 * pump messages, so the Cancel handler can set DesignState.DesignStatus to 2; WaitWhileSuspended
 * then turns that into a raised error. Load centers the window and sets DesignState.FormReady to
 * 1, FormClosed sets it back to 0, and the helpers check that flag before touching the labels.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;

namespace App.Design
{
    [DesignerGenerated]
    internal sealed partial class DesignForm : Form
    {
        private IContainer components;

        /// <summary>
        /// Zero until the first Activated event, which sets it to 1. Activated fires again whenever
        /// the window regains focus, so this keeps later activations from starting a second run.
        /// </summary>
        private byte designStarted;

        public ToolTip HintProvider;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Command1")]
        private Button _Command1;

        [AccessedThroughProperty("Command2")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Button _Command2;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Label1")]
        private Label _Label1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblStatus")]
        private Label _lblStatus;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblCounter")]
        private Label _lblCounter;

        [AccessedThroughProperty("Frame1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GroupBox _Frame1;

        [DebuggerNonUserCode]
        public DesignForm()
        {
            // These handlers are attached before InitializeComponent runs. The button Click
            // handlers are attached separately, by the Command1 and Command2 property setters,
            // when InitializeComponent assigns the buttons.
            this.Activated += this.DesignForm_Activated;
            this.Load += this.DesignForm_Load;
            this.FormClosed += this.DesignForm_FormClosed;
            this.InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here, and it owns the HintProvider tooltip. The child
            // controls are released by base.Dispose through the Controls collection.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public Button Command1
        {
            get
            {
                return this._Command1;
            }
            // Moves the Click handler from the old button to the new one; assigning null just
            // detaches it. Removing a freshly created delegate works because delegates compare
            // equal when they wrap the same method on the same instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = new EventHandler(Command1_Click);
                Button button = this._Command1;
                if (button != null)
                {
                    button.Click -= value2;
                }
                this._Command1 = value;
                button = this._Command1;
                if (button != null)
                {
                    button.Click += value2;
                }
            }
        }

        public Button Command2
        {
            get
            {
                return _Command2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = new EventHandler(Command2_Click);
                Button button = this._Command2;
                if (button != null)
                {
                    button.Click -= value2;
                }
                this._Command2 = value;
                button = this._Command2;
                if (button != null)
                {
                    button.Click += value2;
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
                return _lblStatus;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblStatus = value;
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
                return _Frame1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Frame1 = value;
            }
        }

        /// <summary>
        /// Assigns every control through its property, which wires the button Click handlers.
        /// Layout stays suspended until all five controls sit in Frame1 and Frame1 sits on the
        /// form. The Manual Location is only a start, because Load recenters the window. Cancel
        /// (Command2) comes first in tab order, and the ampersand in each caption marks its access
        /// key.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            ResourceManager resources = new System.Resources.ResourceManager(typeof(DesignForm));
            this.components = new System.ComponentModel.Container();
            this.HintProvider = new System.Windows.Forms.ToolTip(this.components);
            this.Frame1 = new System.Windows.Forms.GroupBox();
            this.Command1 = new System.Windows.Forms.Button();
            this.Command2 = new System.Windows.Forms.Button();
            this.Label1 = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCounter = new System.Windows.Forms.Label();
            this.Frame1.SuspendLayout();
            this.SuspendLayout();
            // 
            // HintProvider
            // 
            this.HintProvider.Active = true;
            // 
            // Frame1
            // 
            this.Frame1.BackColor = System.Drawing.SystemColors.Control;
            this.Frame1.Controls.Add(this.Command1);
            this.Frame1.Controls.Add(this.Command2);
            this.Frame1.Controls.Add(this.Label1);
            this.Frame1.Controls.Add(this.lblStatus);
            this.Frame1.Controls.Add(this.lblCounter);
            this.Frame1.Enabled = true;
            this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Frame1.Location = new System.Drawing.Point(8, 4);
            this.Frame1.Name = "Frame1";
            this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Frame1.Size = new System.Drawing.Size(227, 119);
            this.Frame1.TabIndex = 0;
            this.Frame1.Visible = true;
            // 
            // Command1
            // 
            this.Command1.BackColor = System.Drawing.SystemColors.Control;
            this.Command1.CausesValidation = true;
            this.Command1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Command1.Enabled = true;
            this.Command1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Command1.Location = new System.Drawing.Point(126, 80);
            this.Command1.Name = "Command1";
            this.Command1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Command1.Size = new System.Drawing.Size(81, 25);
            this.Command1.TabIndex = 2;
            this.Command1.TabStop = true;
            this.Command1.Text = "&Suspend";
            this.Command1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Command2
            // 
            this.Command2.BackColor = System.Drawing.SystemColors.Control;
            this.Command2.CausesValidation = true;
            this.Command2.Cursor = System.Windows.Forms.Cursors.Default;
            this.Command2.Enabled = true;
            this.Command2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.Command2.Location = new System.Drawing.Point(14, 80);
            this.Command2.Name = "Command2";
            this.Command2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Command2.Size = new System.Drawing.Size(81, 25);
            this.Command2.TabIndex = 1;
            this.Command2.TabStop = true;
            this.Command2.Text = "&Cancel";
            this.Command2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Label1
            // 
            this.Label1.AutoSize = false;
            this.Label1.BackColor = System.Drawing.SystemColors.Control;
            this.Label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Label1.Enabled = true;
            this.Label1.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Label1.Location = new System.Drawing.Point(8, 16);
            this.Label1.Name = "Label1";
            this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Label1.Size = new System.Drawing.Size(41, 17);
            this.Label1.TabIndex = 5;
            this.Label1.Text = "Status:";
            this.Label1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.Label1.UseMnemonic = true;
            this.Label1.Visible = true;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = false;
            this.lblStatus.BackColor = System.Drawing.SystemColors.Control;
            this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblStatus.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblStatus.Enabled = true;
            this.lblStatus.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblStatus.Location = new System.Drawing.Point(64, 16);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblStatus.Size = new System.Drawing.Size(131, 34);
            this.lblStatus.TabIndex = 4;
            this.lblStatus.Text = "lblStatus";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblStatus.UseMnemonic = true;
            this.lblStatus.Visible = true;
            // 
            // lblCounter
            // 
            this.lblCounter.AutoSize = false;
            this.lblCounter.BackColor = System.Drawing.SystemColors.Control;
            this.lblCounter.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lblCounter.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblCounter.Enabled = true;
            this.lblCounter.ForeColor = System.Drawing.SystemColors.WindowText;
            this.lblCounter.Location = new System.Drawing.Point(64, 51);
            this.lblCounter.Name = "lblCounter";
            this.lblCounter.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblCounter.Size = new System.Drawing.Size(129, 17);
            this.lblCounter.TabIndex = 3;
            this.lblCounter.Text = "lblCounter";
            this.lblCounter.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblCounter.UseMnemonic = true;
            this.lblCounter.Visible = true;
            // 
            // frmDesign
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(243, 132);
            this.ControlBox = true;
            this.Controls.Add(this.Frame1);
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Enabled = true;
            this.ForeColor = System.Drawing.SystemColors.WindowText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = false;
            this.KeyPreview = false;
            this.Location = new System.Drawing.Point(213, 114);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDesign";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "spWall (Design - Code Name)";
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            this.Frame1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Status 2 makes the next WaitWhileSuspended call raise its error. Both buttons are
        /// disabled so neither can be pressed again. DoEvents repaints the label at once, because
        /// the design run keeps the UI thread busy.
        /// </summary>
        private void Command2_Click(object sender, EventArgs e)
        {
            DesignState.DesignStatus = 2;
            this.lblStatus.Text = DesignState.GetStatusText() + " - Cancelling design";
            this.Command1.Enabled = false;
            this.Command2.Enabled = false;
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Runs the design once, synchronously inside this handler, after resetting DesignStatus to
        /// 0. A return of 0 counts as passed; any other value stores DesignPassed = 0. Close then
        /// fires FormClosed, which clears FormReady.
        /// </summary>
        private void DesignForm_Activated(object sender, EventArgs e)
        {
            if (this.designStarted == 0)
            {
                this.designStarted = 1;
                DesignState.DesignStatus = 0;
                if (EnvelopeCalculator.RunDesign(null) == 0)
                {
                    DesignState.DesignPassed = 1;
                    this.lblStatus.Text = "Design completed";
                }
                else
                {
                    DesignState.DesignPassed = 0;
                    this.lblStatus.Text = "Design cancelled";
                }
                this.Close();
            }
        }

        /// <summary>
        /// Starts with empty labels, Suspend enabled and Cancel disabled. It raises FormReady so
        /// that DesignState helpers may write into the labels.
        /// </summary>
        private void DesignForm_Load(object sender, EventArgs e)
        {
            this.lblStatus.Text = "";
            this.lblCounter.Text = "";
            this.Command1.Enabled = true;
            this.Command2.Enabled = false;
            DesignState.FormReady = 1;
            // Centers on the primary screen using half the size difference, computed in twips and
            // converted back to pixels. For example, a 1920-pixel-wide screen and a 250-pixel-wide
            // form give x = (1920 − 250) / 2 = 835.
            float num = (float)(0.5 *
                (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width)
                    - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(this.Width)));
            float num2 = (float)(0.5 *
                (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height)
                    - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(this.Height)));
            // Under checked arithmetic, an out-of-range cast of the rounded coordinates throws
            // OverflowException instead of wrapping.
            checked
            {
                this.SetBounds((int)System.Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsX(num)),
                    (int)System.Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsY(num2)), this.Width, this.Height);
                System.Windows.Forms.Application.DoEvents();
            }
        }

        /// <summary>
        /// Clearing the flag stops the DesignState helpers from writing into this window's labels,
        /// though they still pump messages.
        /// </summary>
        private void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            DesignState.FormReady = 0;
        }
    }
}
