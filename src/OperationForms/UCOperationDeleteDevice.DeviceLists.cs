/*
 * Fills and handles three device lists on the uninstall control: one list shows devices bound to
 * the driver service chosen by the current uninstall operation, and two tree views show USB
 * devices and packages. Both trees are refilled by a loader object run on a BackgroundWorker while
 * a modal waiting window holds the UI. Click handlers on the trees copy a node's check state down
 * to its descendants or toggle expansion. The flag bIsExpanded and the pair
 * lstOtherDriverOperations/iCurrentOtherDriver are shared state that these handlers read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using BeltaVan;
using BeltaVan.Multilang;
using BeltaVan.Operations;
using BeltaVan.Windows;

namespace BeltaVan.OperationForms
{
	public partial class UCOperationDeleteDevice : UserControl
	{
		/// <summary>
		/// The service name comes from the operation stored at iCurrentOtherDriver in
		/// lstOtherDriverOperations. Each found device's friendly name is listed, or a single
		/// placeholder text if none are found.
		/// </summary>
		private void RefreshOtherDriversDevice(Jobs.Operations jop)
		{
			// Fallback service name, kept when the current operation matches none of the three
			// uninstall cases below.
			string serviceName = BaseMenuStrip.DecryptString(3, null, 8, 244860341);
			if (this.lstOtherDriverOperations[this.iCurrentOtherDriver] == Jobs.Operations.UninstallVirtualSerialUSB)
			{
				serviceName = BeltaVan.Consts.DRVTYPE_CECDCVUC;
			}
			else if (this.lstOtherDriverOperations[this.iCurrentOtherDriver] == Jobs.Operations.UninstallCeScanIO)
			{
				serviceName = BeltaVan.Consts.DRVTYPE_CESCANIO;
			}
			else if (this.lstOtherDriverOperations[this.iCurrentOtherDriver] == Jobs.Operations.UninstallCesiUsb)
			{
				serviceName = BeltaVan.Consts.DRVTYPE_CESIUSB;
			}
			// The uninstall button is shown whether or not any device is found.
			this.baseButtonUninstallDevice.Visible = true;
			BeltaVan.Operations.USBRegDevicesInformations[] adrivers = this.csf.EnumUSBDevicesByService(serviceName, true, false);
			this.baseListViewOtherDriverDeviceFound.Items.Clear();
			// A null or empty result falls through to the placeholder item.
			if (adrivers != null && adrivers.Length != 0)
			{
				for (int i = 0; i < adrivers.Length; i++)
				{
					this.baseListViewOtherDriverDeviceFound.Items.Add(adrivers[i].FriendlyName);
				}
				// Returning here keeps the placeholder out of a non-empty list.
				return;
			}
			this.baseListViewOtherDriverDeviceFound.Items.Add(Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852470242, 7, typeof(CommandLineVars), null)));
		}

		private void baseListViewOtherDriverDeviceFound_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.baseListViewOtherDriverDeviceFound.SelectedItems.Count <= 0)
			{
				return;
			}
			// Clearing the selection as soon as it is made keeps this list display-only; only the
			// first selected item is cleared.
			this.baseListViewOtherDriverDeviceFound.SelectedItems[0].Selected = false;
		}

		private void baseCheckBoxFilterCustomDevices_CheckedChanged(object sender, EventArgs e)
		{
			// The checkbox and the refresh button both reload with the checkbox state as the
			// filter flag.
			this.RefreshUsbDevices(this.baseCheckBoxFilterCustomDevices.Checked);
		}

		private void baseButtonRefreshUSBDevices_Click(object sender, EventArgs e)
		{
			this.RefreshUsbDevices(this.baseCheckBoxFilterCustomDevices.Checked);
		}

		/// <summary>
		/// The tree is cleared on the UI thread, then loading runs on the worker while ShowDialog
		/// blocks this thread. The loader holds ww, so closing the window and ending the load is up
		/// to the loader's handlers.
		/// </summary>
		private void RefreshUsbDevices(bool bFilterCustom)
		{
			DeviceListWorker loader = new DeviceListWorker();
			loader.bFilterCustom = bFilterCustom;
			loader.owner = this;
			this.treeViewUSBDevices.BeginUpdate();
			this.treeViewUSBDevices.Nodes.Clear();
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			loader.ww = new WaitingWindow(Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(1852470263, 2, typeof(CommonSystemFunctions_W7_W10), null)));
			loader.ww.ProgressMode = WaitingWindow.GMODE.CIRCLE;
			backgroundWorker.DoWork += new DoWorkEventHandler(loader.ListDevices);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loader.RunWorkerCompleted);
			// The worker starts before ShowDialog, which does not return until the window is
			// closed.
			backgroundWorker.RunWorkerAsync();
			loader.ww.ShowDialog(MainForm.currentIstance);
		}

		private void treeViewUSBDevices_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode selectedNode = e.Node;
			// A left click copies the clicked node's check state to its children, grandchildren
			// and great-grandchildren; nodes deeper than three levels below it are left unchanged.
			if (e.Button == MouseButtons.Left)
			{
				bool isChecked = selectedNode.Checked;
				this.treeViewUSBDevices.BeginUpdate();
				foreach (TreeNode node in selectedNode.Nodes)
				{
					node.Checked = isChecked;
					foreach (TreeNode node2 in node.Nodes)
					{
						node2.Checked = isChecked;
						foreach (TreeNode node3 in node2.Nodes)
						{
							node3.Checked = isChecked;
						}
					}
				}
				this.treeViewUSBDevices.EndUpdate();
				return;
			}
			// Any other button toggles every second-level node in the whole tree, not just the
			// clicked one, using one shared flag; Collapse(false) also collapses their
			// descendants.
			this.treeViewUSBDevices.BeginUpdate();
			if (this.bIsExpanded)
			{
				foreach (TreeNode treeNode in this.treeViewUSBDevices.Nodes)
				{
					foreach (TreeNode treeNode2 in treeNode.Nodes)
					{
						treeNode2.Collapse(false);
					}
				}
				this.bIsExpanded = false;
			}
			else
			{
				foreach (TreeNode treeNode3 in this.treeViewUSBDevices.Nodes)
				{
					foreach (TreeNode treeNode4 in treeNode3.Nodes)
					{
						treeNode4.ExpandAll();
					}
				}
				this.bIsExpanded = true;
			}
			this.treeViewUSBDevices.EndUpdate();
		}

		private void baseCheckBoxFilterCustomPackages_CheckedChanged(object sender, EventArgs e)
		{
			this.RefreshPackages(this.baseCheckBoxFilterCustomPackages.Checked);
		}

		private void baseButtonRefreshPackages_Click(object sender, EventArgs e)
		{
			this.RefreshPackages(this.baseCheckBoxFilterCustomPackages.Checked);
		}

		/// <summary>
		/// Same loading pattern as RefreshUsbDevices, with PackagesLoader.DoWork doing the work.
		/// </summary>
		private void RefreshPackages(bool bFilterCustom)
		{
			PackagesLoader loader = new PackagesLoader();
			loader.bFilterCustom = bFilterCustom;
			loader.owner = this;
			this.treeViewPackages.BeginUpdate();
			this.treeViewPackages.Nodes.Clear();
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			loader.ww = new WaitingWindow(Re6Cache.Current.GetTextElement(BaseMenuStrip.DecryptString(8, null, 13, 244860985)));
			loader.ww.ProgressMode = WaitingWindow.GMODE.CIRCLE;
			backgroundWorker.DoWork += new DoWorkEventHandler(loader.DoWork);
			backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(loader.RunWorkerCompleted);
			backgroundWorker.RunWorkerAsync();
			loader.ww.ShowDialog(MainForm.currentIstance);
		}

		private void treeViewPackages_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			TreeNode selectedNode = e.Node;
			if (e.Button != MouseButtons.Left)
			{
				if (e.Button == MouseButtons.Right)
				{
					// A right click passes the node's Tag to Process.Start, so the cast needs Tag
					// to be a string.
					Process.Start((string)selectedNode.Tag);
				}
				return;
			}
			// Unlike the USB tree, a left click here copies the check state to direct children
			// only.
			bool isChecked = selectedNode.Checked;
			this.treeViewPackages.BeginUpdate();
			foreach (TreeNode node in selectedNode.Nodes)
			{
				node.Checked = isChecked;
			}
			this.treeViewPackages.EndUpdate();
		}
	}
}
