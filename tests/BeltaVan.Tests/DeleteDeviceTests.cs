/*
 * Drives the device-removal control inside a real, shown MainForm, reaching its private fields and
 * handlers by reflection. Each test builds a Page, which resets the sample machine, installs a
 * Windows Forms synchronization context so worker completions return to the test thread, clicks
 * the main form's delete-device button, and polls for message boxes to record and dismiss them.
 * Tests then pick a combo entry, set selections, call the private click handlers, and check the
 * state text files under the scratch root and the driver store folder. A Page must be disposed to
 * stop its timer, clear the static advanced mode and restore the earlier synchronization context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BeltaVan.OperationForms;
using BeltaVan.Windows;
using Xunit;

namespace BeltaVan.Tests
{
    /// <summary>
    /// The delete-device page as a user runs it: MainForm's button opens it, its combo picks the
    /// page, its buttons run the jobs through CommonSystemFunctions on the stand-ins. Message
    /// boxes are answered OK and their texts kept.
    /// </summary>
    public class DeleteDeviceTests
    {
        /// <summary>
        /// Holds the form, the control, the recorded messages and the polling timer for one test.
        /// The control is looked up only after the form is shown and its delete-device handler has
        /// run, which is the path a user takes to reach it.
        /// </summary>
        private sealed class Page : IDisposable
        {
            public readonly MainForm Form;
            public readonly UCOperationDeleteDevice Ctl;
            /// <summary>
            /// Holds the text of each message box in the order the timer found them. Tests count
            /// these entries to tell a lone confirmation from a confirmation followed by a refusal
            /// or an error.
            /// </summary>
            public readonly List<string> Messages = new List<string>();
            /// <summary>
            /// This is the Windows Forms timer. It ticks on the UI thread every 50 ms, including
            /// while a modal box pumps messages, so it can answer boxes that would otherwise block
            /// the test.
            /// </summary>
            private readonly Timer timer = new Timer { Interval = 50 };
            /// <summary>
            /// The context is captured before the constructor replaces it, so Dispose can put back
            /// whatever the test runner had, which may be null.
            /// </summary>
            private readonly System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;

            public Page(bool advanced = false)
            {
                // The reset comes first so the new form reads a fresh copy of the state files and
                // registry rather than what an earlier test changed.
                Machine.Reset();
                // As under Application.Run: the workers' completions come back to this thread.
                System.Threading.SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                // Advanced mode must be set before MainForm is built. Per the first test, it adds
                // a fifth combo entry (the other-drivers page) to the four shown otherwise.
                CommandLineVars.AdvancedMode = advanced;
                Form = new MainForm();
                Form.Show();
                Call(Form, "buttonDeleteDevice_Click", null, EventArgs.Empty);
                Ctl = DeleteDeviceTests.Get<UCOperationDeleteDevice>(Form, "ucOperationDeleteDevice");
                timer.Tick += delegate
                {
                    // ToArray snapshots the matching forms because answering a box can close it
                    // and change Application.OpenForms during the loop. Setting DialogResult ends
                    // a modal dialog's loop, as an OK click would.
                    foreach (MBox box in Application.OpenForms.OfType<MBox>().Where(f => f.Visible).ToArray())
                    {
                        Messages.Add(DeleteDeviceTests.Get<Control>(box, "baseLabelMessage").Text);
                        box.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
            }

            public T Get<T>(string name) { return DeleteDeviceTests.Get<T>(Ctl, name); }

            /// <summary>
            /// Selecting the combo index is what switches the tab page, as the first test checks.
            /// </summary>
            public void Show(int comboIndex) { Get<ComboBox>("baseComboBoxDevicesDeleteDevice").SelectedIndex = comboIndex; }

            public void SelectPrinter(string name)
            {
                ComboBox printers = Get<ComboBox>("baseComboBoxPrinterToDelete");
                // The printer combo is bound to data rows whose column 0 is the name and column 1
                // the port. FindIndex yields -1 when no row matches, which leaves nothing
                // selected.
                printers.SelectedIndex = printers.Items.Cast<System.Data.DataRowView>().ToList().FindIndex(r => (string)r[0] == name);
            }

            public void Uninstall() { Call(Ctl, "baseButtonUninstallDevice_Click", null, EventArgs.Empty); }

            public TreeNode Node(string tree, string text)
            {
                // Only the children of the first root node are searched, matched by a substring of
                // their text. First throws when none matches.
                return Get<TreeView>(tree).Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text.Contains(text));
            }

            public void Dispose()
            {
                // The timer stops before the form is disposed so no tick reads disposed controls.
                // Advanced mode is static and would otherwise carry into the next test.
                timer.Stop();
                CommandLineVars.AdvancedMode = false;
                Form.Dispose();
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>
        /// Reads a private instance field by its exact name. If the name is not found, GetField
        /// returns null and this throws a NullReferenceException.
        /// </summary>
        private static T Get<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>
        /// Invokes a private instance method. Event handlers are called with a null sender. An
        /// exception from the method arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);
        }

        private static string[] DriverStore()
        {
            // Lists bare file names only. "C:" becomes an ordinary folder under the scratch root,
            // because Machine.Reset copies the sample's drive there.
            return Directory.GetFiles(Path.Combine(Machine.Root, "C:/Forms/DriverStore/BeltaVan/Inf")).Select(Path.GetFileName).ToArray();
        }

        // ---- one test per job ----

        [Theory]
        [InlineData(false, new[] { "tabPageDeletePrinter", "tabPageDeletePrinterDrivers", "tabPageDeleteUSBDevices", "tabPageDeletePackages" })]
        [InlineData(true, new[] { "tabPageDeletePrinter", "tabPageDeletePrinterDrivers", "tabPageDeleteOtherDriver", "tabPageDeleteUSBDevices", "tabPageDeletePackages" })]
        public void EachComboItemSelectsItsOwnPageAndOperation(bool advanced, string[] pages)
        {
            using (Page page = new Page(advanced))
            {
                // The combo must offer exactly the expected pages: four normally, five in advanced
                // mode.
                Assert.Equal(pages.Length, page.Get<ComboBox>("baseComboBoxDevicesDeleteDevice").Items.Count);
                // The loop walks backwards so each assignment changes the index away from where
                // the page opened. Setting SelectedIndex to its current value would not raise a
                // change.
                for (int i = pages.Length - 1; i >= 0; i--)
                {
                    page.Show(i);
                    Assert.Same(page.Get<TabPage>(pages[i]), page.Get<TabControl>("baseTabControlDeleteDevice").SelectedTab);
                }
            }
        }

        [Fact]
        public void UninstallPrinterWithDriverRemovesBothAndRefreshesTheList()
        {
            using (Page page = new Page())
            {
                ComboBox printers = page.Get<ComboBox>("baseComboBoxPrinterToDelete");
                // The sample offers three printers. The first one selected is on COM3:, and driver
                // removal is checked by default.
                Assert.Equal(3, printers.Items.Count);
                Assert.Equal("BeltaVan LX-200", ((System.Data.DataRowView)printers.SelectedItem)[0]);
                Assert.Equal("COM3:", ((System.Data.DataRowView)printers.SelectedItem)[1]);
                Assert.True(page.Get<CheckBox>("baseCheckBoxUninstallDriver").Checked);

                page.Uninstall();

                // State files hold bracketed names: a printer appears as "[name]" and a driver
                // line starts "[name,". The trailing comma therefore matches only driver entries.
                Assert.DoesNotContain("[BeltaVan LX-200]", Machine.State("printers"));
                Assert.DoesNotContain("[BeltaVan LX-200,", Machine.State("drivers"));
                Assert.DoesNotContain("OEM13.inf", DriverStore());
                Assert.Single(page.Messages);
                // The list is refreshed after the job and goes from three printers to two.
                Assert.Equal(2, printers.Items.Count);
            }
        }

        [Fact]
        public void UninstallPrinterDriverRemovesTheUnusedDriver()
        {
            using (Page page = new Page())
            {
                page.Show(1);
                ComboBox drivers = page.Get<ComboBox>("baseComboBoxPrinterDriversToDelete");
                // Only one driver is offered on the drivers page: the one that the name of this
                // test says is unused.
                Assert.Equal(new object[] { "BeltaVan TP-58" }, drivers.Items.Cast<object>());

                page.Uninstall();

                Assert.DoesNotContain("[BeltaVan TP-58,", Machine.State("drivers"));
                Assert.DoesNotContain("OEM14.inf", DriverStore());
                Assert.Empty(drivers.Items);
            }
        }

        [Fact]
        public void UninstallOtherDriverInAdvancedMode()
        {
            using (Page page = new Page(true))
            {
                page.Show(1);
                page.Uninstall();   // the printer-drivers list empties and hides the button
                Assert.False(page.Get<Button>("baseButtonUninstallDevice").Visible);
                // The earlier job's messages are cleared so that the count below covers only the
                // other-driver job.
                page.Messages.Clear();
                page.Show(2);
                Assert.True(page.Get<Button>("baseButtonUninstallDevice").Visible);
                Assert.Equal(3, page.Get<ComboBox>("baseComboBoxOtherDriversToDelete").Items.Count);
                ListView devices = page.Get<ListView>("baseListViewOtherDriverDeviceFound");
                Assert.Single(devices.Items);   // what the family finds is behind hidden names: none here
                // The firmware repository folders and the driver store are captured here and
                // compared after the job, which must leave both unchanged.
                string[] repository = Directory.GetDirectories(Path.Combine(Machine.Root, "C:/Forms/RepositoryFW/BeltaVan"));
                string[] store = DriverStore();

                page.Uninstall();

                Assert.Single(page.Messages);   // the confirmation only: no failure
                Assert.Equal(repository, Directory.GetDirectories(Path.Combine(Machine.Root, "C:/Forms/RepositoryFW/BeltaVan")));
                Assert.Equal(store, DriverStore());
                Assert.Single(devices.Items);
            }
        }

        [Fact]
        public void UninstallCheckedUsbDevices()
        {
            using (Page page = new Page())
            {
                page.Show(2);
                TreeNode group = page.Node("treeViewUSBDevices", "VID_04E6");
                group.Checked = true;
                // Checking the group node alone does not check its children. The handler, called
                // as a single left click, does so, as the next assert confirms.
                Call(page.Ctl, "treeViewUSBDevices_NodeMouseClick", null, new TreeNodeMouseClickEventArgs(group, MouseButtons.Left, 1, 0, 0));
                Assert.True(group.Nodes[0].Checked);

                page.Uninstall();

                Assert.DoesNotContain(@"USB\VID_04E6&PID_5116\OBERTHUR_CS_0001", Machine.State("devices"));
                Assert.Contains(@"USB\VID_2A91&PID_0080\BV80A0001", Machine.State("devices"));
                // The tree is rebuilt after the job, so the group is looked up again; it is found
                // with no children left.
                Assert.Empty(page.Node("treeViewUSBDevices", "VID_04E6").Nodes);
            }
        }

        [Fact]
        public void UninstallCheckedPackages()
        {
            using (Page page = new Page())
            {
                page.Show(3);
                // Checking the package node is enough here, with no click handler. Only that
                // package's file leaves the store, and the other package's file stays.
                page.Node("treeViewPackages", "bvtp20.inf").Checked = true;

                page.Uninstall();

                Assert.DoesNotContain("OEM15.inf", DriverStore());
                Assert.Contains("OEM14.inf", DriverStore());
            }
        }

        [Fact]
        public void UninstallEverythingRemovesPrintersThenDrivers()
        {
            using (Page page = new Page(true))
            {
                // Runs the full removal directly. Afterwards the printers on the two removed
                // drivers are gone, while a printer on a third driver of the family and one
                // outside the family stay.
                Call(page.Ctl, "StartUninstallEverything");

                string printers = Machine.State("printers");
                Assert.DoesNotContain("[BeltaVan LX-200]", printers);
                Assert.DoesNotContain("[BeltaVan TP-80 USB]", printers);
                Assert.Contains("[BeltaVan TP-80 Office]", printers);   // three jobs queued
                Assert.Contains("[Microsoft Print to PDF]", printers);
                string drivers = Machine.State("drivers");
                Assert.DoesNotContain("[BeltaVan LX-200,", drivers);
                Assert.DoesNotContain("[BeltaVan TP-58,", drivers);
                Assert.Contains("[BeltaVan TP-80,", drivers);
                Assert.Contains("[Microsoft Print To PDF,", drivers);
            }
        }

        [Fact]
        public void UsbDeviceTreeListsTheUsbDevices()
        {
            using (Page page = new Page())
            {
                // A public refresh is called directly. Each child of the first root carries the
                // device instance path in its Tag.
                page.Ctl.DoFilterAndExpandUSBDevices(false);
                TreeNode root = page.Get<TreeView>("treeViewUSBDevices").Nodes[0];
                Assert.Contains(root.Nodes.Cast<TreeNode>(), n => (string)n.Tag == @"USB\VID_04E6&PID_5116\OBERTHUR_CS_0001");
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UninstallThatThrowsShowsItsError(bool everything)
        {
            using (Page page = new Page())
            {
                page.Show(1);
                // The operation log's folder cannot be made, so the job throws before it starts.
                string folder = LogOperations.PATHCUSTOM;
                // bLogInit is cleared so the next write re-runs the log setup. The path is a
                // single NUL character, which is not a valid path, so making the folder throws.
                // The old path is restored in finally, and bLogInit stays false so the next use
                // rebuilds the log with it.
                typeof(LogOperations).GetField("bLogInit", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
                LogOperations.PATHCUSTOM = "\0";
                try
                {
                    if (everything) Call(page.Ctl, "StartUninstallEverything"); else page.Uninstall();
                }
                finally { LogOperations.PATHCUSTOM = folder; }

                Assert.Equal(everything ? 1 : 2, page.Messages.Count);   // [the confirmation,] the error
                // The driver is still listed because the job threw before it began.
                Assert.Contains("[BeltaVan TP-58,", Machine.State("drivers"));
            }
        }

        [Fact]
        public void BackReturnsToTheMainPage()
        {
            using (Page page = new Page())
            {
                TabControl main = Get<TabControl>(page.Form, "maintabControl");
                // Opening the page moved the main tab away from index 0, and Back must return it
                // there.
                Assert.NotEqual(0, main.SelectedIndex);
                Call(page.Ctl, "baseButtonUninstallDeviceBACK_Click", null, EventArgs.Empty);
                Assert.Equal(0, main.SelectedIndex);
            }
        }

        // ---- the rules the jobs rest on ----

        [Theory]
        [InlineData("BeltaVan TP-80 Office", false, OperationException.OError.ERR_PRINTER_DOCS_QUEUE)]
        [InlineData("BeltaVan LX-200", true, OperationException.OError.ERR_PRINTER_NOT_AVAILABLE)]
        public void PrinterThatCannotGoIsRefusedWithItsError(string printer, bool goneMeanwhile, OperationException.OError error)
        {
            using (Page page = new Page())
            {
                page.SelectPrinter(printer);
                // When goneMeanwhile is set, the printer's entry is renamed in the state file
                // after it was selected, so the job meets a printer that no longer exists. The
                // other case is a printer that has queued documents.
                string state = Path.Combine(Machine.Root, "state", "printers");
                if (goneMeanwhile)
                    File.WriteAllText(state, File.ReadAllText(state).Replace("[" + printer + "]", "[Someone else's]"));
                string before = Machine.State("printers");

                page.Uninstall();

                // The error code's description text must appear in a message. The printers file is
                // unchanged, and the printer's driver is kept.
                Assert.Contains(page.Messages, m => m.Contains(GenericFunctions.ToDescription(error)));
                Assert.Equal(before, Machine.State("printers"));
                Assert.Contains("[BeltaVan LX-200,", Machine.State("drivers"));
            }
        }

        [Fact]
        public void SharedDriverIsNotOfferedForRemoval()
        {
            using (Page page = new Page())
            {
                page.SelectPrinter("BeltaVan TP-80 USB");
                CheckBox driver = page.Get<CheckBox>("baseCheckBoxUninstallDriver");
                // The checkbox is disabled and unchecked for a printer whose driver is shared. The
                // direct call below shows that the job refuses it too, returning the error in
                // result.Object rather than throwing.
                Assert.False(driver.Enabled);
                Assert.False(driver.Checked);

                ReturnFunc result = page.Ctl.Uninstall(new object[] { Jobs.Operations.UninstallPrinterDrivers, "BeltaVan TP-80" }, new WaitingWindow(""));

                Assert.Equal(OperationException.OError.ERR_PRINTER_DRIVER_IN_USE, ((OperationException)result.Object).OErrorCode);
                Assert.Contains("[BeltaVan TP-80,", Machine.State("drivers"));
            }
        }

        [Theory]
        [InlineData(2, "devices")]
        [InlineData(3, "drivers")]
        public void EmptySelectionIsRefused(int comboIndex, string stateFile)
        {
            using (Page page = new Page())
            {
                // Index 2 is the USB page and 3 the packages page; with nothing checked on either,
                // the job is refused after the confirmation.
                page.Show(comboIndex);
                string before = Machine.State(stateFile);
                string[] store = DriverStore();

                page.Uninstall();

                Assert.Equal(2, page.Messages.Count);   // the confirmation, then the refusal
                Assert.Equal(before, Machine.State(stateFile));
                Assert.Equal(store, DriverStore());
            }
        }
    }
}
