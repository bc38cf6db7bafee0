/*
 * Builds the application's main window, which works as a page switcher: a tab control with its
 * headers hidden holds a start page of operation buttons and one page per operation. Each button
 * click prepares that operation's user control and moves the tab control to its page, and
 * ReturnMain moves it back to the start page. Load adds an About entry to the window's system
 * menu, and WndProc routes that command to the same handler as the menu item. The log toggle saves
 * the verbosity through the registry keys object, and the constructor reads it back at the next
 * start.
 */
using BeltaVan.Multilang;
using BeltaVan.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace BeltaVan{
public partial class MainForm : BaseForm {

    /// <summary>
    /// Command ID given to the About entry inserted in the system menu; WndProc must match the same
    /// value.
    /// </summary>
    public const int _AboutSysMenuID = 1001;


    /// <summary>
    /// Set in the constructor, so it refers to the most recently constructed form.
    /// </summary>
    public static MainForm currentIstance;
    public static ToolTip formToolTip;

    // menu items

    private BaseMenuStrip mainmenuStrip;
    private ToolStripMenuItem aboutToolStripMenuItem;
    private ToolStripSeparator toolStripMenuItem2;

    // layout

    private TableLayoutPanel maintableLayoutPanel;
    private BaseTabControlColor maintabControl;
    private TableLayoutPanel tableLayoutPanelOperations;
    private TabPage tabPageOpClean;
    private BaseButton buttonDeleteDevice;







    public MainForm()
    {
        InitializeComponent();
        currentIstance = this;
        formToolTip = new ToolTip();

        // The log verbosity saved by the "enable log" item is read back at every start.
        regKeys = new RegistryKeys();
        regKeys.RegistryKeysRead();
        Log.BLogVerbosity = (byte)regKeys.RegKeyVerbosity;

        enableLogToolStripMenuItem.Checked = regKeys.RegKeyVerbosity != Log.VERBOSITY_OFF;
        // The item is offered only with the command line's show-log-menu switch.
        enableLogToolStripMenuItem.Visible = CommandLineVars.ShowLogMenu;
    }

    bool AdditionalFilesAreAvailable(ref string strFilesDescr){

#pragma warning disable 0219
    Assembly   SupportFilesFolderAssembly  = Assembly.GetEntryAssembly()       ;
    string     SupportFilesFolder          = Path.GetDirectoryName(SupportFilesFolderAssembly.Location);


    return            true;
    }


    private void MainForm_Load(object sender, EventArgs e)
    {


        IntPtr hSysMenu = Win32.GetSystemMenu(this.Handle, false);

        // The separator goes in at position 5 and the About item at 6, so the About item comes
        // right after the separator.
        Win32.InsertMenu(hSysMenu, 5, Win32.MF_BYPOSITION | Win32.MF_SEPARATOR, 0, string.Empty);
        Win32.InsertMenu(hSysMenu, 6, Win32.MF_BYPOSITION, _AboutSysMenuID, aboutToolStripMenuItem.Text);

        maintabControl.Appearance = TabAppearance.FlatButtons;
        // A fixed size with a one-pixel item height, together with ShowTabs false, hides the
        // headers, so pages change only through SelectedIndex.
        maintabControl.ItemSize = new Size(0, 1);
        maintabControl.SizeMode = TabSizeMode.Fixed;
        maintabControl.ShowTabs = false;
        maintabControl.BackColorReal = Color.WhiteSmoke;
        maintabControl.BorderColor   = Color.White;

        // Taken after layout, so the window cannot shrink below its designed size.
        this.MinimumSize = new Size(this.Width, this.Height);
    }

    protected override void WndProc(ref Message m)
    {

        switch (m.Msg)
        {
            case Win32.WM_SYSCOMMAND: // inside this case the About box is called
                // WParam carries the chosen command ID, which is compared with _AboutSysMenuID.
                int id = (int)m.WParam;

                switch (id)
                {
                    case _AboutSysMenuID:
                        aboutToolStripMenuItem_Click(null, null);
                        break; // returns later
                }
                break;
            default:
                break;
        }

        // Always called, so the base class still handles every message, including the other system
        // commands.
        base.WndProc(ref m);
    }







    private void enableLogToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Checked holds the current state: on turns logging off, off turns it to maximum
        // verbosity.
        if(enableLogToolStripMenuItem.Checked){

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Translations.mainForm_log_disableLog);
            regKeys.RegKeyVerbosity    = Log.VERBOSITY_OFF;
            enableLogToolStripMenuItem.Checked = false;

        }else{

            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_DATA, Translations.mainForm_log_enableLog);
            regKeys.RegKeyVerbosity    = Log.VERBOSITY_MAX;
            enableLogToolStripMenuItem.Checked = true;
        }

        // Saved before the new verbosity is applied, so the constructor reads the same value at
        // the next start.
        regKeys.RegistryKeysWrite();

        Log.BLogVerbosity = (byte)regKeys.RegKeyVerbosity;
    }

    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, Translations.mainForm_log_enter);
        using (BaseForm aboutdlg = new AboutBox())
            aboutdlg.ShowDialog();
    }

   private void buttonDeleteDevice_Click(object sender, EventArgs e)
    {
        ucOperationDeleteDevice.Enabled = true;
        // The control is enabled and initialised with this form before its page is shown.
        ucOperationDeleteDevice.Init(this);

        // Pages sit in the order they were added, so this resolves to index 1 and the clean page
        // to index 2.
        maintabControl.SelectedIndex = maintabControl.TabPages.IndexOf(tabPageOpDeleteDevice);
    }

    private void buttonClean_Click(object sender, EventArgs e)
    {
        ucOperationClean.Enabled = true;
        ucOperationClean.Init(this);

        maintabControl.SelectedIndex = maintabControl.TabPages.IndexOf(tabPageOpClean);
    }

    public void ReturnMain(){
        // Index 0 is tabPageButtons, the first page added.
        maintabControl.SelectedIndex = 0;
    }




    // Initialization

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    /// <summary>
    /// The ShowTabs true set here is overridden to false in MainForm_Load.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.mainmenuStrip = new BaseMenuStrip();
        this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
        this.enableLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
        this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.maintableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.buttonDeleteDevice = new BaseButton();
        this.buttonClean = new BaseButton();
        this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
        this.baseLabelSelectOperation = new BaseLabel();
        this.maintabControl = new BeltaVan.Multilang.BaseTabControlColor();
        this.tabPageButtons = new System.Windows.Forms.TabPage();
        this.tabPageOpDeleteDevice = new System.Windows.Forms.TabPage();
        this.tableLayoutPanelOperations = new System.Windows.Forms.TableLayoutPanel();
        this.ucOperationDeleteDevice = new BeltaVan.OperationForms.UCOperationDeleteDevice();
        this.tabPageOpClean = new System.Windows.Forms.TabPage();
        this.ucOperationClean = new BeltaVan.OperationForms.UCOperationClean();
        this.mainmenuStrip.SuspendLayout();
        this.maintableLayoutPanel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
        this.maintabControl.SuspendLayout();
        this.tabPageButtons.SuspendLayout();
        this.tabPageOpDeleteDevice.SuspendLayout();
        this.tableLayoutPanelOperations.SuspendLayout();
        this.tabPageOpClean.SuspendLayout();
        this.SuspendLayout();
        // 
        // mainmenuStrip
        // 
        this.mainmenuStrip.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 10F);
        this.mainmenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.toolStripMenuItem1});
        this.mainmenuStrip.Location = new System.Drawing.Point(0, 0);
        this.mainmenuStrip.Name = "mainmenuStrip";
        this.mainmenuStrip.Size = new System.Drawing.Size(589, 25);
        this.mainmenuStrip.TabIndex = 0;
        this.mainmenuStrip.Tag = "";
        this.mainmenuStrip.Text = "mainmenuStrip";
        this.mainmenuStrip.Translatable = true;
        // 
        // toolStripMenuItem1
        // 
        this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.enableLogToolStripMenuItem,
        this.toolStripMenuItem2,
        this.aboutToolStripMenuItem});
        this.toolStripMenuItem1.Name = "toolStripMenuItem1";
        this.toolStripMenuItem1.Size = new System.Drawing.Size(28, 21);
        this.toolStripMenuItem1.Tag = "";
        this.toolStripMenuItem1.Text = "toolStripMenuItem1";
        // 
        // enableLogToolStripMenuItem
        // 
        this.enableLogToolStripMenuItem.Name = "enableLogToolStripMenuItem";
        this.enableLogToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
        this.enableLogToolStripMenuItem.Tag = "";
        this.enableLogToolStripMenuItem.Text = "enableLogToolStripMenuItem";
        this.enableLogToolStripMenuItem.Click += enableLogToolStripMenuItem_Click;
        // 
        // toolStripMenuItem2
        // 
        this.toolStripMenuItem2.Name = "toolStripMenuItem2";
        this.toolStripMenuItem2.Size = new System.Drawing.Size(145, 6);
        // 
        // aboutToolStripMenuItem
        // 
        this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
        this.aboutToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
        this.aboutToolStripMenuItem.Tag = "";
        this.aboutToolStripMenuItem.Text = "aboutToolStripMenuItem";
        this.aboutToolStripMenuItem.Click += aboutToolStripMenuItem_Click;
        // 
        // maintableLayoutPanel
        // 
        this.maintableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
        this.maintableLayoutPanel.AutoSize = true;
        this.maintableLayoutPanel.BackColor = System.Drawing.Color.White;
        this.maintableLayoutPanel.ColumnCount = 2;
        this.maintableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.maintableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.maintableLayoutPanel.Controls.Add(this.buttonDeleteDevice, 0, 1);
        this.maintableLayoutPanel.Controls.Add(this.buttonClean, 1, 1);
        this.maintableLayoutPanel.Controls.Add(this.pictureBoxLogo, 0, 3);
        this.maintableLayoutPanel.Controls.Add(this.baseLabelSelectOperation, 0, 0);
        this.maintableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        this.maintableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
        this.maintableLayoutPanel.Name = "maintableLayoutPanel";
        this.maintableLayoutPanel.RowCount = 4;
        this.maintableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        this.maintableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.maintableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        this.maintableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
        this.maintableLayoutPanel.Size = new System.Drawing.Size(581, 448);
        this.maintableLayoutPanel.TabIndex = 1;
        // 
        // buttonDeleteDevice
        // 
        this.buttonDeleteDevice.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
        this.buttonDeleteDevice.FlatAppearance.BorderSize = 0;
        this.buttonDeleteDevice.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
        this.buttonDeleteDevice.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.buttonDeleteDevice.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 26.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.buttonDeleteDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(112)))), ((int)(((byte)(183)))));
        this.buttonDeleteDevice.Image = Resources.btn_delete_device;
        this.buttonDeleteDevice.Location = new System.Drawing.Point(25, 55);
        this.buttonDeleteDevice.Margin = new System.Windows.Forms.Padding(25);
        this.buttonDeleteDevice.Name = "buttonDeleteDevice";
        this.buttonDeleteDevice.Size = new System.Drawing.Size(240, 268);
        this.buttonDeleteDevice.TabIndex = 0;
        this.buttonDeleteDevice.Tag = "";
        this.buttonDeleteDevice.Text = "buttonDeleteDevice";
        this.buttonDeleteDevice.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.buttonDeleteDevice.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.buttonDeleteDevice.Translatable = true;
        this.buttonDeleteDevice.UseVisualStyleBackColor = false;
        this.buttonDeleteDevice.Click += new System.EventHandler(buttonDeleteDevice_Click);
        // 
        // buttonClean
        // 
        this.buttonClean.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
        this.buttonClean.FlatAppearance.BorderSize = 0;
        this.buttonClean.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(245)))), ((int)(((byte)(249)))));
        this.buttonClean.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.buttonClean.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 26.25F);
        this.buttonClean.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(112)))), ((int)(((byte)(183)))));
        this.buttonClean.Image = Resources.btn_clean_system;
        this.buttonClean.Location = new System.Drawing.Point(315, 55);
        this.buttonClean.Margin = new System.Windows.Forms.Padding(25);
        this.buttonClean.Name = "buttonClean";
        this.buttonClean.Size = new System.Drawing.Size(241, 268);
        this.buttonClean.TabIndex = 2;
        this.buttonClean.Tag = "";
        this.buttonClean.Text = "buttonClean";
        this.buttonClean.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
        this.buttonClean.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
        this.buttonClean.Translatable = true;
        this.buttonClean.UseVisualStyleBackColor = false;
        this.buttonClean.Click += new System.EventHandler(buttonClean_Click);
        // 
        // pictureBoxLogo
        // 
        this.maintableLayoutPanel.SetColumnSpan(this.pictureBoxLogo, 2);
        this.pictureBoxLogo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pictureBoxLogo.Image = Resources.logo_main;
        this.pictureBoxLogo.InitialImage = null;
        this.pictureBoxLogo.Location = new System.Drawing.Point(3, 401);
        this.pictureBoxLogo.Name = "pictureBoxLogo";
        this.pictureBoxLogo.Size = new System.Drawing.Size(575, 44);
        this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
        this.pictureBoxLogo.TabIndex = 3;
        this.pictureBoxLogo.TabStop = false;
        // 
        // baseLabelSelectOperation
        // 
        this.baseLabelSelectOperation.AutoSize = true;
        this.maintableLayoutPanel.SetColumnSpan(this.baseLabelSelectOperation, 2);
        this.baseLabelSelectOperation.Dock = System.Windows.Forms.DockStyle.Fill;
        this.baseLabelSelectOperation.Font = new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.baseLabelSelectOperation.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(177)))), ((int)(((byte)(177)))), ((int)(((byte)(177)))));
        this.baseLabelSelectOperation.Location = new System.Drawing.Point(3, 0);
        this.baseLabelSelectOperation.Name = "baseLabelSelectOperation";
        this.baseLabelSelectOperation.Size = new System.Drawing.Size(575, 30);
        this.baseLabelSelectOperation.TabIndex = 4;
        this.baseLabelSelectOperation.Tag = "";
        this.baseLabelSelectOperation.Text = "baseLabelSelectOperation";
        this.baseLabelSelectOperation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.baseLabelSelectOperation.Translatable = true;
        // 
        // maintabControl
        // 
        this.maintabControl.BackColorReal = Color.WhiteSmoke;
        this.maintabControl.BorderColor   = Color.White;

        this.maintabControl.Controls.Add(this.tabPageButtons);
        this.maintabControl.Controls.Add(this.tabPageOpDeleteDevice);
        this.maintabControl.Controls.Add(this.tabPageOpClean);
        this.maintabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.maintabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
        this.maintabControl.Location = new System.Drawing.Point(0, 25);
        this.maintabControl.Margin = new System.Windows.Forms.Padding(0);
        this.maintabControl.Name = "maintabControl";
        this.maintabControl.Padding = new System.Drawing.Point(0, 0);
        this.maintabControl.SelectedIndex = 0;
        this.maintabControl.ShowTabs = true;
        this.maintabControl.Size = new System.Drawing.Size(589, 477);
        this.maintabControl.TabIndex = 2;
        this.maintabControl.Translatable = true;
        // 
        // tabPageButtons
        // 
        this.tabPageButtons.BackColor = System.Drawing.Color.White;
        this.tabPageButtons.Controls.Add(this.maintableLayoutPanel);
        this.tabPageButtons.Location = new System.Drawing.Point(4, 25);
        this.tabPageButtons.Name = "tabPageButtons";
        this.tabPageButtons.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageButtons.Size = new System.Drawing.Size(581, 448);
        this.tabPageButtons.TabIndex = 0;
        this.tabPageButtons.Text = "tabPageButtons";
        // 
        // tabPageOpDeleteDevice
        // 
        this.tabPageOpDeleteDevice.BackColor = System.Drawing.Color.White;
        this.tabPageOpDeleteDevice.Controls.Add(this.tableLayoutPanelOperations);
        this.tabPageOpDeleteDevice.Location = new System.Drawing.Point(4, 25);
        this.tabPageOpDeleteDevice.Name = "tabPageOpDeleteDevice";
        this.tabPageOpDeleteDevice.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageOpDeleteDevice.Size = new System.Drawing.Size(192, 71);
        this.tabPageOpDeleteDevice.TabIndex = 1;
        this.tabPageOpDeleteDevice.Text = "tabPageOpDeleteDevice";
        // 
        // tableLayoutPanelOperations
        // 
        this.tableLayoutPanelOperations.AutoSize = true;
        this.tableLayoutPanelOperations.ColumnCount = 1;
        this.tableLayoutPanelOperations.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanelOperations.Controls.Add(this.ucOperationDeleteDevice, 0, 0);
        this.tableLayoutPanelOperations.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelOperations.Location = new System.Drawing.Point(3, 3);
        this.tableLayoutPanelOperations.Name = "tableLayoutPanelOperations";
        this.tableLayoutPanelOperations.RowCount = 1;
        this.tableLayoutPanelOperations.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tableLayoutPanelOperations.Size = new System.Drawing.Size(186, 65);
        this.tableLayoutPanelOperations.TabIndex = 0;
        // 
        // ucOperationDeleteDevice
        // 
        this.ucOperationDeleteDevice.BackColor = System.Drawing.Color.White;
        this.ucOperationDeleteDevice.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ucOperationDeleteDevice.Location = new System.Drawing.Point(3, 3);
        this.ucOperationDeleteDevice.Name = "ucOperationDeleteDevice";
        this.ucOperationDeleteDevice.Size = new System.Drawing.Size(180, 59);
        this.ucOperationDeleteDevice.TabIndex = 0;
        // 
        // tabPageOpClean
        // 
        this.tabPageOpClean.Controls.Add(this.ucOperationClean);
        this.tabPageOpClean.Location = new System.Drawing.Point(4, 25);
        this.tabPageOpClean.Name = "tabPageOpClean";
        this.tabPageOpClean.Size = new System.Drawing.Size(192, 71);
        this.tabPageOpClean.TabIndex = 2;
        this.tabPageOpClean.Text = "tabPageOpClean";
        this.tabPageOpClean.UseVisualStyleBackColor = true;
        // 
        // ucOperationClean
        // 
        this.ucOperationClean.BackColor = System.Drawing.Color.White;
        this.ucOperationClean.Dock = System.Windows.Forms.DockStyle.Fill;
        this.ucOperationClean.Location = new System.Drawing.Point(0, 0);
        this.ucOperationClean.Name = "ucOperationClean";
        this.ucOperationClean.Size = new System.Drawing.Size(192, 71);
        this.ucOperationClean.TabIndex = 0;
        // 
        // MainForm
        // 
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.White;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        this.ClientSize = new System.Drawing.Size(589, 502);
        this.Controls.Add(this.maintabControl);
        this.Controls.Add(this.mainmenuStrip);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MainMenuStrip = this.mainmenuStrip;
        this.Name = "MainForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "MainForm";
        this.Load += new System.EventHandler(this.MainForm_Load);
        this.mainmenuStrip.ResumeLayout(false);
        this.mainmenuStrip.PerformLayout();
        this.maintableLayoutPanel.ResumeLayout(false);
        this.maintableLayoutPanel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
        this.maintabControl.ResumeLayout(false);
        this.tabPageButtons.ResumeLayout(false);
        this.tabPageButtons.PerformLayout();
        this.tabPageOpDeleteDevice.ResumeLayout(false);
        this.tabPageOpDeleteDevice.PerformLayout();
        this.tableLayoutPanelOperations.ResumeLayout(false);
        this.tabPageOpClean.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

}}
