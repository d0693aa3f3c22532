/*
 * A fixed-size solver dialog whose main button caption (Solve, Suspend, Continue, OK, Exit)
 * decides what each click does, with a Cancel button beside it. Clicks write numeric codes into
 * AnalysisState.StatusFlags, and a suspend loop and the Cancel handler read them back. Timer1
 * copies AnalysisState.ModelTitle into the counter label, and Timer2 acts on the caption. Both
 * timer ticks do nothing while AnalysisState.LogLevel is 0. Assigning a timer or button through
 * its property re-attaches its handler, so InitializeComponent must assign through the properties.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;


namespace FeaAnalysis
{
    using Conversions = Microsoft.VisualBasic.CompilerServices.Conversions;
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal sealed partial class AnalysisForm : global::System.Windows.Forms.Form
    {

        /// <summary>
        /// Owns ToolTip1 and both timers, so the Dispose override releases them along with the
        /// form.
        /// </summary>
        private IContainer components;
        public ToolTip ToolTip1;
        [DebuggerNonUserCode()]
        public AnalysisForm()
        {
            this.Load += this.AnalysisForm_Load;
            this.FormClosed += this.AnalysisForm_FormClosed;
            this.InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose(true), not on the finalizer
            // path.
            if (disposing && components is object)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [DllImport("kernel32.dll", EntryPoint = "GetTempPathA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int GetTempPath(int bufferLength, [MarshalAs(UnmanagedType.VBByRefStr)] ref string buffer);
        /// <summary>
        /// Blocks the UI thread for one second on each pass of the suspend loop in
        /// cmdControl_Click.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Sleep", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern void Sleep(int milliseconds);
        private Timer _Timer2;
        public Timer Timer2
        {
            get
            {
                return _Timer2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // A new delegate to the same method on the same instance compares equal, so -=
                // removes the handler added by an earlier assignment and the old timer stops
                // calling Timer2_Tick.
                EventHandler handler = new EventHandler(Timer2_Tick);
                if (_Timer2 is object)
                {
                    _Timer2.Tick -= handler;
                }

                _Timer2 = value;
                if (_Timer2 is object)
                {
                    _Timer2.Tick += handler;
                }
            }
        }

        private ListBox _lstSolverLog;
        public ListBox lstSolverLog
        {
            get
            {
                return _lstSolverLog;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lstSolverLog = value;
            }
        }

        private Label _lblTotalCount;
        public Label lblTotalCount
        {
            get
            {
                return _lblTotalCount;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblTotalCount = value;
            }
        }

        private Label _lblCounter;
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

        private Label _lblCounterTitle;
        public Label lblCounterTitle
        {
            get
            {
                return _lblCounterTitle;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblCounterTitle = value;
            }
        }

        private Label _Label3;
        public Label Label3
        {
            get
            {
                return _Label3;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label3 = value;
            }
        }

        private Label _lblStatus;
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

        private GroupBox _Frame1;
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

        private Button _cmdCancel;
        public Button cmdCancel
        {
            get
            {
                return _cmdCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Same unhook-then-hook pattern as the timer properties, so a replaced button
                // never calls cmdCancel_Click twice.
                EventHandler handler = new EventHandler(cmdCancel_Click);
                if (_cmdCancel is object)
                {
                    _cmdCancel.Click -= handler;
                }

                _cmdCancel = value;
                if (_cmdCancel is object)
                {
                    _cmdCancel.Click += handler;
                }
            }
        }

        private Timer _Timer1;
        public Timer Timer1
        {
            get
            {
                return _Timer1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(Timer1_Tick);
                if (_Timer1 is object)
                {
                    _Timer1.Tick -= handler;
                }

                _Timer1 = value;
                if (_Timer1 is object)
                {
                    _Timer1.Tick += handler;
                }
            }
        }

        private Button _cmdControl;
        public Button cmdControl
        {
            get
            {
                return _cmdControl;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(cmdControl_Click);
                if (_cmdControl is object)
                {
                    _cmdControl.Click -= handler;
                }

                _cmdControl = value;
                if (_cmdControl is object)
                {
                    _cmdControl.Click += handler;
                }
            }
        }

        /// <summary>
        /// Controls are assigned through their properties, so Timer1, Timer2, cmdCancel and
        /// cmdControl get their handlers here; layout stays suspended until all sizes and positions
        /// are set.
        /// </summary>
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AnalysisForm));
            ToolTip1 = new ToolTip(components);
            Frame1 = new GroupBox();
            lstSolverLog = new ListBox();
            lblTotalCount = new Label();
            lblCounter = new Label();
            lblCounterTitle = new Label();
            Label3 = new Label();
            lblStatus = new Label();
            Timer2 = new Timer(components);
            cmdCancel = new Button();
            Timer1 = new Timer(components);
            cmdControl = new Button();
            Frame1.SuspendLayout();
            SuspendLayout();
            Frame1.BackColor = SystemColors.Control;
            Frame1.Controls.Add(lstSolverLog);
            Frame1.Controls.Add(lblTotalCount);
            Frame1.Controls.Add(lblCounter);
            Frame1.Controls.Add(lblCounterTitle);
            Frame1.Controls.Add(Label3);
            Frame1.Controls.Add(lblStatus);
            Frame1.ForeColor = SystemColors.ControlText;
            Frame1.Location = new System.Drawing.Point(8, 4);
            Frame1.Name = "Frame1";
            Frame1.RightToLeft = RightToLeft.No;
            Frame1.Size = new System.Drawing.Size(301, 312);
            Frame1.TabIndex = 2;
            Frame1.TabStop = false;
            lstSolverLog.BackColor = System.Drawing.Color.White;
            lstSolverLog.BorderStyle = BorderStyle.FixedSingle;
            lstSolverLog.Cursor = Cursors.Default;
            lstSolverLog.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            lstSolverLog.ForeColor = SystemColors.WindowText;
            lstSolverLog.ItemHeight = 15;
            lstSolverLog.Location = new System.Drawing.Point(12, 88);
            lstSolverLog.Name = "lstSolverLog";
            lstSolverLog.RightToLeft = RightToLeft.No;
            lstSolverLog.Size = new System.Drawing.Size(277, 212);
            lstSolverLog.TabIndex = 8;
            lblTotalCount.BackColor = SystemColors.Control;
            lblTotalCount.Cursor = Cursors.Default;
            lblTotalCount.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            lblTotalCount.ForeColor = SystemColors.WindowText;
            lblTotalCount.Location = new System.Drawing.Point(192, 64);
            lblTotalCount.Name = "lblTotalCount";
            lblTotalCount.RightToLeft = RightToLeft.No;
            lblTotalCount.Size = new System.Drawing.Size(55, 18);
            lblTotalCount.TabIndex = 7;
            lblTotalCount.Text = " / 99999";
            lblCounter.BackColor = SystemColors.Control;
            lblCounter.Cursor = Cursors.Default;
            lblCounter.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            lblCounter.ForeColor = SystemColors.WindowText;
            lblCounter.Location = new System.Drawing.Point(144, 64);
            lblCounter.Name = "lblCounter";
            lblCounter.RightToLeft = RightToLeft.No;
            lblCounter.Size = new System.Drawing.Size(45, 25);
            lblCounter.TabIndex = 6;
            lblCounter.Text = "99999";
            lblCounter.TextAlign = System.Drawing.ContentAlignment.TopRight;
            lblCounterTitle.BackColor = SystemColors.Control;
            lblCounterTitle.Cursor = Cursors.Default;
            lblCounterTitle.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            lblCounterTitle.ForeColor = SystemColors.WindowText;
            lblCounterTitle.Location = new System.Drawing.Point(12, 64);
            lblCounterTitle.Name = "lblCounterTitle";
            lblCounterTitle.RightToLeft = RightToLeft.No;
            lblCounterTitle.Size = new System.Drawing.Size(121, 17);
            lblCounterTitle.TabIndex = 5;
            lblCounterTitle.Text = "Self/plate:";
            Label3.BackColor = SystemColors.Control;
            Label3.Cursor = Cursors.Default;
            Label3.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            Label3.ForeColor = System.Drawing.Color.Black;
            Label3.Location = new System.Drawing.Point(12, 16);
            Label3.Name = "Label3";
            Label3.RightToLeft = RightToLeft.No;
            Label3.Size = new System.Drawing.Size(54, 17);
            Label3.TabIndex = 4;
            Label3.Text = "Status:";
            lblStatus.BackColor = SystemColors.Control;
            lblStatus.Cursor = Cursors.Default;
            lblStatus.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            lblStatus.ForeColor = SystemColors.WindowText;
            lblStatus.Location = new System.Drawing.Point(63, 16);
            lblStatus.Name = "lblStatus";
            lblStatus.RightToLeft = RightToLeft.No;
            lblStatus.Size = new System.Drawing.Size(233, 41);
            lblStatus.TabIndex = 3;
            lblStatus.Text = "Label1";
            Timer2.Interval = 1000;
            cmdCancel.BackColor = SystemColors.Control;
            cmdCancel.Cursor = Cursors.Default;
            cmdCancel.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            cmdCancel.ForeColor = SystemColors.ControlText;
            cmdCancel.Location = new System.Drawing.Point(24, 324);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.RightToLeft = RightToLeft.No;
            cmdCancel.Size = new System.Drawing.Size(130, 33);
            cmdCancel.TabIndex = 1;
            cmdCancel.Text = "&Cancel";
            cmdCancel.UseVisualStyleBackColor = false;
            cmdControl.BackColor = SystemColors.Control;
            cmdControl.Cursor = Cursors.Default;
            cmdControl.Font = new System.Drawing.Font("Arial", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, Conversions.ToByte("0"));
            cmdControl.ForeColor = SystemColors.ControlText;
            cmdControl.Location = new System.Drawing.Point(160, 324);
            cmdControl.Name = "cmdControl";
            cmdControl.RightToLeft = RightToLeft.No;
            cmdControl.Size = new System.Drawing.Size(130, 33);
            cmdControl.TabIndex = 0;
            cmdControl.Text = "&Solve";
            cmdControl.UseVisualStyleBackColor = false;
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Control;
            ClientSize = new System.Drawing.Size(317, 367);
            ControlBox = false;
            Controls.Add(Frame1);
            Controls.Add(cmdCancel);
            Controls.Add(cmdControl);
            Cursor = Cursors.Default;
            ForeColor = System.Drawing.Color.FromArgb(192, 192, 192);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Location = new System.Drawing.Point(204, 116);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmAnalysis";
            RightToLeft = RightToLeft.No;
            StartPosition = FormStartPosition.Manual;
            Text = "spWall Solver (FEA Analysis)";
            Frame1.ResumeLayout(false);
            ResumeLayout(false);
        }

        public string GetTempFolder()
        {
            // Path.GetTempPath returns the path with a trailing directory separator.
            string tempPath = System.IO.Path.GetTempPath();
            return tempPath;
        }

        private static void DeleteFileIfExists(string path)
        {
            // File.Exists returns false for null or blank paths, so blank input never reaches
            // File.Delete.
            if (!string.IsNullOrWhiteSpace(path) & System.IO.File.Exists(path))
            {
                System.IO.File.Delete(path);
            }
        }

        /// <summary>
        /// Deletes the six numbered scratch files in AnalysisState.ProjectPath, then the files
        /// named by LastMessage and ReportTitle, skipping any that don't exist; Path.Combine throws
        /// if ProjectPath is null.
        /// </summary>
        public static void DeleteSolverFiles()
        {
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol1.TMP"));
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol2.TMP"));
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol3.TMP"));
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol4.TMP"));
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol5.TMP"));
            DeleteFileIfExists(System.IO.Path.Combine(AnalysisState.ProjectPath, "wal_sol6.TMP"));
            DeleteFileIfExists(AnalysisState.LastMessage);
            DeleteFileIfExists(AnalysisState.ReportTitle);
        }

        [MethodImpl(MethodImplOptions.NoOptimization)]
        private void cmdControl_Click(object sender, EventArgs e)
        {
            // The caption selects the action, and "?? string.Empty" keeps a null Text from
            // matching any case.
            if ((cmdControl.Text ?? "") == ((string)"&Solve"))
            {
                // Code 1 is set before StartSolve runs; the Continue branch sets the same value.
                AnalysisState.StatusFlags = 1;
                StartSolve();
                System.Windows.Forms.Application.DoEvents();
            }
            else if ((cmdControl.Text ?? "") == ((string)"&OK"))
            {
                AnalysisState.StatusFlags = 6;
                AnalysisState.ProgressStage = 1;
                Timer1.Enabled = false;
                Timer2.Enabled = false;
                // FileClose with no arguments closes every file opened through the VisualBasic
                // FileSystem API.
                Microsoft.VisualBasic.FileSystem.FileClose();
                Close();
            }
            else if ((cmdControl.Text ?? "") == ((string)"E&xit"))
            {
                // Code 4 is set before closing, and LogLevel is cleared only after Close, which
                // stops both timer handlers from acting.
                AnalysisState.StatusFlags = 4;
                Timer1.Enabled = false;
                Timer2.Enabled = false;
                Microsoft.VisualBasic.FileSystem.FileClose();
                AnalysisState.ResetModel();
                Close();
                AnalysisState.LogLevel = 0;
            }
            else if ((cmdControl.Text ?? "") == ((string)"&Suspend"))
            {
                // Sets code 2 and enables Cancel, then spins on the UI thread until another
                // handler changes the flag.
                AnalysisState.StatusFlags = 2;
                cmdControl.Text = "&Continue";
                cmdCancel.Enabled = true;
                do
                {
                    // DoEvents lets the Continue click (code 1) or the Cancel click (code 3) run
                    // nested inside this loop. Either one ends the loop after at most one more
                    // one-second Sleep.
                    System.Windows.Forms.Application.DoEvents();
                    Sleep(1000);
                    lblStatus.Text = AnalysisState.GetStatus() + " - Analysis suspended";
                }
                while (AnalysisState.StatusFlags == 2);
                // Runs after the nested handler returns and restores the plain status text, with
                // no suffix.
                lblStatus.Text = AnalysisState.GetStatus();
            }
            else if ((cmdControl.Text ?? "") == ((string)"&Continue"))
            {
                AnalysisState.StatusFlags = 1;
                cmdControl.Text = "&Suspend";
                // Cancel is disabled again while the solve is running, so cmdCancel_Click cannot
                // be reached with code 1.
                cmdCancel.Enabled = false;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        [MethodImpl(MethodImplOptions.NoOptimization)]
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Codes 0, 5 and 4 close the form outright. Code 2 (suspended) turns into a cancel
            // request, and any other code is ignored.
            if (AnalysisState.StatusFlags == 0 | AnalysisState.StatusFlags == 5 | AnalysisState.StatusFlags == 4)
            {
                Timer1.Enabled = false;
                Timer2.Enabled = false;
                Microsoft.VisualBasic.FileSystem.FileClose();
                AnalysisState.ResetModel();
                Close();
                AnalysisState.LogLevel = 0;
                // Code 4 is written after Close, matching what the Exit branch leaves behind.
                AnalysisState.StatusFlags = 4;
            }
            else if (AnalysisState.StatusFlags == 2)
            {
                lblStatus.Text = AnalysisState.GetStatus() + " - Cancelling analysis";
                // Code 3 breaks the suspend loop in cmdControl_Click, and both buttons are
                // disabled so no further command can be issued.
                AnalysisState.StatusFlags = 3;
                cmdCancel.Enabled = false;
                cmdControl.Enabled = false;
                System.Windows.Forms.Application.DoEvents();
            }
        }

        private void Timer1_Tick(object sender, System.EventArgs e)
        {
            // The label is refreshed only while LogLevel is nonzero, so clearing LogLevel freezes
            // it.
            if (AnalysisState.LogLevel != 0)
            {
                lblCounter.Text = AnalysisState.ModelTitle;
            }
        }

        [MethodImpl(MethodImplOptions.NoOptimization)]
        private void Timer2_Tick(object sender, System.EventArgs e)
        {
            if (AnalysisState.LogLevel != 0)
            {
                // Works like an automatic button press: if the caption is still Solve on a tick,
                // StartSolve is called again.
                if ((cmdControl.Text ?? "") == ((string)"&Solve"))
                {
                    StartSolve();
                }
                else if ((cmdControl.Text ?? "") == ((string)"&OK") | (cmdControl.Text ?? "") == ((string)"E&xit"))
                {
                    Microsoft.VisualBasic.FileSystem.FileClose();
                    Close();
                }
            }
        }
    }
}
