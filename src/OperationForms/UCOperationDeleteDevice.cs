/*
 * Declares the child controls and the per-session data of a partial user control whose tab pages
 * cover printers, printer drivers, USB devices, other drivers and packages. The fields hold cached
 * lookup arrays, operation lists, position counters, the last selected tab and a tree expand flag.
 * Dispose releases the component container only on an explicit dispose, then always defers to the
 * base control.
 */
namespace BeltaVan.OperationForms
{
	using System;
	using System.Collections.Generic;
	using System.Windows.Forms;
	using BeltaVan.Multilang;
	using BeltaVan.Jobs;
	using BeltaVan.Operations;

	/// <summary>
	/// Description of UCOperationDeleteDevice.
	/// </summary>
	public partial class UCOperationDeleteDevice : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Component container used by the control; it can be null, so Dispose checks it before
		/// releasing it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private BaseLabel lblTitleDeleteDevice;
		private BaseTextBox lblDescriptionDeleteDevice;
		private TableLayoutPanel tableLayoutPanelDeleteDevice;
		private BaseTabControlColor baseTabControlDeleteDevice;
		private TabPage tabPageDeletePrinter;
		private TabPage tabPageDeletePrinterDrivers;
		private TabPage tabPageDeleteUSBDevices;
		private BaseComboBox baseComboBoxDevicesDeleteDevice;
		private BaseLabel baseLabelDeleteDevice1;
		private BaseComboBoxColumns baseComboBoxPrinterToDelete;
		private BaseLabel baseLabelDeletePrinter;
		private BaseButton baseButtonUninstallDevice;
		private BaseGroupBox baseGroupBoxDeletePrinterOption;
		private BaseButton baseButtonRefreshPrinters;
		private BaseCheckBox baseCheckBoxUninstallDriver;
		private BaseCheckBox baseCheckBoxUninstallPrinter;
		private BaseButton baseButtonRefreshPrinterDrivers;
		private BaseLabel baseLabelDeletePrinterDrivers;
		private BaseComboBox baseComboBoxPrinterDriversToDelete;
		private BaseButton baseButtonUninstallDeviceBACK;
		private BufferedTreeView treeViewUSBDevices;
		private BaseButton baseButtonRefreshUSBDevices;
		private BaseLabel baseLabelDeleteUSBDevices;
		private TableLayoutPanel tableLayoutPanel2;
		private TableLayoutPanel tableLayoutPanel3;
		private TableLayoutPanel tableLayoutPanel1;
		private BaseGroupBox baseGroupBoxDeleteUSBDevice;
		private BaseCheckBox baseCheckBoxFilterCustomDevices;
		private TabPage tabPageDeleteOtherDriver;
		private TableLayoutPanel tableLayoutPanel4;
		private BaseLabel baseLabelDeleteOtherDrivers;
		private BaseComboBox baseComboBoxOtherDriversToDelete;
		private BaseLabel baseLabelDeleteOtherDriversList;
		private BaseListView baseListViewOtherDriverDeviceFound;
		private TabPage tabPageDeletePackages;
		private TableLayoutPanel tableLayoutPanel5;
		private BaseGroupBox baseGroupBoxDeletePackages;
		private BaseCheckBox baseCheckBoxFilterCustomPackages;
		private BaseButton baseButtonRefreshPackages;
		private BaseLabel baseLabelDeletePackages;
		private BufferedTreeView treeViewPackages;

		// Parent form that contains this user control.
		private MainForm mainform;
		// CSF instance.
		private CommonSystemFunctions csf;

		// Arrays for loaded information.
		private List<Operations> lstMainOperations;
		/// <summary>
		/// These arrays have no initializer, so each stays null until something assigns it.
		/// </summary>
		private PrinterInformations[] arrayPrinters;
		private PrinterDriverInformations[] arrayPrinterDrivers;
		private EnumDevicesInformations[] arrayEnumDevices;
		private String[] arrayEnumPackages;
		private List<Operations> lstOtherDriverOperations;

		// Auxiliar field for loading devices.
		private int iCurrentPrinter = 0;
		/// <summary>
		/// Starts at zero and is not reset by any code in this part of the class.
		/// </summary>
		private int iCurrentPrinterDriver = 0;
		private int iCurrentOtherDriver = 0;
		
		// Field for tracking last tab index selected.
		private int LastSelectedTab = -1;
		
		// Expand/collapse treeview.
		private bool bIsExpanded;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only when disposing is true, meaning an explicit
			// Dispose call rather than finalization, where other managed objects may already be
			// gone.
			if (disposing)
			{
				// The null check skips disposal when no container was ever created, instead of
				// throwing a NullReferenceException.
				if (components != null) {
					components.Dispose();
				}
			}
			// Runs in both branches so the UserControl base always releases its own window handle
			// and resources.
			base.Dispose(disposing);
		}
	}
}
