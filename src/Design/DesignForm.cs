/*
 * Shows a small progress window for a design run and drives the run itself. The first Activated
 * event resets DesignState.RunState, runs ServiceLoadDesign.RunDesign synchronously, records
 * DesignCompleted from its result and closes the window. During the run, Cancel sets RunState to 2
 * for DesignState.WaitWhileSuspended to act on. DesignState fills the labels through
 * FormHolder.frmDesign, and Load and FormClosed switch DesignState.FormVisible on and off to gate
 * those writes.
 */
namespace Design;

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

[DesignerGenerated]
internal sealed partial class DesignForm : Form
{
    [DebuggerNonUserCode]
    public DesignForm()
    {
        this.Activated += new EventHandler(this.DesignForm_Activated);
        this.Load += new EventHandler(this.DesignForm_Load);
        this.FormClosed += DesignForm_FormClosed;
        this.InitializeComponent();
    }

    [DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        if (disposing && (this.components != null))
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
            // A fresh delegate still removes the old subscription, because delegates compare equal
            // by target and method. Detaching first keeps a replaced button from firing the
            // handler, and the assignment in InitializeComponent is what wires the click.
            EventHandler handler = new(this.Command1_Click);
            var button = this._Command1;
            if (button != null)
            {
                button.Click -= handler;
            }
            this._Command1 = value;
            button = this._Command1;
            if (button != null)
            {
                button.Click += handler;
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
            EventHandler handler = new(this.Command2_Click);
            var button = this._Command2;
            if (button != null)
            {
                button.Click -= handler;
            }
            this._Command2 = value;
            button = this._Command2;
            if (button != null)
            {
                button.Click += handler;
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

    /// <summary>
    /// Builds the control tree, putting five controls into Frame1 and Frame1 into the form, with
    /// layout suspended until every property is set. Location is fixed here, but the Load handler
    /// centres the window again.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        new ResourceManager(typeof(DesignForm));
        this.components = new Container();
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
        this.StartPosition = FormStartPosition.Manual;
        base.FormBorderStyle = FormBorderStyle.FixedSingle;
        this.Text = "bridaTix (Design - Code Name)";
        base.ClientSize = new Size(0xf3, 0x84);
        this.Location = new Point(0xd5, 0x72);
        this.ForeColor = SystemColors.WindowText;
        base.MaximizeBox = false;
        base.MinimizeBox = false;
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = SystemColors.Control;
        base.ControlBox = true;
        base.Enabled = true;
        base.KeyPreview = false;
        this.Cursor = Cursors.Default;
        this.RightToLeft = RightToLeft.No;
        base.ShowInTaskbar = true;
        base.HelpButton = false;
        this.WindowState = FormWindowState.Normal;
        this.Name = "frmDesign";
        this.Frame1.Size = new Size(0xe3, 0x77);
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
        this.Command1.Size = new Size(0x51, 0x19);
        this.Command1.Location = new Point(0x7e, 80);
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
        this.Command2.Size = new Size(0x51, 0x19);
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
        this.Label1.Size = new Size(0x29, 0x11);
        this.Label1.Location = new Point(8, 0x10);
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
        this.lblStatus.Size = new Size(0x83, 0x22);
        this.lblStatus.Location = new Point(0x40, 0x10);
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
        this.lblCounter.Size = new Size(0x81, 0x11);
        this.lblCounter.Location = new Point(0x40, 0x33);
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
        this.Controls.Add(this.Frame1);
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
        // WaitWhileSuspended checks for 2 after its wait loop and then raises the cancel error.
        // The design therefore stops at its next call to that method, not here.
        DesignState.RunState = 2;
        this.lblStatus.Text = DesignState.GetStatus() + " - Cancelling design";
        this.Command1.Enabled = false;
        this.Command2.Enabled = false;
        Application.DoEvents();
    }

    private void DesignForm_Activated(object sender, EventArgs e)
    {
        // Activated fires each time the window regains focus, so the flag lets the design start
        // only on the first one.
        if (this.hasActivated == 0)
        {
            this.hasActivated = 1;
            DesignState.RunState = 0;
            // RunDesign runs on the UI thread inside this handler, so the window answers clicks
            // only when DoEvents runs, as in DesignState.ShowStatus, ShowCounter and
            // WaitWhileSuspended. A result of 0 counts as completed, and any other value as
            // cancelled.
            if (ServiceLoadDesign.RunDesign(null) == 0)
            {
                DesignState.DesignCompleted = 1;
                this.lblStatus.Text = "Design completed";
            }
            else
            {
                DesignState.DesignCompleted = 0;
                this.lblStatus.Text = "Design canelled";
            }
            // Closing raises FormClosed, which clears FormVisible so DesignState stops writing to
            // this form's labels.
            this.Close();
        }
    }

    private void DesignForm_Load(object sender, EventArgs e)
    {
        this.lblStatus.Text = "";
        this.lblCounter.Text = "";
        this.Command1.Enabled = true;
        this.Command2.Enabled = false;
        DesignState.FormVisible = 1;
        // Half the gap between screen and form size gives the centring offset. For a 1920-pixel
        // screen and a 250-pixel form, x comes back from twips as 835 pixels.
        var x = (float)(0.5 * (Support.PixelsToTwipsX((double)Screen.PrimaryScreen.Bounds.Width) - Support.PixelsToTwipsX((double)this.Width)));
        var y = (float)(0.5 * (Support.PixelsToTwipsY((double)Screen.PrimaryScreen.Bounds.Height) - Support.PixelsToTwipsY((double)this.Height)));
        checked
        {
            this.SetBounds((int)Math.Round(Support.TwipsToPixelsX((double)x)), (int)Math.Round(Support.TwipsToPixelsY((double)y)), this.Width, this.Height);
            Application.DoEvents();
        }
    }

    private void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
    {
        DesignState.FormVisible = 0;
    }

    [AccessedThroughProperty("Command1")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Button _Command1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [AccessedThroughProperty("Command2")]
    private Button _Command2;

    [AccessedThroughProperty("Label1")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Label _Label1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [AccessedThroughProperty("lblStatus")]
    private Label _lblStatus;

    [AccessedThroughProperty("lblCounter")]
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Label _lblCounter;

    private IContainer components;

    public ToolTip ToolTip1;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    [AccessedThroughProperty("Frame1")]
    private GroupBox _Frame1;

    /// <summary>
    /// Stays 0 until the first Activated event and is 1 afterwards; a form made by
    /// FormHolder.ResetDesignForm starts at 0 again.
    /// </summary>
    private byte hasActivated;
}
