namespace BeltaVan.OperationForms
{
	using System.Drawing;
	using System.Windows.Forms;
	using BeltaVan.Multilang;

	public partial class UCOperationClean
	{
		private System.ComponentModel.IContainer components = null;
		private TableLayoutPanel tableLayoutPanelClean;
		private BaseLabel lblTitleClean;
		private BaseCheckBox baseCheckBoxUSBPlugLinks;
		private BaseCheckBox baseCheckBoxPrintProcessors;
		private BaseCheckBox baseCheckBoxTmpFolders;
		private BaseCheckBox baseCheckBoxLmRegistry;
		private BaseCheckBox baseCheckBoxFacilityTool;
		private BaseCheckBox baseCheckBoxNotUsedPackages;
		private BaseCheckBox baseCheckBoxForms;
		private BaseButton baseButtonClean;
		private BaseButton baseButtonCleanBACK;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanelClean = new TableLayoutPanel();
			this.lblTitleClean = new BaseLabel();
			this.baseCheckBoxUSBPlugLinks = new BaseCheckBox();
			this.baseCheckBoxPrintProcessors = new BaseCheckBox();
			this.baseCheckBoxTmpFolders = new BaseCheckBox();
			this.baseCheckBoxLmRegistry = new BaseCheckBox();
			this.baseCheckBoxFacilityTool = new BaseCheckBox();
			this.baseCheckBoxNotUsedPackages = new BaseCheckBox();
			this.baseCheckBoxForms = new BaseCheckBox();
			this.baseButtonClean = new BaseButton();
			this.baseButtonCleanBACK = new BaseButton();
			this.tableLayoutPanelClean.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelClean
			// 
			this.tableLayoutPanelClean.ColumnCount = 2;
			this.tableLayoutPanelClean.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanelClean.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanelClean.Dock = DockStyle.Fill;
			this.tableLayoutPanelClean.Name = "tableLayoutPanelClean";
			this.tableLayoutPanelClean.RowCount = 9;
			this.tableLayoutPanelClean.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
			this.tableLayoutPanelClean.Controls.Add(this.lblTitleClean, 0, 0);
			this.tableLayoutPanelClean.SetColumnSpan(this.lblTitleClean, 2);
			CheckBox[] boxes = { this.baseCheckBoxUSBPlugLinks, this.baseCheckBoxPrintProcessors, this.baseCheckBoxTmpFolders, this.baseCheckBoxLmRegistry, this.baseCheckBoxFacilityTool, this.baseCheckBoxNotUsedPackages, this.baseCheckBoxForms };
			for (int i = 0; i < boxes.Length; i++)
			{
				boxes[i].Dock = DockStyle.Fill;
				boxes[i].Font = new Font(SystemFonts.DefaultFont.FontFamily, 10F);
				this.tableLayoutPanelClean.Controls.Add(boxes[i], 0, i + 1);
				this.tableLayoutPanelClean.SetColumnSpan(boxes[i], 2);
			}
			this.tableLayoutPanelClean.Controls.Add(this.baseButtonCleanBACK, 0, 8);
			this.tableLayoutPanelClean.Controls.Add(this.baseButtonClean, 1, 8);
			// 
			// lblTitleClean
			// 
			this.lblTitleClean.Dock = DockStyle.Fill;
			this.lblTitleClean.Font = new Font(SystemFonts.DefaultFont.FontFamily, 15F);
			this.lblTitleClean.ForeColor = Consts.COLORS_SYSTEMBLU;
			this.lblTitleClean.Name = "lblTitleClean";
			this.lblTitleClean.Text = "Clean system";
			this.lblTitleClean.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// check boxes
			// 
			this.baseCheckBoxUSBPlugLinks.Name = "baseCheckBoxUSBPlugLinks";
			this.baseCheckBoxUSBPlugLinks.Text = "Unused USB plug links";
			this.baseCheckBoxPrintProcessors.Name = "baseCheckBoxPrintProcessors";
			this.baseCheckBoxPrintProcessors.Text = "Unused print processors";
			this.baseCheckBoxTmpFolders.Name = "baseCheckBoxTmpFolders";
			this.baseCheckBoxTmpFolders.Text = "Temporary driver folders";
			this.baseCheckBoxLmRegistry.Name = "baseCheckBoxLmRegistry";
			this.baseCheckBoxLmRegistry.Text = "LM registry and files";
			this.baseCheckBoxFacilityTool.Name = "baseCheckBoxFacilityTool";
			this.baseCheckBoxFacilityTool.Text = "Facility tool";
			this.baseCheckBoxNotUsedPackages.Name = "baseCheckBoxNotUsedPackages";
			this.baseCheckBoxNotUsedPackages.Text = "Unused driver packages";
			this.baseCheckBoxForms.Name = "baseCheckBoxForms";
			this.baseCheckBoxForms.Text = "Unused forms";
			// 
			// baseButtonClean
			// 
			this.baseButtonClean.Anchor = AnchorStyles.Right;
			this.baseButtonClean.BackColor = Consts.COLORS_SYSTEMBLU;
			this.baseButtonClean.FlatStyle = FlatStyle.Flat;
			this.baseButtonClean.ForeColor = Color.White;
			this.baseButtonClean.Name = "baseButtonClean";
			this.baseButtonClean.Size = new Size(120, 32);
			this.baseButtonClean.Text = "Clean";
			this.baseButtonClean.UseVisualStyleBackColor = false;
			this.baseButtonClean.Click += new System.EventHandler(this.baseButtonClean_Click);
			// 
			// baseButtonCleanBACK
			// 
			this.baseButtonCleanBACK.Anchor = AnchorStyles.Left;
			this.baseButtonCleanBACK.FlatStyle = FlatStyle.Flat;
			this.baseButtonCleanBACK.Name = "baseButtonCleanBACK";
			this.baseButtonCleanBACK.Size = new Size(120, 32);
			this.baseButtonCleanBACK.Text = "Back";
			this.baseButtonCleanBACK.Click += new System.EventHandler(this.baseButtonCleanBACK_Click);
			// 
			// UCOperationClean
			// 
			this.BackColor = Color.White;
			this.Controls.Add(this.tableLayoutPanelClean);
			this.Name = "UCOperationClean";
			this.Size = new Size(560, 420);
			this.tableLayoutPanelClean.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
