using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using BeltaVan.Multilang;
using BeltaVan.Operations;
using BeltaVan.Windows;

namespace BeltaVan.OperationForms
{
    public partial class UCOperationDeleteDevice : UserControl
    {
        internal class i { }
        internal class j { }
        internal class k { }

        // Each job of the uninstall worker runs through Uninstall with the same argument layout;
        // the ReturnFunc it gives goes back as the worker's result.

        private ReturnFunc Uninstall_Printer(PrinterInformations printer, bool bRemovePrinter, bool bRemoveDriver, WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallPrinter, printer, bRemovePrinter, bRemoveDriver }, ww);
        }

        private ReturnFunc Uninstall_PrinterDriver(string strDriverName, WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallPrinterDrivers, strDriverName }, ww);
        }

        private ReturnFunc Uninstall_USBDevice(EnumDevicesInformations[] devices, WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallUSBDevices, devices }, ww);
        }

        private ReturnFunc Uninstall_Package(string[] packages, WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallPackages, packages }, ww);
        }

        private ReturnFunc Uninstall_OtherDriver(Jobs.Operations otherDriver, WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallOtherDrivers, otherDriver }, ww);
        }

        private ReturnFunc Uninstall_Everything(WaitingWindow ww)
        {
            return Uninstall(new object[] { Jobs.Operations.UninstallEverything }, ww);
        }

        internal sealed partial class DeviceListWorker
        {
            /// <summary>
            /// Shows the tree ListDevices built and the uninstall button when it lists devices.
            /// </summary>
            public void RunWorkerCompleted(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Close();
                owner.ShowTree(owner.treeViewUSBDevices, (TreeNode)args.Result);
            }
        }

        /// <summary>
        /// Lists the company's driver packages: one node per .inf path, the path in its Tag.
        /// </summary>
        internal sealed class PackagesLoader
        {
            public WaitingWindow ww;
            public UCOperationDeleteDevice owner;
            public bool bFilterCustom;

            public void DoWork(object s, DoWorkEventArgs args)
            {
                owner.arrayEnumPackages = owner.csf.EnumPackages(bFilterCustom);

                TreeNode root = new TreeNode(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.menu_root));
                foreach (string package in owner.arrayEnumPackages)
                {
                    if (package == null)
                        continue;
                    int start = package.IndexOf(Consts.COMPANY_DRIVERS, StringComparison.CurrentCultureIgnoreCase);
                    TreeNode node = new TreeNode(start < 0 ? package : package.Substring(start));
                    node.Tag = package;
                    root.Nodes.Add(node);
                }
                args.Result = root;
            }

            public void RunWorkerCompleted(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Close();
                owner.ShowTree(owner.treeViewPackages, (TreeNode)args.Result);
            }
        }

        /// <summary>
        /// Puts the loaded tree in the view, ends the update Refresh began, and shows the
        /// uninstall button only when the tree lists something.
        /// </summary>
        private void ShowTree(TreeView treeView, TreeNode root)
        {
            treeView.Nodes.Add(root);
            treeView.EndUpdate();
            root.ExpandAll();
            treeView.SelectedNode = root;
            bIsExpanded = true;
            baseButtonUninstallDevice.Visible = root.Nodes.Count > 0;
        }
    }
}
