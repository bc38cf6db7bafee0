/*
 * Runs four long tasks of this control on a BackgroundWorker while a WaitingWindow is shown:
 * filling the USB-device tree, filling the package tree, and two uninstall flows that pass work to
 * Uninstall and report the ReturnFunc it gives back. Each method creates the window, wires a
 * DoWork handler that builds a detached TreeNode or a result off the UI thread, and wires a
 * RunWorkerCompleted handler that closes the window and updates controls. Only after that does it
 * start the worker and call DisplayDialog. The two loaders store what they enumerate in
 * arrayEnumDevices or arrayEnumPackages, set bIsExpanded, and show baseButtonUninstallDevice only
 * when the new root has children. The uninstall flows reload the list that matches the operation
 * that ran.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using BeltaVan.Windows;
using BeltaVan.Multilang;

namespace BeltaVan.OperationForms
{
    public partial class UCOperationDeleteDevice : UserControl
    {
        /// <summary>
        /// Lists USB device ids under one root node in treeViewUSBDevices; bFilterCustom is passed
        /// unchanged to csf.EnumUSBDevices.
        /// </summary>
        public void DoFilterAndExpandUSBDevices(bool bFilterCustom)
        {
            // Both handlers capture this window, so DoWork can report progress through it from the
            // worker thread.
            WaitingWindow ww = new WaitingWindow(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Please_Wait));

            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                // The device instance ids of every enumerator, as the USB page's loader lists them.
                arrayEnumDevices = csf.EnumUSBDevices(null, bFilterCustom, null, false);
                // Flattens the Items of each enumerator into one array, keeping them grouped in
                // enumerator order.
                string[] usbDevices = arrayEnumDevices.SelectMany(d => d.Items).ToArray();

                // The root is built off the UI thread and is only attached to the tree view in the
                // completion handler.
                TreeNode root = new TreeNode(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.menu_root));

                for (int i = 0; i < usbDevices.Length; i++)
                {
                    string s1 = usbDevices[i];

                    // Null ids are skipped, so the root can end up with fewer children than
                    // usbDevices has entries.
                    if (s1 == null)
                    {
                        continue;
                    }

                    // Only the label drops COMPANY_DRIVERS, matched case-insensitively, and is
                    // unescaped; Tag keeps the raw id that the uninstall step reads back.
                    string text = StringCompare.ReplaceIgnoreCaseAndUnescape(
                        s1,
                        Consts.COMPANY_DRIVERS,
                        string.Empty
                        );

                    TreeNode node = new TreeNode(text);

                    node.Tag = s1;

                    root.Nodes.Add(node);
                    // Each device adds a slowed step of 20 to the progress bar.
                    ww.IncreaseProgressBySlowing(20);
                }

                ww.IncreaseProgress(5);
                // Holds the worker for Consts.SLEEPPROCESS milliseconds after the loop, so the
                // window stays up at least that long.
                System.Threading.Thread.Sleep(Consts.SLEEPPROCESS);

                args.Result = root;
            };

            // BackgroundWorker raises this through the synchronization context of the starting
            // thread, which lets it touch the controls when started from the form.
            backgroundWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Hide();
                ww.Close();

                ww = null;

                TreeNode node = (TreeNode)args.Result;

                // Counted before the node is added to the view; this count decides whether the
                // uninstall button is visible.
                int result = node.Nodes.Count;

                // Add appends, so Nodes[0] below is this root only when the view had no top-level
                // nodes before.
                treeViewUSBDevices.Nodes.Add(node);
                // Collapses everything and then expands the root and all its children, leaving
                // only this tree open.
                treeViewUSBDevices.CollapseAll();
                treeViewUSBDevices.Nodes[0].Expand();

                treeViewUSBDevices.Nodes[0].ExpandAll();
                treeViewUSBDevices.SelectedNode = treeViewUSBDevices.Nodes[0];

                // Set only after the tree is filled, so it is true whenever this handler has run.
                bIsExpanded = true;

                // Zero entries hide the uninstall button; one or more show it.
                if (result > 0)
                {
                    baseButtonUninstallDevice.Visible = true;
                }
                else
                {
                    baseButtonUninstallDevice.Visible = false;
                }
            };

            // Started before DisplayDialog so the enumeration runs while the waiting window is on
            // screen.
            backgroundWorker.RunWorkerAsync();

            // Show Progress
            ww.DisplayDialog();
        }

        /// <summary>
        /// Lists driver packages under one root node in treeViewPackages, using the same worker and
        /// waiting-window pattern as the USB loader.
        /// </summary>
        public void DoFilterAndExpandPackages(bool bFilterCustom)
        {
            WaitingWindow ww = new WaitingWindow(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Please_Wait));

            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                // Stored in the field so other members of the control can read the raw package
                // strings later.
                arrayEnumPackages = csf.EnumPackages(bFilterCustom);

                TreeNode root = new TreeNode(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.menu_root));
                for (int i = 0; i < arrayEnumPackages.Length; i++)
                {
                    string s1 = arrayEnumPackages[i];

                    if (s1 == null)
                    {
                        continue;
                    }

                    // The display text runs from the first case-insensitive match of
                    // COMPANY_DRIVERS to the end. The full string stays in Tag.
                    string text = s1.Substring(s1.IndexOf(Consts.COMPANY_DRIVERS, StringComparison.CurrentCultureIgnoreCase));

                    TreeNode node = new TreeNode(text);

                    node.Tag = s1;

                    root.Nodes.Add(node);
                    // A fixed 20 ms pause per entry; for example, 50 packages add one second to
                    // the load.
                    Thread.Sleep(20);
                }

                Thread.Sleep(Consts.SLEEPPROCESS);
                args.Result = root;
            };

            backgroundWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Hide();
                ww.Close();

                ww = null;

                TreeNode node = (TreeNode)args.Result;
                // The number of non-null packages, which decides whether the uninstall button is
                // visible below.
                int result = node.Nodes.Count;

                treeViewPackages.Nodes.Add(node);
                treeViewPackages.CollapseAll();
                treeViewPackages.Nodes[0].Expand();

                treeViewPackages.Nodes[0].ExpandAll();

                treeViewPackages.SelectedNode = treeViewPackages.Nodes[0];

                bIsExpanded = true;

                if (result > 0)
                {
                    baseButtonUninstallDevice.Visible = true;
                }
                else
                {
                    baseButtonUninstallDevice.Visible = false;
                }
            };

            backgroundWorker.RunWorkerAsync();

            // Show Progress
            ww.DisplayDialog();
        }

        /// <summary>
        /// Runs Uninstall for op in the background, shows a success or error dialog, then reloads
        /// the view that belongs to op.
        /// </summary>
        public void DoUninstallation(Jobs.Operations op)
        {
            WaitingWindow ww = new WaitingWindow(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Uninstalling));

            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                // Uninstall receives the object array built at start, holding op and a selected
                // node, together with the window it can report progress to.
                args.Result = Uninstall((object[])args.Argument, ww);
            };

            backgroundWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Hide();
                ww.Close();

                ww = null;
                // A worker that threw has no result; its exception is shown as a failure.
                ReturnFunc rft = args.Error != null ? new ReturnFunc(args.Error) : (ReturnFunc)args.Result;

                // Success shows the completion message; any failure takes the error branch below.
                if (rft.Return)
                {
                    MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Information), Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Uninstall_Completed), Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                        Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                        );
                }
                else
                {
                    // Default text is the Error11 caption followed by a colon; the first two
                    // branches replace it entirely.
                    string errorString = Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error11) + ": ";
                    // This is an exact type match, so any other exception, a subclass of
                    // OperationException included, takes the unknown-error branch.
                    if (rft.Object.GetType() == typeof(OperationException))
                    {
                        // A failure to delete LM files gets its own caption and shows only the
                        // exception's description.
                        if (((OperationException)rft.Object).OErrorCode == OperationException.OError.ERR_DELETE_LM_FILES)
                        {
                            errorString = ((OperationException)rft.Object).errorDescription;

                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_delete_garbage_LM_files), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                                );
                        }
                        else if (((OperationException)rft.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            // ERR_GENERIC_ERROR_DESCRIPTION shows the exception's own description
                            // with no prefix.
                            errorString = ((OperationException)rft.Object).errorDescription;

                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error11), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                                );
                        }
                        else
                        {
                            // Any other OperationException code appends the description text of
                            // the code to the prefix.
                            errorString += GenericFunctions.ToDescription(((OperationException)rft.Object).OErrorCode);

                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error11), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                                );
                        }
                    }
                    else
                    {
                        // Exceptions that are not exactly OperationException get the unknown-error
                        // text and the system error icon.
                        errorString += Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Unknown_Error);

                        MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error11), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                            Bitmap.FromHicon(SystemIcons.Error.Handle)
                            );
                    }
                }

                // Runs after both success and failure, so the view is reloaded in either case;
                // printers return here, ahead of the switch.
                if (op == Jobs.Operations.UninstallPrinter)
                {
                    RefreshPrinters();

                    return;
                }

                // Operations with no case in this switch reload nothing.
                switch (op)
                {
                    case Jobs.Operations.UninstallPrinterDrivers:
                        RefreshPrinterDrivers();

                        break;
                    case Jobs.Operations.UninstallUSBDevices:
                        // The reload uses the current state of the filter checkbox, not the value
                        // used on the last load.
                        RefreshUsbDevices(baseCheckBoxFilterCustomDevices.Checked);

                        break;
                    case Jobs.Operations.UninstallPackages:
                        RefreshPackages(baseCheckBoxFilterCustomPackages.Checked);

                        break;
                    case Jobs.Operations.UninstallOtherDrivers:
                        // Reloads the entry of lstOtherDriverOperations at index
                        // iCurrentOtherDriver.
                        RefreshOtherDriversDevice(lstOtherDriverOperations[iCurrentOtherDriver]);

                        break;
                }
            };

            // The second element is always the selected node of treeViewUSBDevices, whatever op
            // is, and it is null when nothing is selected there.
            backgroundWorker.RunWorkerAsync(new object[] { op, treeViewUSBDevices.SelectedNode });

            ww.DisplayDialog();
        }

        /// <summary>
        /// Runs Uninstall for op like DoUninstallation, but reports failures under Error12 and
        /// reloads views only after success.
        /// </summary>
        public void DoRemoveTotalPrintingSystem(Jobs.Operations op)
        {
            WaitingWindow ww = new WaitingWindow(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Uninstalling));

            BackgroundWorker backgroundWorker = new BackgroundWorker();

            backgroundWorker.DoWork += delegate(object s, DoWorkEventArgs args)
            {
                args.Result = Uninstall((object[])args.Argument, ww);
            };

            backgroundWorker.RunWorkerCompleted += delegate(object s, RunWorkerCompletedEventArgs args)
            {
                ww.Hide();
                ww.Close();

                ww = null;
                // A worker that threw has no result; its exception is shown as a failure.
                ReturnFunc rft = args.Error != null ? new ReturnFunc(args.Error) : (ReturnFunc)args.Result;

                // On failure the error dialog is shown and the handler returns, so neither the
                // success message nor the reload follows.
                if (!rft.Return)
                {
                    // Default text is the Error12 caption followed by a colon, used by the last
                    // two branches.
                    string errorString = Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error12) + ": ";
                    if (rft.Object.GetType() == typeof(OperationException))
                    {
                        if (((OperationException)rft.Object).OErrorCode == OperationException.OError.ERR_DELETE_LM_FILES)
                        {
                            errorString = ((OperationException)rft.Object).errorDescription;

                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_delete_garbage_LM_files), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                                );
                        }
                        else if (((OperationException)rft.Object).OErrorCode == OperationException.OError.ERR_GENERIC_ERROR_DESCRIPTION)
                        {
                            errorString = ((OperationException)rft.Object).errorDescription;

                            // Unlike the matching branch in DoUninstallation, this case shows the
                            // system error icon.
                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error12), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Bitmap.FromHicon(SystemIcons.Error.Handle)
                                );
                        }
                        else
                        {
                            errorString += GenericFunctions.ToDescription(((OperationException)rft.Object).OErrorCode);

                            MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error12), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                                Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                                );
                        }
                    }
                    else
                    {
                        errorString += Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Unknown_Error);

                        MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.error_dlg_translate_Error12), errorString, Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                            Bitmap.FromHicon(SystemIcons.Error.Handle)
                            );
                    }

                    // Ends the handler on failure, skipping the success message and the reload
                    // below.
                    return;
                }

                MBox.ShowD(Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Information), Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlg_translate_Uninstall_Completed), Re6Cache.Current.GetTextElement(DS.Enums.ENUMS.dlgs_translate_Idefix), null,
                    Properties.Resources.Information.ResizeImage(Properties.Resources.InformationHeightSize, Properties.Resources.InformationWidthSize)
                    );

                // Only UninstallEverything reloads printers and printer drivers; any other op
                // shows the message and reloads nothing.
                if (op == Jobs.Operations.UninstallEverything)
                {
                    RefreshPrinters();
                    RefreshPrinterDrivers();
                }
            };

            // Builds the same argument array as DoUninstallation, taking its node from
            // treeViewUSBDevices.
            backgroundWorker.RunWorkerAsync(new object[] { op, treeViewUSBDevices.SelectedNode });

            ww.DisplayDialog();
        }
    }
}
