/*
 * Shows a modal message box with a message, an icon and up to two buttons. The constructor fills
 * in the text, widens the form to fit the measured message, and hides any button whose caption is
 * null or empty. The static ShowD overloads create the box, show it modally and dispose it,
 * returning OK for the left button and Cancel for the right.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using BeltaVan.Multilang;

namespace BeltaVan.Windows
{
    public class MBox : BaseForm
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel tableLayoutPanelTop;
        private PictureBox pictureBoxIcon;
        private BaseLabel baseLabelMessage;
        private BaseButton baseButton1;
        private BaseButton baseButton2;
        private TableLayoutPanel tableLayoutPanelBottom;

        public MBox(Control parent, string title, string strtext, string leftButton, string rightButton, Image iconSet)
        {
            // Track which buttons stay visible so that a lone button can be widened across the
            // button row below.
            bool LeftButtonShowned = true;
            bool RightButtonShowned = true;

            InitializeComponent();

            // The box is a top-level form, so the parent's form owns it.
            if (parent != null)
                Owner = parent.FindForm();

            FontsManager.PopolateFonts(this);
            this.Text = title;

            baseLabelMessage.Text = strtext;
            using(Graphics g = CreateGraphics())
            {
                // Measures the message in the label's font, wrapped at 600 pixels; a measured
                // width of 350.2, for example, gives a form width of 351 + 100 = 451.
                SizeF sz = g.MeasureString(strtext, baseLabelMessage.Font, 600);
                Width = (int)Math.Ceiling(sz.Width) + 100;
            }
            if (!String.IsNullOrEmpty(leftButton))
            {
                baseButton1.Text = leftButton;
            } else {
                baseButton1.Visible = false;
                LeftButtonShowned = false;
            }

            if (!String.IsNullOrEmpty(rightButton))
            {
                baseButton2.Text = rightButton;
            } else {
                baseButton2.Visible = false;
                RightButtonShowned = false;
            }

            // When exactly one button is visible, it spans both 50% columns so it sits centered in
            // the row. With both or neither visible, the layout is left unchanged.
            if (LeftButtonShowned == true & RightButtonShowned == false)
            {
                tableLayoutPanelBottom.SetColumnSpan(baseButton1, 2);
            } else if (RightButtonShowned == true & LeftButtonShowned == false) {
                tableLayoutPanelBottom.SetColumnSpan(baseButton2, 2);
            }

            pictureBoxIcon.Image = iconSet;

            // Clicking a button closes the modal dialog with this result, which ShowD passes back
            // to the caller.
            baseButton1.DialogResult = DialogResult.OK;
            baseButton2.DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MBox));
            this.tableLayoutPanelTop = new TableLayoutPanel();
            this.pictureBoxIcon = new PictureBox();
            this.baseLabelMessage = new BaseLabel();
            this.baseButton1 = new BaseButton();
            this.baseButton2 = new BaseButton();
            this.tableLayoutPanelBottom = new TableLayoutPanel();
            this.tableLayoutPanelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).BeginInit();
            this.tableLayoutPanelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelTop
            // 
            this.tableLayoutPanelTop.BackColor = Color.White;
            this.tableLayoutPanelTop.ColumnCount = 2;
            this.tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            this.tableLayoutPanelTop.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelTop.Controls.Add(this.pictureBoxIcon, 0, 0);
            this.tableLayoutPanelTop.Controls.Add(this.baseLabelMessage, 1, 0);
            this.tableLayoutPanelTop.Dock = DockStyle.Top;
            this.tableLayoutPanelTop.Location = new Point(0, 0);
            this.tableLayoutPanelTop.Name = "";
            this.tableLayoutPanelTop.RowCount = 1;
            this.tableLayoutPanelTop.RowStyles.Add(new RowStyle(SizeType.Absolute, 75F));
            this.tableLayoutPanelTop.RowStyles.Add(new RowStyle(SizeType.Absolute, 75F));
            this.tableLayoutPanelTop.Size = new Size(317, 75);
            this.tableLayoutPanelTop.TabIndex = 0;
            // 
            // pictureBoxIcon
            // 
            this.pictureBoxIcon.Anchor = AnchorStyles.Right;
            this.pictureBoxIcon.Location = new Point(7, 17);
            this.pictureBoxIcon.Name = "";
            this.pictureBoxIcon.Size = new Size(40, 40);
            this.pictureBoxIcon.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBoxIcon.TabIndex = 0;
            this.pictureBoxIcon.TabStop = false;
            // 
            // baseLabelMessage
            // 
            this.baseLabelMessage.AutoSize = true;
            this.baseLabelMessage.Dock = DockStyle.Fill;
            this.baseLabelMessage.Font = new Font("", 12F);
            this.baseLabelMessage.Location = new Point(70, 0);
            this.baseLabelMessage.Margin = new Padding(20, 0, 3, 0);
            this.baseLabelMessage.Name = "";
            this.baseLabelMessage.Size = new Size(244, 75);
            this.baseLabelMessage.TabIndex = 1;
            this.baseLabelMessage.Tag = "";
            this.baseLabelMessage.Text = "";
            this.baseLabelMessage.TextAlign = ContentAlignment.MiddleLeft;
            this.baseLabelMessage.Translatable = true;
            // 
            // baseButton1
            // 
            this.baseButton1.Anchor = AnchorStyles.Top;
            this.baseButton1.BackColor = Color.White;
            this.baseButton1.FlatAppearance.BorderColor = Color.FromArgb(142, 189, 219);
            this.baseButton1.FlatStyle = FlatStyle.Flat;
            this.baseButton1.Font = new Font("", 12F, FontStyle.Bold);
            this.baseButton1.ForeColor = Color.FromArgb(29, 113, 184);
            this.baseButton1.Location = new Point(6, 3);
            this.baseButton1.Name = "";
            this.baseButton1.Size = new Size(145, 33);
            this.baseButton1.TabIndex = 2;
            this.baseButton1.Tag = "";
            this.baseButton1.Text = "";
            this.baseButton1.Translatable = true;
            this.baseButton1.UseVisualStyleBackColor = false;
            // 
            // baseButton2
            // 
            this.baseButton2.Anchor = AnchorStyles.Top;
            this.baseButton2.BackColor = Color.White;
            this.baseButton2.FlatAppearance.BorderColor = Color.FromArgb(142, 189, 219);
            this.baseButton2.FlatStyle = FlatStyle.Flat;
            this.baseButton2.Font = new Font("", 12F, FontStyle.Bold);
            this.baseButton2.ForeColor = Color.FromArgb(29, 113, 184);
            this.baseButton2.Location = new Point(165, 3);
            this.baseButton2.Name = "";
            this.baseButton2.Size = new Size(145, 33);
            this.baseButton2.TabIndex = 3;
            this.baseButton2.Tag = "";
            this.baseButton2.Text = "";
            this.baseButton2.Translatable = true;
            this.baseButton2.UseVisualStyleBackColor = false;
            // 
            // tableLayoutPanelBottom
            // 
            this.tableLayoutPanelBottom.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanelBottom.ColumnCount = 2;
            this.tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelBottom.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tableLayoutPanelBottom.Controls.Add(this.baseButton2, 1, 0);
            this.tableLayoutPanelBottom.Controls.Add(this.baseButton1, 0, 0);
            this.tableLayoutPanelBottom.Location = new Point(0, 78);
            this.tableLayoutPanelBottom.Name = "";
            this.tableLayoutPanelBottom.RowCount = 1;
            this.tableLayoutPanelBottom.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanelBottom.Size = new Size(317, 39);
            this.tableLayoutPanelBottom.TabIndex = 4;
            // 
            // MBox
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.ClientSize = new Size(317, 120);
            this.Controls.Add(this.tableLayoutPanelBottom);
            this.Controls.Add(this.tableLayoutPanelTop);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "";
            this.TopMost = true;
            this.tableLayoutPanelTop.ResumeLayout(false);
            this.tableLayoutPanelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxIcon)).EndInit();
            this.tableLayoutPanelBottom.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                // Clears one bit of the window style before the window is created and keeps the
                // other base parameters.
                CreateParams Params = base.CreateParams;
                Params.Style = Params.Style & ~0x80000;
                return Params;
            }
        }

        public static DialogResult ShowD(string title, string strtext, string leftButton, string rightButton, Image iconSet)
        {
            // With no parent the box has no owner. The using block disposes the box once
            // ShowDialog returns.
            using (MBox mb = new MBox(null, title, strtext, leftButton, rightButton, iconSet))
                return mb.ShowDialog();
        }

        public static DialogResult ShowD(Control parent, string title, string strtext, string leftButton, string rightButton, Image iconSet)
        {
            using (MBox mb = new MBox(parent, title, strtext, leftButton, rightButton, iconSet))
                return mb.ShowDialog();
        }
    }
}
