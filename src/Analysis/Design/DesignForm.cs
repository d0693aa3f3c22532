/*
 * Shows a small progress window that runs the design the first time it is activated and closes
 * itself when the run returns. Load sets SharedState.DisplayActive to 1 so the engine's status and
 * counter updates reach lblStatus and lblCounter, and FormClosed sets it back to 0. The run
 * happens on the UI thread inside the Activated handler. The buttons can therefore respond only
 * while the engine pumps messages through Application.DoEvents. Cancel works by setting
 * SharedState.RunState to 2, which the engine checks between sections.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;

namespace Analysis.Design
{
    [DesignerGenerated()]
    internal sealed partial class DesignForm : Form
    {

        //Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The container is created in InitializeComponent and owns the ToolTip, so disposing
            // it also releases the tooltip.
            if (disposing && components is object)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.ToolTip Hints;
        /// <summary>
        /// The setter moves the Click handler from the previous button to the new one. Replacing
        /// the button therefore keeps exactly one subscription, and assigning null leaves none.
        /// Synchronized locks the form instance while the swap happens.
        /// </summary>
        public Button Command1
        {
            get
            {
                return _Command1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Command1_Click;
                Button withEventsField_Command1 = _Command1;
                if (withEventsField_Command1 is object)
                {
                    withEventsField_Command1.Click -= handler;
                }

                _Command1 = value;
                withEventsField_Command1 = _Command1;
                if (withEventsField_Command1 is object)
                {
                    withEventsField_Command1.Click += handler;
                }
            }
        }

        private Button _Command1;
        /// <summary>
        /// Same handler swap as Command1, here for Command2_Click.
        /// </summary>
        public Button Command2
        {
            get
            {
                return _Command2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = Command2_Click;
                Button withEventsField_Command2 = _Command2;
                if (withEventsField_Command2 is object)
                {
                    withEventsField_Command2.Click -= handler;
                }

                _Command2 = value;
                withEventsField_Command2 = _Command2;
                if (withEventsField_Command2 is object)
                {
                    withEventsField_Command2.Click += handler;
                }
            }
        }

        private Button _Command2;
        public Label Label1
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

        private Label _Label1;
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

        private Label _lblStatus;
        public Label lblCounter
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

        private Label _lblCounter;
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

        private GroupBox _Frame1;
        /// <summary>
        /// Creates the controls and places them inside Frame1 while layout is suspended. Assigning
        /// Command1 and Command2 through their properties is what attaches their Click handlers.
        /// Tab order puts Cancel (1) before Suspend (2), and the ampersands give Alt+S and Alt+C
        /// mnemonics. The fixed start location set here is replaced by a centred one in Load.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.Resources.ResourceManager(typeof(DesignForm));
            components = new System.ComponentModel.Container();
            Hints = new System.Windows.Forms.ToolTip(components);
            Frame1 = new System.Windows.Forms.GroupBox();
            Command1 = new System.Windows.Forms.Button();
            Command2 = new System.Windows.Forms.Button();
            Label1 = new System.Windows.Forms.Label();
            lblStatus = new System.Windows.Forms.Label();
            lblCounter = new System.Windows.Forms.Label();
            Frame1.SuspendLayout();
            SuspendLayout();
            Hints.Active = true;
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Text = "bridaTix (Design - Code Name)";
            ClientSize = new System.Drawing.Size(243, 132);
            Location = new System.Drawing.Point(213, 114);
            ForeColor = System.Drawing.SystemColors.WindowText;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Control;
            ControlBox = true;
            Enabled = true;
            KeyPreview = false;
            Cursor = Cursors.Default;
            RightToLeft = RightToLeft.No;
            ShowInTaskbar = true;
            HelpButton = false;
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            Name = "frmDesign";
            Frame1.Size = new System.Drawing.Size(227, 119);
            Frame1.Location = new System.Drawing.Point(8, 4);
            Frame1.TabIndex = 0;
            Frame1.BackColor = System.Drawing.SystemColors.Control;
            Frame1.Enabled = true;
            Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
            Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            Frame1.Visible = true;
            Frame1.Name = "Frame1";
            Command1.TextAlign = ContentAlignment.MiddleCenter;
            Command1.BackColor = System.Drawing.SystemColors.Control;
            Command1.Text = "&Suspend";
            Command1.Size = new System.Drawing.Size(81, 25);
            Command1.Location = new System.Drawing.Point(126, 80);
            Command1.TabIndex = 2;
            Command1.CausesValidation = true;
            Command1.Enabled = true;
            Command1.ForeColor = System.Drawing.SystemColors.ControlText;
            Command1.Cursor = Cursors.Default;
            Command1.RightToLeft = RightToLeft.No;
            Command1.TabStop = true;
            Command1.Name = "Command1";
            Command2.TextAlign = ContentAlignment.MiddleCenter;
            Command2.BackColor = System.Drawing.SystemColors.Control;
            Command2.Text = "&Cancel";
            Command2.Size = new System.Drawing.Size(81, 25);
            Command2.Location = new System.Drawing.Point(14, 80);
            Command2.TabIndex = 1;
            Command2.CausesValidation = true;
            Command2.Enabled = true;
            Command2.ForeColor = System.Drawing.SystemColors.ControlText;
            Command2.Cursor = Cursors.Default;
            Command2.RightToLeft = RightToLeft.No;
            Command2.TabStop = true;
            Command2.Name = "Command2";
            Label1.Text = "Status:";
            Label1.ForeColor = System.Drawing.SystemColors.WindowText;
            Label1.Size = new System.Drawing.Size(41, 17);
            Label1.Location = new System.Drawing.Point(8, 16);
            Label1.TabIndex = 5;
            Label1.TextAlign = ContentAlignment.TopLeft;
            Label1.BackColor = System.Drawing.SystemColors.Control;
            Label1.Enabled = true;
            Label1.Cursor = Cursors.Default;
            Label1.RightToLeft = RightToLeft.No;
            Label1.UseMnemonic = true;
            Label1.Visible = true;
            Label1.AutoSize = false;
            Label1.BorderStyle = BorderStyle.None;
            Label1.Name = "Label1";
            lblStatus.Text = "lblStatus";
            lblStatus.ForeColor = System.Drawing.SystemColors.WindowText;
            lblStatus.Size = new System.Drawing.Size(131, 34);
            lblStatus.Location = new System.Drawing.Point(64, 16);
            lblStatus.TabIndex = 4;
            lblStatus.TextAlign = ContentAlignment.TopLeft;
            lblStatus.BackColor = System.Drawing.SystemColors.Control;
            lblStatus.Enabled = true;
            lblStatus.Cursor = Cursors.Default;
            lblStatus.RightToLeft = RightToLeft.No;
            lblStatus.UseMnemonic = true;
            lblStatus.Visible = true;
            lblStatus.AutoSize = false;
            lblStatus.BorderStyle = BorderStyle.None;
            lblStatus.Name = "lblStatus";
            lblCounter.Text = "lblCounter";
            lblCounter.ForeColor = System.Drawing.SystemColors.WindowText;
            lblCounter.Size = new System.Drawing.Size(129, 17);
            lblCounter.Location = new System.Drawing.Point(64, 51);
            lblCounter.TabIndex = 3;
            lblCounter.TextAlign = ContentAlignment.TopLeft;
            lblCounter.BackColor = System.Drawing.SystemColors.Control;
            lblCounter.Enabled = true;
            lblCounter.Cursor = Cursors.Default;
            lblCounter.RightToLeft = RightToLeft.No;
            lblCounter.UseMnemonic = true;
            lblCounter.Visible = true;
            lblCounter.AutoSize = false;
            lblCounter.BorderStyle = BorderStyle.None;
            lblCounter.Name = "lblCounter";
            Controls.Add(Frame1);
            Frame1.Controls.Add(Command1);
            Frame1.Controls.Add(Command2);
            Frame1.Controls.Add(Label1);
            Frame1.Controls.Add(lblStatus);
            Frame1.Controls.Add(lblCounter);
            Frame1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        private void Command2_Click(object sender, EventArgs e)
        {
            // WaitWhileSuspended reads the value 2 at the engine's next pause point and raises an
            // error that ends the run. The status line shows the cancel at once. Both buttons are
            // disabled so neither can be pressed again, and DoEvents repaints before control goes
            // back to the engine.
            SharedState.RunState = 2;
            lblStatus.Text = SharedState.GetStatusText() + " - Cancelling design";
            Command1.Enabled = false;
            Command2.Enabled = false;
            Application.DoEvents();
        }

        private void DesignForm_Activated(object sender, EventArgs e)
        {
            // Activated fires again each time the window regains focus, including while the run
            // pumps messages. The byte guard keeps the design from starting a second time.
            if (activatedOnce == 0)
            {
                activatedOnce = 1;
                SharedState.RunState = 0;
                // A 0 return means the run completed; ResultCode 1 is what
                // Notifier.GetDesignStatus then reports. Close ends the ShowDialog call that
                // opened this window.
                if (Optimizer.RunDesign(null) == 0)
                {
                    SharedState.ResultCode = 1;
                    lblStatus.Text = "Design completed";
                }
                else
                {
                    SharedState.ResultCode = 0;
                    lblStatus.Text = "Design canelled";
                }

                Close();
            }
        }

        /// <summary>
        /// Zero until the first activation. A new instance from FormHolder.ResetDesignForm starts
        /// at zero again.
        /// </summary>
        private byte activatedOnce;
        private void DesignForm_Load(object sender, EventArgs e)
        {
            float left;
            float top;
            lblStatus.Text = "";
            lblCounter.Text = "";
            // Suspend starts enabled and Cancel disabled.
            Command1.Enabled = true;
            Command2.Enabled = false;
            SharedState.DisplayActive = 1;
            // Centres the window on the primary screen: half the difference between screen and
            // window size, worked out in twips and converted back. At 15 twips per pixel, a
            // 1920-pixel screen and a 260-pixel window give (28800 − 3900) / 2 = 12450 twips,
            // which is a Left of 830.
            left = (float)((Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(Screen.PrimaryScreen.Bounds.Width) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX(Width)) / 2.0d);
            Left = (int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsX(left));
            top = (float)((Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(Screen.PrimaryScreen.Bounds.Height) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY(Height)) / 2.0d);
            Top = (int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsY(top));
            Application.DoEvents();
        }

        private void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Once this is 0, SharedState no longer writes to the labels of the closed form.
            SharedState.DisplayActive = 0;
        }

        [DebuggerNonUserCode()]
        public DesignForm()
        {
            // The form's own events are wired here. The button handlers are attached by the
            // property setters during InitializeComponent.
            Activated += DesignForm_Activated;
            Load += DesignForm_Load;
            FormClosed += DesignForm_FormClosed;
            InitializeComponent();
        }
    }
}
