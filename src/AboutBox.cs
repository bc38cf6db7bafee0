using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BeltaVan.Multilang;

namespace BeltaVan
{
    /// <summary>
    /// The About box: the product name, version and copyright of the program's assembly.
    /// </summary>
    public class AboutBox : BaseForm
    {
        internal Label labelVersion;
        internal Label labelCopyright;
        internal BaseButton okButton;

        public AboutBox()
        {
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)assembly.GetCustomAttribute(typeof(AssemblyProductAttribute));
            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)assembly.GetCustomAttribute(typeof(AssemblyCopyrightAttribute));
            // Without an AssemblyProduct attribute, the assembly's simple name is shown instead.
            labelProductName.Text = product != null ? product.Product : assembly.GetName().Name;
            labelVersion.Text = assembly.GetName().Version.ToString();
            labelCopyright.Text = copyright != null ? copyright.Copyright : string.Empty;
            // The window title repeats the label, so it follows the same fallback.
            Text = labelProductName.Text;
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.pictureBox1 = new PictureBox();
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.labelCopyright = new Label();
            this.okButton = new BaseButton();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.RowCount = 4;
            for (int i = 0; i < 4; i++)
                this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 25F));
            this.tableLayoutPanel.Controls.Add(this.pictureBox1, 0, 0);
            this.tableLayoutPanel.SetRowSpan(this.pictureBox1, 4);
            this.tableLayoutPanel.Controls.Add(this.labelProductName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.labelVersion, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.labelCopyright, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.okButton, 1, 3);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Image = global::BeltaVan.Properties.Resources.logo_main;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            // 
            // labels
            // 
            this.labelProductName.Dock = DockStyle.Fill;
            this.labelProductName.Name = "labelProductName";
            this.labelVersion.Dock = DockStyle.Fill;
            this.labelVersion.Name = "labelVersion";
            this.labelCopyright.Dock = DockStyle.Fill;
            this.labelCopyright.Name = "labelCopyright";
            // 
            // okButton
            // 
            this.okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.okButton;
            this.ClientSize = new Size(420, 180);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
