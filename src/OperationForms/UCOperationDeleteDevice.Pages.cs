/*
 * Builds the "delete device" page, where a device-type combo box picks a hidden-header tab and
 * each tab lists one kind of item to uninstall. Init fills lstMainOperations and the combo box
 * side by side, so a combo index is also an index into that list. Tab changes pass through
 * LastSelectedTab to InitValues, which reloads only the page now shown. On the printer and
 * printer-driver pages, arrays from csf and the iCurrent… indices decide whether the shared
 * baseButtonUninstallDevice is shown and which checkboxes are enabled. Init must run before the
 * combo box and tab control are used, because it fills the lists they index.
 */
using BeltaVan.Windows;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BeltaVan.OperationForms
{
    public partial class UCOperationDeleteDevice : UserControl
    {
        public UCOperationDeleteDevice()
        {
            // The lists are created and the indices set to -1 before InitializeComponent, so they
            // already exist while the designer code runs. A LastSelectedTab of -1 means the first
            // selection, even of index 0, counts as a change.
            lstMainOperations = new List<Jobs.Operations>();
            lstOtherDriverOperations = new List<Jobs.Operations>();
            iCurrentPrinter = -1;
            iCurrentPrinterDriver = -1;
            iCurrentOtherDriver = -1;
            LastSelectedTab = -1;
            InitializeComponent();
            csf = CommonSystemFunctions.GetClass();
            // Hooks the handler that paints the background of columns 2 to 4 of the layout panel.
            tableLayoutPanelDeleteDevice.CellPaint += new TableLayoutCellPaintEventHandler(tableLayoutPanelDeleteDevice_CellPaint);
            // Called after InitializeComponent, so the child controls it walks already exist.
            FontsManager.PopolateFonts(this);
            lblDescriptionDeleteDevice.Text = Multilang.Re6Cache.Current.GetTextElement(18658, 3, 0);
        }
        private void tableLayoutPanelDeleteDevice_CellPaint(object sender, TableLayoutCellPaintEventArgs e)
        {
            // Only columns 2, 3 and 4 are filled, with the same light colour that
            // UCOperationDeleteDevice_Load gives the tab control. Other cells keep their default
            // background.
            if (e.Column == 2 || e.Column == 3 || e.Column == 4)
            {
                Graphics g = e.Graphics;
                Rectangle r = e.CellBounds;
                // The brush is created and disposed on each paint of each cell.
                using (SolidBrush brush = new SolidBrush(Consts.COLORS_SYSTEMBLULIGHT))
                    g.FillRectangle(brush, r);
            }
        }
        public void Init(MainForm mf)
        {
            mainform = mf;
            // Outside advanced mode, the printer delete-options group is hidden, and the
            // other-drivers entry is never added below.
            if (!BeltaVan.CommandLineVars.AdvancedMode)
            {
                baseGroupBoxDeletePrinterOption.Visible = false;
            }
            // DEVICE
            baseComboBoxDevicesDeleteDevice.Items.Clear();
            // The combo items and lstMainOperations are cleared and refilled in lockstep. Each Add
            // pairs one operation with one label at the same index.
            lstMainOperations.Clear();

            // PRINTER
            lstMainOperations.Add(Jobs.Operations.UninstallPrinter);
            baseComboBoxDevicesDeleteDevice.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123077, 4, 3, 0));

            // PRINTER DRIVER
            lstMainOperations.Add(Jobs.Operations.UninstallPrinterDrivers);
            baseComboBoxDevicesDeleteDevice.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123487, 4, 4, 0));

            // OTHER DRIVER
            if (BeltaVan.CommandLineVars.AdvancedMode)
            {
                // Because this entry is added only in advanced mode, later indices shift. Index 2
                // is other drivers in advanced mode, but USB devices otherwise, and packages moves
                // from index 4 to index 3.
                lstMainOperations.Add(Jobs.Operations.UninstallOtherDrivers);
                baseComboBoxDevicesDeleteDevice.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123718, 5, 3, 0));
            }

            // USB DEVICES
            lstMainOperations.Add(Jobs.Operations.UninstallUSBDevices);
            baseComboBoxDevicesDeleteDevice.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123701, 5, 4, 0));

            // PACKAGES
            lstMainOperations.Add(Jobs.Operations.UninstallPackages);
            baseComboBoxDevicesDeleteDevice.Items.Add(Multilang.Re6Cache.Current.GetTextElement("DriverPackages"));

            // CREA LA LISTA
            baseComboBoxDevicesDeleteDevice.SelectedIndex = 0;
            baseTabControlDeleteDevice.SelectedIndex = 0;

            // CHECK GROUP BOX USB DEVICES
            if (!baseGroupBoxDeleteUSBDevice.Visible)
            {
                // When the USB group box is not visible, row 3 of its layout panel is removed so
                // it leaves no empty space.
                GenericFunctions.RemoveRowOnTableLayoutPanel(tableLayoutPanel3, 3);
            }

            // CHECK GROUP BOX PACKAGES
            if (!baseGroupBoxDeletePackages.Visible)
            {
                GenericFunctions.RemoveRowOnTableLayoutPanel(tableLayoutPanel5, 3);
            }

            // INVOCA LA FUNZIONE DI INIT DEI VALORI
            InitValues(0);
        }
        /// <summary>
        /// Finds the page by comparing it with each known tab page, not by a fixed position, so the
        /// order of the pages does not matter. An index that matches no listed page does nothing.
        /// </summary>
        public void InitValues(int tabIndex)
        {
            // REPERISCE GLI OGGETTI
            if (baseTabControlDeleteDevice.TabPages[tabIndex] == tabPageDeletePrinter)
            {
                RefreshPrinters();
            }
            else if (baseTabControlDeleteDevice.TabPages[tabIndex] == tabPageDeletePrinterDrivers)
            {
                RefreshPrinterDrivers();
            }
            else if (baseTabControlDeleteDevice.TabPages[tabIndex] == tabPageDeleteUSBDevices)
            {
                // The filter checkbox state is passed through, so a reload keeps the current
                // custom-devices filter.
                RefreshUsbDevices(baseCheckBoxFilterCustomDevices.Checked);
            }
            else if (baseTabControlDeleteDevice.TabPages[tabIndex] == tabPageDeletePackages)
            {
                RefreshPackages(baseCheckBoxFilterCustomPackages.Checked);
            }
            else if (baseTabControlDeleteDevice.TabPages[tabIndex] == tabPageDeleteOtherDriver)
            {
                // The list is rebuilt on each visit to this page. The three labels and
                // lstOtherDriverOperations are added in pairs, so combo index n maps to entry n of
                // the list.
                baseComboBoxOtherDriversToDelete.Items.Clear();
                lstOtherDriverOperations.Clear();
                baseComboBoxOtherDriversToDelete.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123700, 4, 3, 0));
                lstOtherDriverOperations.Add(Jobs.Operations.UninstallVirtualSerialUSB);
                baseComboBoxOtherDriversToDelete.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123704, 8, 3, 0));
                lstOtherDriverOperations.Add(Jobs.Operations.UninstallCeScanIO);

                baseComboBoxOtherDriversToDelete.Items.Add(Multilang.Re6Cache.Current.GetTextElement(123621, 4, 5, 0));
                lstOtherDriverOperations.Add(Jobs.Operations.UninstallCesiUsb);
                // Seleziona indice 0
                iCurrentOtherDriver = 0;
                baseComboBoxOtherDriversToDelete.SelectedIndex = 0;
                RefreshOtherDriversDevice(lstOtherDriverOperations[iCurrentOtherDriver]);
            }
        }
        private void UCOperationDeleteDevice_Load(object sender, EventArgs e)
        {
            // INVISIBILITA'
            baseTabControlDeleteDevice.Appearance = TabAppearance.FlatButtons;
            // FlatButtons, a fixed item size of 0 by 1 and hidden tabs together hide the tab
            // headers. Pages can then only be changed from code, through the device combo box.
            baseTabControlDeleteDevice.ItemSize = new Size(0, 1);
            baseTabControlDeleteDevice.SizeMode = TabSizeMode.Fixed;
            baseTabControlDeleteDevice.ShowTabs = false;
            // SEAMLESS
            baseTabControlDeleteDevice.BackColorReal = Consts.COLORS_SYSTEMBLULIGHT;
            baseTabControlDeleteDevice.BorderColor = Consts.COLORS_SYSTEMBLULIGHT;
        }
        private void baseTabControlDeleteDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            TabControl tb = sender as TabControl;
            // Skips the reload when the same index is reported again, so a repeated selection does
            // not enumerate the devices again.
            if (LastSelectedTab != tb.SelectedIndex)
            {
                LastSelectedTab = tb.SelectedIndex;
                InitValues(tb.SelectedIndex);
            }
        }
        private void baseComboBoxDevicesDeleteDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Uses the combo index to look up the operation in lstMainOperations, which Init
            // filled in the same order as the combo items.
            ChangeTabforDevices(lstMainOperations[baseComboBoxDevicesDeleteDevice.SelectedIndex]);
        }
        /// <summary>
        /// Switches to the page for the operation. A value not named here leaves the current tab
        /// unchanged.
        /// </summary>
        private void ChangeTabforDevices(Jobs.Operations operation)
        {
            if (operation == Jobs.Operations.UninstallPrinter)
            {
                baseTabControlDeleteDevice.SelectedTab = tabPageDeletePrinter;
            }
            else if (operation == Jobs.Operations.UninstallPrinterDrivers)
            {
                baseTabControlDeleteDevice.SelectedTab = tabPageDeletePrinterDrivers;
            }
            else if (operation == Jobs.Operations.UninstallUSBDevices)
            {
                baseTabControlDeleteDevice.SelectedTab = tabPageDeleteUSBDevices;
            }
            else if (operation == Jobs.Operations.UninstallPackages)
            {
                baseTabControlDeleteDevice.SelectedTab = tabPageDeletePackages;
            }
            else if (operation == Jobs.Operations.UninstallOtherDrivers)
            {
                baseTabControlDeleteDevice.SelectedTab = tabPageDeleteOtherDriver;
            }
        }
        private void baseButtonRefresh_Click(object sender, EventArgs e)
        {
            RefreshPrinters();
        }
        private void RefreshPrinters()
        {
            // RECUPERO STAMPANTI
            arrayPrinters = csf.EnumPrinter();
            // The old DataSource is detached first, so the combo box does not keep the previous
            // table when the enumeration returns null or is empty.
            baseComboBoxPrinterToDelete.DataSource = null;
            if (arrayPrinters != null && arrayPrinters.Length > 0)
            {
                // FILL TABLE
                DataTable dt = new DataTable("PrintersDT");
                dt.Columns.Add(Consts.DATATABLECOL_PRINTER, typeof(string));
                // The second column holds each printer's PortName. The loop fills each row as
                // printer name, then port.
                dt.Columns.Add(Multilang.BaseMenuStrip.DecryptString(3, null, 5, 244859545), typeof(string));
                for (int i = 0; i < arrayPrinters.Length; i++)
                {
                    dt.Rows.Add(new string[] { arrayPrinters[i].PrinterName, arrayPrinters[i].PortName });
                }
                // FILL STAMPANTI
                baseComboBoxPrinterToDelete.DrawMode = DrawMode.OwnerDrawFixed;
                baseComboBoxPrinterToDelete.DataSource = dt;

                // Called after the DataSource is set, so it works on the rows just bound.
                baseComboBoxPrinterToDelete.CalcColumnsMaxSizes();
                // PRENDI LA PRIMA STAMPANTE LISTATA
                iCurrentPrinter = 0;
                baseComboBoxPrinterToDelete.SelectedIndex = iCurrentPrinter;
            }
            else
            {
                // A value of -1 marks "no printer", and RefreshUninstallPrinterButtons reads it to
                // hide the button and disable both checkboxes.
                iCurrentPrinter = -1;
            }
            // RE-INIT BUTTON STATE
            baseCheckBoxUninstallPrinter.Checked = true;
            baseCheckBoxUninstallDriver.Checked = true;
            RefreshUninstallPrinterButtons();
        }
        /// <summary>
        /// Works out what the printer page can do for the printer at iCurrentPrinter, which must be
        /// a valid index into arrayPrinters whenever it is not -1.
        /// </summary>
        private void RefreshUninstallPrinterButtons()
        {
            if (iCurrentPrinter != -1)
            {
                // SI CAPISCE QUELLO DA VISUALIZZARE
                baseCheckBoxUninstallPrinter.Enabled = true;
                // baseButtonUninstallDevice is shared with the printer-driver page, so every
                // refresh of either page sets its visibility again.
                baseButtonUninstallDevice.Visible = baseCheckBoxUninstallPrinter.Checked;
                bool? BOOLOnlyPrinterOfDriver = arrayPrinters[iCurrentPrinter].IsTheOnlyPrinterWithThisDriver;
                // The driver may only be removed together with its last printer. If two printers
                // share a driver, or the value is null, the driver checkbox is disabled and
                // unchecked. If this is the only printer, the checkbox follows the printer
                // checkbox.
                if (BOOLOnlyPrinterOfDriver == true)
                {
                    baseCheckBoxUninstallDriver.Enabled = baseCheckBoxUninstallPrinter.Checked;
                }
                else
                {
                    baseCheckBoxUninstallDriver.Enabled = false;
                    baseCheckBoxUninstallDriver.Checked = false;
                }
            }
            else
            {
                // NESSUNA STAMPANTE VISUALIZZATA
                baseButtonUninstallDevice.Visible = false;
                baseCheckBoxUninstallPrinter.Enabled = false;
                baseCheckBoxUninstallDriver.Enabled = false;
            }
        }
        private void baseCheckBoxUninstallPrinter_CheckedChanged(object sender, EventArgs e)
        {
            RefreshUninstallPrinterButtons();
        }
        private void baseComboBoxPrinterToDelete_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The selected index is copied into iCurrentPrinter before the refresh, which indexes
            // arrayPrinters with it.
            iCurrentPrinter = baseComboBoxPrinterToDelete.SelectedIndex;
            RefreshUninstallPrinterButtons();
        }
        private void baseButtonRefreshPrinterDrivers_Click(object sender, EventArgs e)
        {
            RefreshPrinterDrivers();
        }
        private void baseComboBoxPrinterDriversToDelete_SelectedIndexChanged(object sender, EventArgs e)
        {
            iCurrentPrinterDriver = baseComboBoxPrinterDriversToDelete.SelectedIndex;
            RefreshUninstallPrinterDriversButtons();
        }
        private void RefreshPrinterDrivers()
        {
            // The driver names are added to Items in the same order as arrayPrinterDrivers, so a
            // combo index is also an array index.
            arrayPrinterDrivers = csf.EnumPrintersDrivers(true);
            // FILL TABLE
            baseComboBoxPrinterDriversToDelete.Items.Clear();
            if (arrayPrinterDrivers != null)
            {
                for (int i = 0; i < arrayPrinterDrivers.Length; i++)
                {
                    baseComboBoxPrinterDriversToDelete.Items.Add(arrayPrinterDrivers[i].DriverName);
                }
            }
            // A null array and an empty one are treated alike: no selection, and
            // iCurrentPrinterDriver is set to -1.
            if (arrayPrinterDrivers != null && arrayPrinterDrivers.Length > 0)
            {
                // PRENDI LA PRIMA STAMPANTE LISTATA
                iCurrentPrinterDriver = 0;
                baseComboBoxPrinterDriversToDelete.SelectedIndex = iCurrentPrinterDriver;
            }
            else
            {
                // NESSUNA STAMPANTE VISUALIZZATA
                iCurrentPrinterDriver = -1;
            }
            // Called on both paths, so the shared uninstall button matches the new list even when
            // it is empty.
            RefreshUninstallPrinterDriversButtons();
        }
        private void RefreshUninstallPrinterDriversButtons()
        {
            // On this page, the button depends only on whether any driver is selected. No checkbox
            // takes part.
            if (iCurrentPrinterDriver != -1)
            {
                // SI CAPISCE QUELLO DA VISUALIZZARE
                baseButtonUninstallDevice.Visible = true;
            }
            else
            {
                // NESSUNA STAMPANTE VISUALIZZATA
                baseButtonUninstallDevice.Visible = false;
            }
        }
        private void baseComboBoxOtherDriversToDelete_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps iCurrentOtherDriver in step with the combo box. It then indexes
            // lstOtherDriverOperations, which InitValues filled in the same order.
            iCurrentOtherDriver = baseComboBoxOtherDriversToDelete.SelectedIndex;            
            RefreshOtherDriversDevice(lstOtherDriverOperations[iCurrentOtherDriver]);
        }
    }
}
