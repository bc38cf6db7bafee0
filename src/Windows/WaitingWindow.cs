/*
 * Shows a wait dialog with a message above either an animated image or a progress bar, and lets
 * worker threads update it. Each updater checks whether the caller is on the thread that built the
 * controls; if not, it marshals the change to that thread, mostly with BeginInvoke, otherwise it
 * sets the control directly. A typical sequence is to pick PROGRESSBAR through ProgressMode, call
 * InitProgressBar with the item count, then advance with IncreaseProgress or SetValueProgressBar
 * and change the message with SetText.
 */
using System.Drawing;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BeltaVan.Windows
{
    public class WaitingWindow : BeltaVan.Multilang.BaseForm
    {
        private int mainFormHeight;
        /// <summary>
        /// Last mode requested through ProgressMode; only the setter writes it.
        /// </summary>
        private WaitingWindow.GMODE progressMode;
        private System.ComponentModel.IContainer components;
        private Label labelMessages;
        private PictureBox pictureBoxCircle;
        private TableLayoutPanel tableLayoutPanelGItems;
        private Multilang.ProgressBarColor progressBar;

        /// <summary>
        /// Builds the controls without a message, so the progress members below work on a window
        /// that is never shown, such as the command line's.
        /// </summary>
        public WaitingWindow()
        {
            this.InitializeComponent();
        }

        public enum GMODE
        {
            CIRCLE,
            PROGRESSBAR
        }

        /// <summary>
        /// Starts in CIRCLE mode, so the animated image shows until a caller switches to the bar.
        /// </summary>
        public WaitingWindow(string strMessage)
        {

            this.InitializeComponent();
            mainFormHeight = this.Height;
            mainTableLayoutHeight = (int)tableLayoutPanelGItems.RowStyles[0].Height;
            labelMessages.Text = strMessage;
            FontsManager.PopolateFonts(this);
            this.ProgressMode = WaitingWindow.GMODE.CIRCLE;
        }
        public WaitingWindow.GMODE ProgressMode
        {
            set
            {
                // Both controls share the single table row (image in column 0, bar in column 1);
                // hiding one and spanning the other over both columns centres it across the row.
                progressMode = value;
                if (progressMode == WaitingWindow.GMODE.CIRCLE) {
                    if (labelMessages.InvokeRequired) {
                        this.BeginInvoke(new System.Action(() => {
                            pictureBoxCircle.Visible = true;
                            progressBar.Visible = false;
                            tableLayoutPanelGItems.SetColumnSpan(pictureBoxCircle, 2);
                        }));
                    } else {
                        pictureBoxCircle.Visible = true;
                        progressBar.Visible = false;
                        tableLayoutPanelGItems.SetColumnSpan(pictureBoxCircle, 2);
                    }
                } else if (progressMode == WaitingWindow.GMODE.PROGRESSBAR) {
                    if (labelMessages.InvokeRequired) {
                        // Unlike the CIRCLE branch, Invoke blocks the calling thread until the UI
                        // thread has shown the bar.
                        this.Invoke(new System.Action(() => {
                            progressBar.Visible = true;
                            pictureBoxCircle.Visible = false;
                            tableLayoutPanelGItems.SetColumnSpan(progressBar, 2);
                        }));
                    } else {
                        progressBar.Visible = true;
                        pictureBoxCircle.Visible = false;
                        tableLayoutPanelGItems.SetColumnSpan(progressBar, 2);
                    }
                }
            }
        }

        public void InitProgressBar(int iValuemax)
        {
            // A count of zero leaves the bar untouched rather than setting Maximum to -1.
            if (iValuemax == 0)
                return;
            if (labelMessages.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(() =>
                {
                    progressBar.Step = 1;
                    progressBar.Value = 0;
                    // The range is 0 to count minus one, so 10 items give values 0 through 9.
                    progressBar.Maximum = iValuemax-1;
                }));
            }
            else
            {
                progressBar.Step = 1;
                progressBar.Value = 0;
                progressBar.Maximum = iValuemax-1;
            }
        }

        public void SetValueProgressBar(int iValue)
        {
            if (labelMessages.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(() =>
                {
                    // No clamping is done here, unlike IncreaseProgress, so the value is applied
                    // exactly as given.
                    progressBar.Value = iValue;
                }));
            }
            else {
                progressBar.Value = iValue;

            }
        }

        /// <summary>
        /// Moves the bar on by iStep, stopping at its maximum.
        /// </summary>
        public void IncreaseProgress(int iStep)
        {
            // Clamps at Maximum: with Maximum 9 and Value 8, a step of 3 gives Min(9, 11) = 9.
            if (labelMessages.InvokeRequired)
                this.BeginInvoke(new System.Action(() => progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + iStep)));
            else
                progressBar.Value = Math.Min(progressBar.Maximum, progressBar.Value + iStep);
        }

        /// <summary>
        /// Moves the bar on one unit at a time, so a long step is seen to advance.
        /// </summary>
        public void IncreaseProgressBySlowing(int iStep)
        {
            // Each unit sleeps the calling thread 10 ms, so a step of 50 takes at least 500 ms;
            // from a worker thread the single-unit updates are posted to the UI thread in turn.
            for (int i = 0; i < iStep; i++)
            {
                IncreaseProgress(1);
                Wait(10);
            }
        }

        /// <summary>
        /// Shows the window modal over the main window.
        /// </summary>
        public DialogResult DisplayDialog()
        {
            // ShowDialog blocks until the window closes, with the main window's current instance
            // as owner.
            return this.ShowDialog(MainForm.currentIstance);
        }

        /// <summary>
        /// Blocks the calling thread for iMilliseconds.
        /// </summary>
        public static void Wait(int iMilliseconds)
        {
            System.Threading.Thread.Sleep(iMilliseconds);
        }

        internal class a { }

        public virtual void SetText(string strMessage) {
            // Off the UI thread the change is posted, so the label may update after SetText
            // returns.
            if (labelMessages.InvokeRequired) {
                this.BeginInvoke(new System.Action(() => {
                    labelMessages.Text = strMessage;
                }));
            } else {
                labelMessages.Text = strMessage;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pictureBoxCircle = new PictureBox();
            this.labelMessages = new Label();
            this.tableLayoutPanelGItems = new TableLayoutPanel();
            this.progressBar = new Multilang.ProgressBarColor();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCircle)).BeginInit();
            this.tableLayoutPanelGItems.SuspendLayout();
            this.SuspendLayout();
            // pictureBoxCircle
            this.pictureBoxCircle.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureBoxCircle.Image = Properties.Resources.Wait_Animation;
            this.pictureBoxCircle.Location = new System.Drawing.Point(43, 3);
            this.pictureBoxCircle.Name = "pictureBoxCircle";
            this.pictureBoxCircle.Size = new System.Drawing.Size(110, 82);
            this.pictureBoxCircle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxCircle.TabIndex = 5;
            this.pictureBoxCircle.TabStop = false;
            // labelMessages
            this.labelMessages.Font = new System.Drawing.Font("Segoe UI", 15F);
            this.labelMessages.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelMessages.Location = new System.Drawing.Point(9, 9);
            this.labelMessages.Name = "labelMessages";
            this.labelMessages.Size = new System.Drawing.Size(388, 61);
            this.labelMessages.TabIndex = 4;
            this.labelMessages.Text = "Merci de patienter, recherche des pilotes " +
    "pour votre matériel.";
            this.labelMessages.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // tableLayoutPanelGItems
            this.tableLayoutPanelGItems.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.tableLayoutPanelGItems.ColumnCount = 2;
            this.tableLayoutPanelGItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelGItems.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelGItems.Controls.Add(this.pictureBoxCircle, 0, 0);
            this.tableLayoutPanelGItems.Controls.Add(this.progressBar, 1, 0);
            this.tableLayoutPanelGItems.Location = new System.Drawing.Point(2, 73);
            this.tableLayoutPanelGItems.Name = "tableLayoutPanelGItems";
            this.tableLayoutPanelGItems.RowCount = 1;
            this.tableLayoutPanelGItems.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelGItems.Size = new System.Drawing.Size(395, 88);
            this.tableLayoutPanelGItems.TabIndex = 6;
            // progressBar
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar.Location = new System.Drawing.Point(200, 22);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(192, 43);
            this.progressBar.Step = 1;
            this.progressBar.TabIndex = 6;
            // WaitingWindow
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(403, 164);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanelGItems);
            this.Controls.Add(this.labelMessages);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WaitingWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Informations";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCircle)).EndInit();
            this.tableLayoutPanelGItems.ResumeLayout(false);
            this.ResumeLayout(false);
		}
    }
}
