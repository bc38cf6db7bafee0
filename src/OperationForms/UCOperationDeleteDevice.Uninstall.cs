/*
 * Uninstall removes printers, printer drivers, other device drivers, USB devices or packages,
 * choosing the path from the first element of objArray and reading the remaining elements by
 * position. Each path updates the waiting window text, calls the matching csf removal method and
 * wraps the work in LogOperations.Start and End. In single-target paths an exception returns a
 * ReturnFunc built from it at once, while UninstallEverything only logs each failed item and goes
 * on to the next. The nested DeviceListWorker runs as a DoWork handler: it enumerates USB devices
 * through its owner's csf, stores them on the owner, and hands back a TreeNode tree through
 * args.Result.
 */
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
        /// <summary>
        /// realiza a remoção conforme a operação recebida
        /// (operação rodar/remover)
        /// </summary>
        /// <param name="objArray">operações com indices passados no if</param>
        /// <param name="ww">waiting window - controle da interface</param>
        /// <returns>retorna o objeto, caso haja ou não uma falha; null para operação desconhecida</returns>
        public ReturnFunc Uninstall(object[] objArray, WaitingWindow ww)
        {
            // i is a cursor into objArray, and each branch reads its arguments in order with i++.
            // Element 0 must always be a Jobs.Operations value, or the cast below throws before
            // anything is logged.
            int i = 0;
            Jobs.Operations operation = (Jobs.Operations)objArray[i++];

            // This entry is written before the operation is checked, so an unrecognised operation
            // still logs a start line and then returns null.
            Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Start operation: '" + operation);

            if (operation == Jobs.Operations.UninstallPrinter)
            {
                // pega os objetos que serão realizados antes da remoção dos drivers de impressoras
                PrinterInformations printer = (PrinterInformations)objArray[i++];
                // Layout for this branch: [operation, PrinterInformations, bRemovePrinter,
                // bRemoveDriver]. A different order or type throws InvalidCastException here, outside
                // any try.
                bool bRemovePrinter = (bool)objArray[i++];
                bool bRemoveDriver = (bool)objArray[i++];

                // Start comes after all arguments are read, so a failed cast never opens a
                // LogOperations section.
                LogOperations.Start(operation);

                // The two flags are independent: true/false removes only the printer, false/true
                // only the driver, and false/false just writes Start and End and returns success.
                if (bRemovePrinter)
                {
                    ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingPrinter") + " '" + printer.PrinterName);

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall printer " + printer.PrinterName);
                    // OperationException has to be caught before the general Exception. Both
                    // handlers log and return a failed ReturnFunc, so the driver step below is
                    // skipped when the printer removal throws.
                    try
                    {
                        // bRemoveDriver is handed on to the printer removal as well as deciding the
                        // driver step below.
                        csf.OP_UninstallPrinter(ww, printer, bRemoveDriver);
                    }
                    catch (OperationException e1)
                    {
                        LogOperations.Write("Failed to uninstall printer" + printer.PrinterName);
                        return new ReturnFunc(e1);
                    }
                    catch (Exception e2)
                    {
                        LogOperations.Write("Failed to uninstall printer" + printer.PrinterName);
                        return new ReturnFunc(e2);
                    }

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                    // Thread.Sleep blocks the calling thread for Consts.SLEEPPROCESS milliseconds
                    // after each successful step.
                    Thread.Sleep(Consts.SLEEPPROCESS);
                }

                // The driver step runs only when the printer step succeeded or was skipped,
                // because any exception above has already returned.
                if (bRemoveDriver)
                {
                    ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingPrinterDriver") + " '" + printer.PrinterDriverName);

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall Printer Driver " + printer.PrinterDriverName);
                    try
                    {
                        // The driver name comes from the same PrinterInformations that was passed
                        // in for the printer.
                        csf.OP_UninstallPrinterDriver(printer.PrinterDriverName);
                    }
                    catch (OperationException e1)
                    {
                        LogOperations.Write("Failed to uninstall printer driver" + printer.PrinterDriverName);
                        return new ReturnFunc(e1);
                    }
                    catch (Exception e2)
                    {
                        LogOperations.Write("Failed to uninstall printer driver" + printer.PrinterDriverName);
                        return new ReturnFunc(e2);
                    }

                    Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                    Thread.Sleep(Consts.SLEEPPROCESS);
                }
                // End is reached only when neither step threw.
                LogOperations.End();
            }
            else if (operation == Jobs.Operations.UninstallPrinterDrivers)
            {
                // pega os objetos que serão realizados antes da remoção dos drivers de impressoras
                string printerdriveName = (string)objArray[i++];

                // The layout here is [operation, driver name string]; only the name is passed,
                // with no PrinterInformations.
                ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingPrinterDriver") + " '" + printerdriveName);

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall printer driver '" + printerdriveName);

                LogOperations.Start(operation);

                try
                {
                    csf.OP_UninstallPrinterDriver(printerdriveName);
                }
                catch (OperationException e1)
                {
                    LogOperations.Write("Failed to uninstall printer driver" + printerdriveName);
                    return new ReturnFunc(e1);
                }
                catch (Exception e2)
                {
                    LogOperations.Write("Failed to uninstall printer driver" + printerdriveName);
                    return new ReturnFunc(e2);
                }

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                Thread.Sleep(Consts.SLEEPPROCESS);
                LogOperations.End();
            }
            else if (operation == Jobs.Operations.UninstallOtherDrivers)
            {
                // pega os objetos que serão realizados antes da remoção dos drivers de outros dispositivos
                string applicationName = "";
                // The layout here is [UninstallOtherDrivers, sub-operation]. The second
                // Jobs.Operations value picks one of three driver kinds.
                Jobs.Operations operationParameter = (Jobs.Operations)objArray[i++];

                // If the sub-operation matches none of the three tests, applicationName stays
                // empty, no csf call is made, and the method still returns success.
                if (operationParameter == Jobs.Operations.UninstallVirtualSerialUSB)
                {
                    applicationName = Re6Cache.Current.GetTextElement("Messages", "UnstallingVirtualSerialPort");
                }
                else if (operationParameter == Jobs.Operations.UninstallCesiUsb)
                {
                    applicationName = Re6Cache.Current.GetTextElement("Messages", "UnstallingCesiUSB");
                }
                else if (operationParameter == Jobs.Operations.UninstallCeScanIO)
                {
                    applicationName = Re6Cache.Current.GetTextElement("Messages", "UnstallingCeScanIO");
                }

                // Start is given the sub-operation, not the outer operation, so the operation log
                // records the kind, for example UninstallCesiUsb.
                LogOperations.Start(operationParameter);

                ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingDriver") + " '" + applicationName);

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstalling driver of " + applicationName);

                // The same three-way test is repeated inside the try so that only the removal
                // calls are guarded; the label lookups above run unprotected.
                try
                {
                    if (operationParameter == Jobs.Operations.UninstallVirtualSerialUSB)
                    {
                        csf.OP_UninstallOtherDriverVirtualUSBCom();
                    }
                    else if (operationParameter == Jobs.Operations.UninstallCesiUsb)
                    {
                        csf.OP_UninstallOtherDriverCesiUsb();
                    }
                    else if (operationParameter == Jobs.Operations.UninstallCeScanIO)
                    {
                        csf.OP_UninstallOtherDriverCeScanIO();
                    }
                }
                catch (OperationException e1)
                {
                    LogOperations.Write("Failed to uninstall other drivers '" + applicationName);
                    return new ReturnFunc(e1);
                }
                catch (Exception e2)
                {
                    LogOperations.Write("Failed to uninstall other drivers '" + applicationName);
                    return new ReturnFunc(e2);
                }

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                Thread.Sleep(Consts.SLEEPPROCESS);
                LogOperations.End();
            }
            else if (operation == Jobs.Operations.UninstallUSBDevices)
            {
                // pega os objetos que serão realizados antes da remoção dos drivers de dispositivos usb
                EnumDevicesInformations[] array = (EnumDevicesInformations[])objArray[i++];

                // The layout here is [operation, EnumDevicesInformations[]]. The array and ww are
                // passed on whole to OP_DeleteListEnumUSBDevices, which works through the list.
                ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingDevices"));

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall detected devices");

                LogOperations.Start(operation);
                try
                {
                    csf.OP_DeleteListEnumUSBDevices(array, ww);
                }
                catch (OperationException e1)
                {
                    // Unlike the printer and driver branches, no LogOperations.Write is made on
                    // failure here; the returned ReturnFunc alone carries the exception.
                    return new ReturnFunc(e1);
                }
                catch (Exception e2)
                {
                    return new ReturnFunc(e2);
                }

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                Thread.Sleep(Consts.SLEEPPROCESS);
                LogOperations.End();
            }
            else if (operation == Jobs.Operations.UninstallPackages)
            {
                // pega os objetos que serão realizados antes da remoção dos drivers de packages
                string[] array = (string[])objArray[i++];

                // The layout here is [operation, string[]]. The package list and ww go straight to
                // OP_DeleteListPackages.
                ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnistallingPackages"));

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall packages");

                LogOperations.Start(operation);
                try
                {
                    csf.OP_DeleteListPackages(array, ww);
                }
                catch (OperationException e1)
                {
                    // This branch also returns without a LogOperations.Write entry.
                    return new ReturnFunc(e1);
                }
                catch (Exception e2)
                {
                    return new ReturnFunc(e2);
                }

                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                Thread.Sleep(Consts.SLEEPPROCESS);
                LogOperations.End();
            }
            else if (operation == Jobs.Operations.UninstallEverything)
            {
                // No elements after the operation are read in this branch. Targets come from live
                // enumeration, and i1 is reused by both loops below.
                int i1;

                // Impressoras
                PrinterInformations[] arrayPrinters = csf.EnumPrinter();
                // EnumPrinter runs before Start and outside any try, so an exception from it
                // reaches the caller with no operation log section opened.
                LogOperations.Start(operation);

                // A null or empty printer list skips straight to the driver pass.
                if (arrayPrinters != null && arrayPrinters.Length > 0)
                {
                    for (i1 = 0; i1 < arrayPrinters.Length; i1++)
                    {
                        PrinterInformations printer = arrayPrinters[i1];

                        ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingPrinter") + " '" + printer.PrinterName);

                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall printer " + printer.PrinterName);

                        try
                        {
                            // true is passed for every printer. A failure is only logged, so one
                            // printer that can't be removed does not stop the rest, and the method
                            // still returns success.
                            csf.OP_UninstallPrinter(ww, printer, true);
                        }
                        catch (OperationException) { LogOperations.Write("Failed to uninstall printer" + printer.PrinterName); }
                        catch (Exception) { LogOperations.Write("Failed to uninstall printer" + printer.PrinterName); }

                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                        Thread.Sleep(Consts.SLEEPPROCESS);
                    }
                }

                // Drivers de impressora
                PrinterDriverInformations[] arrayPrinterDrivers = csf.EnumPrintersDrivers(false);

                // Drivers are enumerated only after the printer pass, so the list holds whatever
                // drivers are still present at that point.
                if (arrayPrinterDrivers != null && arrayPrinterDrivers.Length > 0)
                {
                    for (i1 = 0; i1 < arrayPrinterDrivers.Length; i1++)
                    {
                        string printerdriveName = arrayPrinterDrivers[i1].DriverName;

                        ww.SetText(Re6Cache.Current.GetTextElement("Messages", "UnstallingPrinterDriver") + " '" + printerdriveName);

                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Uninstall printer driver '" + printerdriveName);
                        try
                        {
                            csf.OP_UninstallPrinterDriver(printerdriveName);
                        }
                        catch (OperationException) { LogOperations.Write("Failed to unstall printer driver '" + printerdriveName); }
                        catch (Exception) { LogOperations.Write("Failed to unstall printer driver '" + printerdriveName); }

                        Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_INFO, "Finishing");
                        Thread.Sleep(Consts.SLEEPPROCESS);
                    }
                }
                // End is always reached in this branch, because every per-item exception is caught
                // inside the loops.
                LogOperations.End();
            }
            else
            {
                // An unknown operation returns null without Start or End, so the caller can tell
                // it apart from a ReturnFunc that reports failure.
                return null;
            }

            // Every recognised branch that didn't return early ends here, including
            // UninstallEverything even when all its items failed.
            return new ReturnFunc(true);
        }

        internal sealed partial class DeviceListWorker
        {
            /// <summary>
            /// These fields must be set before ListDevices runs. owner supplies csf and receives
            /// arrayEnumDevices.
            /// </summary>
            public WaitingWindow ww;
            /// <summary>
            /// owner's csf does the enumeration, and the result is written back to
            /// owner.arrayEnumDevices, replacing any earlier list.
            /// </summary>
            public UCOperationDeleteDevice owner;
            /// <summary>
            /// bFilterCustom is passed as the second argument of EnumUSBDevices.
            /// </summary>
            public bool bFilterCustom;

            /// <summary>
            /// lista os dispositivos USB encontrados em uma árvore
            /// (operação teste/emular)
            /// </summary>
            /// <param name="s">nome da operação</param>
            /// <param name="args">parâmetros da operação com indices</param>
            public void ListDevices(object s, DoWorkEventArgs args)
            {
                // busca os dispositivos USB
                owner.arrayEnumDevices = owner.csf.EnumUSBDevices(null, bFilterCustom, null, false);

                // lista os itens encontrados
                TreeNode nodeDevices = new TreeNode(Re6Cache.Current.GetTextElement("Messages", "DevicesListedEmulate"));

                // devices
                for (int device = 0; device < owner.arrayEnumDevices.Length; device++)
                {
                    // Null entries in the enumerated array are skipped and produce no group node.
                    EnumDevicesInformations ei = owner.arrayEnumDevices[device];

                    if (ei != null)
                    {
                        // lista os grupos
                        TreeNode nodeGroup = new TreeNode(ei.EnumType);

                        // lista os grupos com os seus respectivos itens dentro
                        for (int i = 0; i < ei.Items.Length; i++)
                        {
                            // lista os grupos com os seus respectivos itens dentro
                            TreeNode node = new TreeNode(ei.Items[i]);
                            // Tag holds the same item string as the node text, so a consumer can
                            // read the value without going through the displayed label.
                            node.Tag = ei.Items[i];
                            nodeGroup.Nodes.Add(node);
                        }

                        // lista os grupos
                        nodeDevices.Nodes.Add(nodeGroup);

                        // aguarda
                        Thread.Sleep(20);
                    }
                }

                // aguarda
                Thread.Sleep(Consts.SLEEPPROCESS);
                // The tree is built without being attached to any control and is handed over
                // through args.Result. For example, two groups with 3 and 1 items give a root with
                // 2 group nodes and 4 leaves.
                args.Result = nodeDevices;
            }
        }
    }
}
