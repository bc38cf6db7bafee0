/*
 * Runs the uninstall actions of a device-removal page. After a confirmation dialog, it packs the
 * chosen operation and its parameters into an object array and runs the matching Uninstall_ method
 * on a BackgroundWorker. While the job runs, a modal waiting window blocks the form. When the job
 * finishes, any error is shown and the page is reloaded. Element 0 of the array is the operation,
 * and the remaining elements must match the casts in the DoWork switch. In advanced mode, clicking
 * with Ctrl+Alt+Shift held runs one uninstall-everything job instead.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using BeltaVan.Multilang;

namespace BeltaVan.OperationForms
{
    public partial class UCOperationDeleteDevice : UserControl
    {
        /// <summary>
        /// Picks between the normal uninstall and the uninstall-everything job, after asking the
        /// user to confirm. Choosing Cancel in either prompt does nothing further.
        /// </summary>
        private void baseButtonUninstallDevice_Click(object sender, EventArgs e)
        {
            if (CommandLineVars.AdvancedMode)
            {
                // Each modifier is tested separately with a bitwise mask, so holding other keys as
                // well does not stop the match. If any of the three is missing, the normal path
                // below runs.
                if ((ModifierKeys & Keys.Control) == Keys.Control
                    && (ModifierKeys & Keys.Alt) == Keys.Alt
                    && (ModifierKeys & Keys.Shift) == Keys.Shift)
                {
                    // Uses the same texts as the normal prompt, but with the delete-device icon.
                    // Any result other than Cancel goes on to the everything job.
                    if (Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(12445.G()), Re6Cache.Current.GetTextElement(12444.G()), Re6Cache.Current.GetTextElement(3033.G()), Re6Cache.Current.GetTextElement(3028.G()), global::BeltaVan.Properties.Resources.DeleteDevice.ToBitmap()) == DialogResult.Cancel)
                    {
                        return;
                    }

                    StartUninstallEverything();
                    return;
                }
            }

            // This is reached when advanced mode is off or the key chord was not held.
            if (Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(12445.G()), Re6Cache.Current.GetTextElement(12444.G()), Re6Cache.Current.GetTextElement(3033.G()), Re6Cache.Current.GetTextElement(3028.G()), System.Drawing.Bitmap.FromHicon(System.Drawing.SystemIcons.Question.Handle)) == DialogResult.Cancel)
            {
                return;
            }

            StartUninstall();
        }

        /// <summary>
        /// Leaves the page through the main form without uninstalling anything.
        /// </summary>
        private void baseButtonUninstallDeviceBACK_Click(object sender, EventArgs e)
        {
            mainform.ReturnMain();
        }

        /// <summary>
        /// Builds the argument array for the operation selected in the combo box, then runs it in
        /// the background behind the waiting window.
        /// </summary>
        private void StartUninstall()
        {
            List<object> args = new List<object>();
            // lstMainOperations is read by the combo box's selected index, so both lists must keep
            // the same order.
            Jobs.Operations op = this.lstMainOperations[this.baseComboBoxDevicesDeleteDevice.SelectedIndex];
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Format("Uninstall: {0}", op));
            args.Add(op);

            if (op == Jobs.Operations.UninstallPrinter)
            {
                // If a window for this printer is open, the user is warned first. Cancel stops the
                // uninstall before any job is queued.
                if (csf.IsWindowPrinterOpened(this.arrayPrinters[this.iCurrentPrinter].PrinterName))
                {
                    if (Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(12443.G()), Re6Cache.Current.GetTextElement(12385.G()), Re6Cache.Current.GetTextElement(3031.G()), Re6Cache.Current.GetTextElement(3030.G()), global::BeltaVan.Properties.Resources.Warning.ToBitmap()) == DialogResult.Cancel)
                        return;
                }
                // The printer layout is [op, PrinterInformations, removePrinter, removeDriver].
                args.Add(this.arrayPrinters[this.iCurrentPrinter]);

                // A checkbox counts only when it is both enabled and checked. A disabled box that
                // is checked yields false.
                args.Add(this.baseCheckBoxUninstallPrinter.Enabled && this.baseCheckBoxUninstallPrinter.Checked);
                args.Add(this.baseCheckBoxUninstallDriver.Enabled && this.baseCheckBoxUninstallDriver.Checked);
            }
            else if (op == Jobs.Operations.UninstallPrinterDrivers)
            {
                args.Add(this.arrayPrinterDrivers[this.iCurrentPrinterDriver].DriverName);
            }
            // USBDEVICE
            else if (op == Jobs.Operations.UninstallUSBDevices)
            {
                List<Operations.EnumDevicesInformations> lst_infSel = new List<Operations.EnumDevicesInformations>();
                int count = 0, count_total = 0;
                // Under the single root node, each child is a device group and each grandchild is
                // a device whose Tag holds a string. A group is added even when none of its
                // devices are checked.
                TreeNodeCollection nodes = this.treeViewUSBDevices.Nodes[0].Nodes;
                foreach (TreeNode n in nodes)
                {
                    Operations.EnumDevicesInformations edi = new Operations.EnumDevicesInformations();

                    //NAME
                    edi.EnumType = n.Text;

                    foreach (TreeNode n2 in n.Nodes)
                    {
                        if (n2.Checked)
                        {
                            edi.AddItem((string)n2.Tag);
                            count_total++;
                        }
                    }

                    lst_infSel.Add(edi);
                    count++;
                }

                // Only the total across all groups is tested. For example, one checked device in
                // one of three groups proceeds and sends all three groups.
                if (count_total == 0)
                {
                    //NONE CHECKED
                    Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(3447.G()), Re6Cache.Current.GetTextElement(12445.G()), Re6Cache.Current.GetTextElement(3322.G()), null, global::BeltaVan.Properties.Resources.Warning.ToBitmap());
                    return;
                }

                args.Add(lst_infSel.ToArray());
            }
            // PACKAGES
            else if (op == Jobs.Operations.UninstallPackages)
            {
                // Packages are a flat list under the root. Each checked node contributes its Tag
                // string.
                List<string> lst_infSel = new List<string>();
                int count = 0;
                TreeNodeCollection nodes = this.treeViewPackages.Nodes[0].Nodes;
                foreach (TreeNode n in nodes)
                {
                    if (!n.Checked)
                        continue;

                    lst_infSel.Add((string)n.Tag);
                    count++;
                }

                if (count == 0)
                {
                    //NONE CHECKED
                    Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(3447.G()), Re6Cache.Current.GetTextElement(12443.G()), Re6Cache.Current.GetTextElement(3321.G()), null, System.Drawing.Bitmap.FromHicon(System.Drawing.SystemIcons.Error.Handle));
                    return;
                }

                args.Add(lst_infSel.ToArray());
            }
            // OTHERS
            else if (op == Jobs.Operations.UninstallOtherDrivers)
            {
                // The selected other-driver operation is passed on as a Jobs.Operations value.
                args.Add(this.lstOtherDriverOperations[this.iCurrentOtherDriver]);
            }
            // If the operation matched none of the branches above, the array holds only the
            // operation, the switch below does nothing and the result stays null.
            BackgroundWorker bw = new BackgroundWorker();
            Windows.WaitingWindow ww = new Windows.WaitingWindow(Re6Cache.Current.GetTextElement(12445.G()));
            bw.DoWork += new DoWorkEventHandler(
                delegate(object sender, DoWorkEventArgs e)
                {
                    // This runs on a worker thread. Each cast here relies on the array layout
                    // built for that operation above.
                    object[] jobArgs = (object[])e.Argument;
                    switch ((Jobs.Operations)jobArgs[0])
                    {
                        case Jobs.Operations.UninstallPrinter:
                            e.Result = this.Uninstall_Printer((Operations.PrinterInformations)jobArgs[1], (bool)jobArgs[2], (bool)jobArgs[3], ww);
                            break;
                        case Jobs.Operations.UninstallPrinterDrivers:
                            e.Result = this.Uninstall_PrinterDriver((string)jobArgs[1], ww);
                            break;
                        case Jobs.Operations.UninstallUSBDevices:
                            e.Result = this.Uninstall_USBDevice((Operations.EnumDevicesInformations[])jobArgs[1], ww);
                            break;
                        case Jobs.Operations.UninstallPackages:
                            e.Result = this.Uninstall_Package((string[])jobArgs[1], ww);
                            break;
                        case Jobs.Operations.UninstallOtherDrivers:
                            e.Result = this.Uninstall_OtherDriver((Jobs.Operations)jobArgs[1], ww);
                            break;
                    }
                }
                );

            // This handler runs after DoWork ends, whether it returned or threw. Closing the
            // waiting window ends the ShowDialog call below.
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                //Remove Loading Dialog
                ww.Close();

                // A job that threw has no result to read; its exception is shown instead.
                ReturnFunc result = e.Error == null ? e.Result as ReturnFunc : null;
                // An error can come from an exception thrown in DoWork, or from a returned
                // ReturnFunc whose Object is an Exception. An OperationException shows its
                // errorDescription rather than its Message.
                Exception exc = e.Error ?? (result != null ? result.Object as Exception : null);
                if (exc != null)
                {
                    string text = exc is OperationException ? ((OperationException)exc).errorDescription : exc.Message;
                    Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(12387.G()), text, Re6Cache.Current.GetTextElement(3005.G()), null, global::BeltaVan.Properties.Resources.Warning.ToBitmap());
                }

                // The page's list is read again after success and failure alike.
                if (op == Jobs.Operations.UninstallOtherDrivers)
                    RefreshOtherDriversDevice(lstOtherDriverOperations[iCurrentOtherDriver]);
                else
                    InitValues(baseTabControlDeleteDevice.SelectedIndex);
            }
            );

            // The worker is started before ShowDialog because ShowDialog blocks until the
            // completion handler closes the window. The window is disposed once that modal call
            // returns.
            bw.RunWorkerAsync(args.ToArray());
            ww.ShowDialog(MainForm.currentIstance);
            ww.Dispose();
        }

        /// <summary>
        /// Runs the uninstall-everything job behind its own waiting window. It takes no per-device
        /// arguments, and DoWork never reads the passed array.
        /// </summary>
        private void StartUninstallEverything()
        {
            List<object> args = new List<object>();
            Jobs.Operations op = Jobs.Operations.UninstallEverything;
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, string.Format("Uninstall: {0}", op));
            args.Add(op);

            BackgroundWorker bw = new BackgroundWorker();
            Windows.WaitingWindow ww = new Windows.WaitingWindow(Re6Cache.Current.GetTextElement(12446.G()));
            bw.DoWork += new DoWorkEventHandler(
                delegate(object sender, DoWorkEventArgs e)
                {
                    // The returned value is not inspected, so only a thrown exception is reported
                    // as an error.
                    e.Result = this.Uninstall_Everything(ww);
                }
                );

            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
            delegate(object sender, RunWorkerCompletedEventArgs e)
            {
                //Remove Loading Dialog
                ww.Close();
                if (e.Error != null)
                {
                    string text = e.Error is OperationException ? ((OperationException)e.Error).errorDescription : e.Error.Message;
                    Windows.MBox.ShowD(Re6Cache.Current.GetTextElement(12387.G()), text, Re6Cache.Current.GetTextElement(3005.G()), null, global::BeltaVan.Properties.Resources.Warning.ToBitmap());
                }
                // The current tab is reloaded whether the job succeeded or failed.
                InitValues(baseTabControlDeleteDevice.SelectedIndex);
            }
            );

            bw.RunWorkerAsync(args.ToArray());
            ww.ShowDialog(MainForm.currentIstance);
            ww.Dispose();
        }
    }
}
