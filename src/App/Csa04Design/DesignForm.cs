/*
 * Shows a small fixed-size dialog that runs the design once and reports its progress through two
 * labels, with Suspend and Cancel buttons. The constructor wires Load, Activated and FormClosed
 * before InitializeComponent builds the group box and its controls. Load clears the labels,
 * centres the window and sets DesignModule.FormLoadedFlag so that DesignModule may write to the
 * labels. The first Activated then runs ServiceLoadModule.RunDesign synchronously, records the
 * outcome in DesignModule.DesignCompletedFlag and closes the form, and FormClosed clears the flag
 * again. Cancel reaches the running design only through the shared static
 * DesignModule.DesignState.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
#endregion
namespace App.Csa04Design
{
  #pragma warning disable CS8618
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    internal sealed partial class DesignForm : Form
    {
      /// <summary>
      /// Owns ToolTip1, so the Dispose override releases the tooltip along with it. It stays null
      /// if InitializeComponent has not run, which is why Dispose checks for null.
      /// </summary>
      private System.ComponentModel.IContainer components;
      private byte activated;

      [DebuggerNonUserCode()]
      public DesignForm()
      {
        // The handlers are attached before InitializeComponent. None of them can fire until the
        // form is shown, so the controls exist by the time they run.
        Activated += new EventHandler(DesignForm_Activated);
        Load += new EventHandler(DesignForm_Load);
        FormClosed += new FormClosedEventHandler(DesignForm_FormClosed);
        InitializeComponent();
      }

      [DebuggerNonUserCode()]
      protected override void Dispose(bool disposing)
      {
        if (disposing && components != null)
        {
          components.Dispose();
        }
        base.Dispose(disposing);
      }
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

      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      [AccessedThroughProperty("lblStatus")]
      private Label _lblStatus;

      [AccessedThroughProperty("lblCounter")]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private Label _lblCounter;

      [AccessedThroughProperty("Frame1")]
      [DebuggerBrowsable(DebuggerBrowsableState.Never)]
      private GroupBox _Frame1;

      public Button Command1
      {
        get
        {
          return this._Command1;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        set
        {
          // A fresh delegate to the same method compares equal, so the -= removes the handler
          // attached to the previous button. Assigning a new button therefore moves the single
          // Click handler across, and assigning null only detaches it.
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
          return this._Command2;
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

      /// <summary>
      /// The label and group-box setters only store the control. Unlike the button setters, they
      /// attach no events.
      /// </summary>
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
      /// Assigning through the properties rather than the fields is what attaches the button Click
      /// handlers. Layout is suspended while the controls are configured and added to Frame1, then
      /// resumed once at the end. The tab order puts Cancel (1) before Suspend (2).
      /// </summary>
      [DebuggerStepThrough()]
      private void InitializeComponent()
      {
        new System.Resources.ResourceManager(typeof(DesignForm));
        this.components = new System.ComponentModel.Container();
        this.ToolTip1 = new ToolTip(this.components);
        this.Frame1 = new GroupBox();
        this.Command1 = new Button();
        this.Command2 = new Button();
        this.Label1 = new Label();
        this.lblStatus = new Label();
        this.lblCounter = new Label();
        this.Frame1.SuspendLayout();
        this.SuspendLayout();
        this.ToolTip1.Active = true;
        this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.Text = "spWall (Design - Code Name)";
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
        this.Frame1.Size = new System.Drawing.Size(227, 119);
        this.Frame1.Location = new System.Drawing.Point(8, 4);
        this.Frame1.TabIndex = 0;
        this.Frame1.BackColor = System.Drawing.SystemColors.Control;
        this.Frame1.Enabled = true;
        this.Frame1.ForeColor = System.Drawing.SystemColors.ControlText;
        this.Frame1.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.Frame1.Visible = true;
        this.Frame1.Name = "Frame1";
        this.Command1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.Command1.BackColor = System.Drawing.SystemColors.Control;
        this.Command1.Text = "&Suspend";
        this.Command1.Size = new System.Drawing.Size(81, 25);
        this.Command1.Location = new System.Drawing.Point(126, 80);
        this.Command1.TabIndex = 2;
        this.Command1.CausesValidation = true;
        this.Command1.Enabled = true;
        this.Command1.ForeColor = System.Drawing.SystemColors.ControlText;
        this.Command1.Cursor = System.Windows.Forms.Cursors.Default;
        this.Command1.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.Command1.TabStop = true;
        this.Command1.Name = "Command1";
        this.Command2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.Command2.BackColor = System.Drawing.SystemColors.Control;
        this.Command2.Text = "&Cancel";
        this.Command2.Size = new System.Drawing.Size(81, 25);
        this.Command2.Location = new System.Drawing.Point(14, 80);
        this.Command2.TabIndex = 1;
        this.Command2.CausesValidation = true;
        this.Command2.Enabled = true;
        this.Command2.ForeColor = System.Drawing.SystemColors.ControlText;
        this.Command2.Cursor = System.Windows.Forms.Cursors.Default;
        this.Command2.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.Command2.TabStop = true;
        this.Command2.Name = "Command2";
        this.Label1.Text = "Status:";
        this.Label1.ForeColor = System.Drawing.SystemColors.WindowText;
        this.Label1.Size = new System.Drawing.Size(41, 17);
        this.Label1.Location = new System.Drawing.Point(8, 16);
        this.Label1.TabIndex = 5;
        this.Label1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        this.Label1.BackColor = System.Drawing.SystemColors.Control;
        this.Label1.Enabled = true;
        this.Label1.Cursor = System.Windows.Forms.Cursors.Default;
        this.Label1.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.Label1.UseMnemonic = true;
        this.Label1.Visible = true;
        this.Label1.AutoSize = false;
        this.Label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.Label1.Name = "Label1";
        this.lblStatus.Text = "lblStatus";
        this.lblStatus.ForeColor = System.Drawing.SystemColors.WindowText;
        this.lblStatus.Size = new System.Drawing.Size(131, 34);
        this.lblStatus.Location = new System.Drawing.Point(64, 16);
        this.lblStatus.TabIndex = 4;
        this.lblStatus.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        this.lblStatus.BackColor = System.Drawing.SystemColors.Control;
        this.lblStatus.Enabled = true;
        this.lblStatus.Cursor = System.Windows.Forms.Cursors.Default;
        this.lblStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.lblStatus.UseMnemonic = true;
        this.lblStatus.Visible = true;
        this.lblStatus.AutoSize = false;
        this.lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lblStatus.Name = "lblStatus";
        this.lblCounter.Text = "lblCounter";
        this.lblCounter.ForeColor = System.Drawing.SystemColors.WindowText;
        this.lblCounter.Size = new System.Drawing.Size(129, 17);
        this.lblCounter.Location = new System.Drawing.Point(64, 51);
        this.lblCounter.TabIndex = 3;
        this.lblCounter.TextAlign = System.Drawing.ContentAlignment.TopLeft;
        this.lblCounter.BackColor = System.Drawing.SystemColors.Control;
        this.lblCounter.Enabled = true;
        this.lblCounter.Cursor = System.Windows.Forms.Cursors.Default;
        this.lblCounter.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.lblCounter.UseMnemonic = true;
        this.lblCounter.Visible = true;
        this.lblCounter.AutoSize = false;
        this.lblCounter.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lblCounter.Name = "lblCounter";
        this.Controls.Add(this.Frame1);
        this.Frame1.Controls.Add(this.Command1);
        this.Frame1.Controls.Add(this.Command2);
        this.Frame1.Controls.Add(this.Label1);
        this.Frame1.Controls.Add(this.lblStatus);
        this.Frame1.Controls.Add(this.lblCounter);
        this.Frame1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
      }

      /// <summary>
      /// Runs during the design, when one of DesignModule's DoEvents calls dispatches the click.
      /// </summary>
      private void Command2_Click(object sender, EventArgs e)
      {
        // Setting DesignState to 2 makes the next WaitWhileSuspended call raise the cancel error,
        // which is how the running design stops.
        DesignModule.DesignState = 2;
        // Only the label gets the suffix. The stored status stays plain, so WaitWhileSuspended can
        // write it back before raising the cancel.
        lblStatus.Text = DesignModule.GetStatusText() + " - Cancelling design";
        // Both buttons are disabled so a cancel cannot be issued twice and suspend cannot clear
        // the cancel state.
        Command1.Enabled = false;
        Command2.Enabled = false;
        // DoEvents repaints the status at once, because the design loop keeps the message queue
        // busy.
        Application.DoEvents();
      }

      private void DesignForm_Activated(object sender, EventArgs e)
      {
        // Activated fires again each time the window regains focus, so this byte makes sure the
        // design runs only once per form instance.
        if (activated == 0)
        {
          activated = 1;
          // DesignState is reset to 0 so a suspend or cancel left over from an earlier run does
          // not stop this one.
          DesignModule.DesignState = 0;
          // The design runs synchronously inside Activated, so the form stays open only while it
          // runs and Close follows at once.
          if (ServiceLoadModule.RunDesign(null) == 0)
          {
            // A zero return counts as a completed design; any other value counts as cancelled.
            DesignModule.DesignCompletedFlag = 1;
            // Close follows right after, so this text shows only for the moment before the window
            // goes.
            lblStatus.Text = "Design completed";
          }
          else
          {
            DesignModule.DesignCompletedFlag = 0;
            lblStatus.Text = "Design canelled";
          }
          // Close raises FormClosed, which clears FormLoadedFlag. A closed instance cannot be
          // shown again, so DesignFormHost.ResetDesignForm must replace it before the next run.
          Close();
        }
      }

      private void DesignForm_Load(object sender, EventArgs e)
      {
        // Clearing both labels replaces the designer's placeholder texts before the form is first
        // shown.
        lblStatus.Text = "";
        lblCounter.Text = "";
        Command1.Enabled = true;
        // Cancel starts disabled, and nothing shown here enables it again.
        Command2.Enabled = false;
        // FormLoadedFlag tells DesignModule that the labels can be updated; it is cleared again in
        // FormClosed.
        DesignModule.FormLoadedFlag = 1;
        // The centre is computed in twips and then converted back to pixels. For example, a
        // 1920-pixel screen and a 259-pixel form give (1920-259)/2 = 830 pixels from the left.
        float CurPosX = (float)(0.5 * (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX((double)Screen.PrimaryScreen.Bounds.Width) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsX((double)Width)));
        // The vertical position uses the same computation, with screen height and form height.
        var CurPosY = (float)(0.5 * (Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY((double)Screen.PrimaryScreen.Bounds.Height) - Microsoft.VisualBasic.Compatibility.VB6.Support.PixelsToTwipsY((double)Height)));
        // The checked block makes an out-of-range pixel value throw rather than wrap.
        checked
        {
          SetBounds((int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsX((double)CurPosX)), (int)Math.Round(Microsoft.VisualBasic.Compatibility.VB6.Support.TwipsToPixelsY((double)CurPosY)), Width, Height);
        }
        // Lets pending messages run before Load returns and Activated starts the blocking design.
        Application.DoEvents();
      }

      private void DesignForm_FormClosed(object sender, FormClosedEventArgs e)
      {
        // Clearing the flag stops status and counter writes from reaching a closed form.
        DesignModule.FormLoadedFlag = 0;
      }
    }
  #pragma warning restore
}
