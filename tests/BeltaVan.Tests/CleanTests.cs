/*
 * Drives the clean-system operation of UCOperationClean through its argument array, one cleanup at
 * a time or two together. Every test first calls Machine.Reset to restore the scratch machine. It
 * then reads the outcome from three places under Machine.Root: the registry folders Mono writes,
 * the state files, and the driver store. Further tests check the company checks for INF files and
 * form names, and the INF parser. The last test clicks through the clean page of MainForm, where a
 * timer answers the message box that ends the run.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BeltaVan.Multilang;
using BeltaVan.OperationForms;
using BeltaVan.Windows;
using Microsoft.Win32;
using Xunit;

namespace BeltaVan.Tests
{
    /// <summary>
    /// The clean-system page and its seven cleanups, on the scratch copy of the sample machine.
    /// </summary>
    public class CleanTests
    {
        // The boxes in PopolateCheckboxes order, as CleanSystem reads them after the operation.
        private const int USBPlugLinks = 0, PrintProcessors = 1, TmpFolders = 2, LmRegistry = 3, FacilityTool = 4, NotUsedPackages = 5, Forms = 6;

        /// <summary>
        /// Key of the test user under the Users hive, where the facility tool and LM registry tests
        /// create and look for per-user keys.
        /// </summary>
        private const string User = @"s-1-5-21-3623811015-3361044348-30300820-1001";

        /// <summary>
        /// args[0] is the operation and box index i lands at args[i + 1]. For example,
        /// Clean(PrintProcessors, Forms) sets args[1..7] to false, true, false, false, false,
        /// false, true. The result is the ReturnFunc itself, so a failing cleanup shows up in
        /// Return and Object, not as a thrown exception.
        /// </summary>
        private static ReturnFunc Clean(params int[] boxes)
        {
            object[] args = new object[8];
            args[0] = Jobs.Operations.CleanSystem;
            for (int i = 0; i < 7; i++)
                args[i + 1] = boxes.Contains(i);
            return new UCOperationClean().CleanSystem(args, null);
        }

        /// <summary>
        /// A key of the scratch registry (Mono keeps one folder per key, named in lower case).
        /// </summary>
        private static bool Key(string hive, string path)
        {
            // For example, hive LocalMachine with @"System\A\B" checks the folder
            // registry/LocalMachine/system/a/b. The hive name keeps its case; only the key path is
            // lowered and given forward slashes.
            return Directory.Exists(Path.Combine(Machine.Root, "registry", hive, path.ToLowerInvariant().Replace('\\', '/')));
        }

        private static bool StoreHas(string oem)
        {
            // Looks only in the BeltaVan Inf folder of the scratch driver store, by the file name
            // given, such as OEM15.inf.
            return File.Exists(Path.Combine(Machine.Root, "C:", "Forms", "DriverStore", "BeltaVan", "Inf", oem));
        }

        /// <summary>
        /// The printer LX-200 no longer uses the company form "BV Receipt 58".
        /// </summary>
        private static void DropReceiptFormFromLX200()
        {
            string printers = Path.Combine(Machine.Root, "state", "printers");
            // Replace drops every occurrence of that line in the printers file, newline included,
            // so it matches only where the file uses \n line ends. If the text is absent, the file
            // is written back unchanged.
            File.WriteAllText(printers, File.ReadAllText(printers).Replace("PrinterPaperNames[]=BV Receipt 58\n", ""));
        }

        [Fact]
        public void CleanUSBPlugLinksRemovesNoDeviceHere()
        {
            Machine.Reset();
            // The whole text of the devices state is kept so that the comparison after the run
            // shows the cleanup changed nothing in it.
            string devices = Machine.State("devices");

            Assert.True(Clean(USBPlugLinks).Return);

            // The container ids are read under hidden registry paths, which Mono cannot open, so
            // no device qualifies; above all the printer's USB devices stay.
            Assert.Equal(devices, Machine.State("devices"));
            Assert.True(Key("LocalMachine", @"system\currentcontrolset\enum\usbprint\beltavantp-80\7&1a2b3c4d&0&usb001"));
        }

        [Fact]
        public void CleanPrintProcessorsRemovesOnlyTheUnusedCompanyOne()
        {
            Machine.Reset();

            Assert.True(Clean(PrintProcessors).Return);

            // The state file is searched for section headers, so a processor counts as removed
            // once its [name] line is gone.
            string state = Machine.State("printprocessors");
            Assert.DoesNotContain("[BeltaVanPrintLegacy]", state);
            Assert.False(Key("LocalMachine", @"system\currentcontrolset\control\print\environments\windows x64\print processors\beltavanprintlegacy"));
            // BeltaVanPrint is the processor of the printer "BeltaVan TP-80 USB"; winprint is not the company's.
            Assert.Contains("[BeltaVanPrint]", state);
            Assert.Contains("[winprint]", state);
        }

        [Fact]
        public void CleanTmpFoldersRemovesTheDriverTemporaryFolder()
        {
            Machine.Reset();
            // Under Mono the backslash path is one folder name in the current directory.
            string folder = Consts.TMPDRVFOLDERS[0];
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "setup.log"), "x");
            // A subfolder and a read-only file make the folder more than an empty directory; the
            // assertion below needs it removed with both inside.
            File.SetAttributes(Path.Combine(folder, "setup.log"), FileAttributes.ReadOnly);

            Assert.True(Clean(TmpFolders).Return);

            Assert.False(Directory.Exists(folder));
            // RepositoryFW under the scratch C: must survive, so the cleanup may take only the
            // temporary driver folder.
            Assert.True(Directory.Exists(Path.Combine(Machine.Root, "C:", "Forms", "RepositoryFW")));
        }

        [Fact]
        public void CleanLmRegistryRemovesOnlyThePrinterKeysOfNoInstalledPrinter()
        {
            Machine.Reset();
            // A spooler key for a printer that is absent from the printers state, the one kind of
            // key this cleanup should remove.
            Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Print\Printers\Old Printer").Close();

            Assert.True(Clean(LmRegistry).Return);

            // No printer here has an LM driver; the installed ones, of any maker, keep their spooler keys.
            Assert.False(Key("LocalMachine", @"system\currentcontrolset\control\print\printers\old printer"));
            Assert.True(Key("LocalMachine", @"system\currentcontrolset\control\print\printers\beltavan tp-80 usb"));
            Assert.True(Key("LocalMachine", @"system\currentcontrolset\control\print\printers\microsoft print to pdf"));
            // The user's printers are values of Devices, which has no subkeys.
            Assert.True(Key("Users", User + @"\software\microsoft\windows nt\currentversion\devices"));
            // The drivers, the forms and the spooler's own printers stay.
            Assert.True(Key("LocalMachine", @"system\currentcontrolset\control\print\environments\windows x64\drivers\version-3\beltavan tp-80"));
            Assert.True(Key("LocalMachine", @"system\currentcontrolset\control\print\forms\bv ticket 80x200"));
            Assert.Contains("[BeltaVan TP-80 USB]", Machine.State("printers"));
        }

        [Fact]
        public void CleanFacilityToolRemovesItsEmptyUserKeys()
        {
            Machine.Reset();
            // Both key names come from DecryptString with fixed arguments. key1 is created empty
            // under the user. key2 is created under the user with a Data subkey, and also empty
            // under CurrentUser.
            string key1 = BaseComboBoxColumns.DecryptString(1L, 993478630, 2), key2 = BaseTabControlColor.DecryptString(4, 2010723850, null);
            Registry.Users.CreateSubKey(User + @"\" + key1).Close();
            Registry.Users.CreateSubKey(User + @"\" + key2 + @"\Data").Close();
            Registry.CurrentUser.CreateSubKey(key2).Close();
            Assert.True(Key("Users", User + @"\" + key1));

            Assert.True(Clean(FacilityTool).Return);

            Assert.False(Key("Users", User + @"\" + key1));
            // CurrentUser is checked through Mono's folder under home/.mono rather than through
            // Key, and key2 is used here as it is, without lowering its case.
            Assert.False(Directory.Exists(Path.Combine(Machine.Root, "home", ".mono", "registry", "CurrentUser", key2)));
            // A key that still holds subkeys is left.
            Assert.True(Key("Users", User + @"\" + key2 + @"\Data"));
        }

        [Fact]
        public void CleanNotUsedPackagesRemovesThePackageNoDriverUses()
        {
            Machine.Reset();

            Assert.True(Clean(NotUsedPackages).Return);

            // OEM15 is the TP-20 package; TP-80, LX-200 and TP-58 drivers are installed, Acme's is another maker's.
            Assert.False(StoreHas("OEM15.inf"));
            Assert.True(StoreHas("OEM12.inf") && StoreHas("OEM13.inf") && StoreHas("OEM14.inf") && StoreHas("OEM16.inf") && StoreHas("OEM30.inf"));
        }

        [Fact]
        public void CleanNotUsedFormsRemovesTheCompanyFormNoPrinterUses()
        {
            Machine.Reset();
            // After this no printer uses BV Receipt 58, so the forms cleanup may remove it.
            DropReceiptFormFromLX200();

            Assert.True(Clean(Forms).Return);

            Assert.False(Key("LocalMachine", @"software\beltavan\bv receipt 58"));
            Assert.True(Key("LocalMachine", @"software\beltavan\bv ticket 80x200"));
            Assert.True(Key("LocalMachine", @"software\beltavan\bv label 80x50"));
        }

        [Fact]
        public void AFailingCleanupStopsTheRunWithItsError()
        {
            Machine.Reset();
            DropReceiptFormFromLX200();
            // A TP-20 driver the company check does not see still uses the TP-20 package.
            File.AppendAllText(Path.Combine(Machine.Root, "state", "drivers"), "\n[BeltaVan TP-20,3,Windows x64]\nInfName=C:\\Windows\\INF\\oem15.inf\n");

            ReturnFunc result = Clean(NotUsedPackages, Forms);

            Assert.False(result.Return);
            // The failure comes back in result.Object as an OperationException whose code is
            // ERR_DELETE_PRINTER_DRIVER. NotUsedPackages runs before Forms in box order, so the
            // run ends before the forms cleanup.
            Assert.Equal(OperationException.OError.ERR_DELETE_PRINTER_DRIVER, Assert.IsType<OperationException>(result.Object).OErrorCode);
            Assert.True(StoreHas("OEM15.inf"));
            // The forms cleanup comes after it and did not run.
            Assert.True(Key("LocalMachine", @"software\beltavan\bv receipt 58"));
        }

        /// <summary>
        /// Each path lies under Consts.FILEREPOSITORY_PATH. The last case shows that a missing INF
        /// file gives false rather than an exception.
        /// </summary>
        [Theory]
        [InlineData("print-tp20-0/bvtp20.inf", true)]
        [InlineData("print-acme-0/acme.inf", false)]
        [InlineData("cecdcvuc-0/cecdcvuc.inf", false)]
        [InlineData("print-tp20-0/missing.inf", false)]
        public void PackageInfCompanyCheck(string inf, bool expected)
        {
            Machine.Reset();
            string path = Path.Combine(Consts.FILEREPOSITORY_PATH, inf);

            Assert.Equal(expected, CommonSystemFunctions.GetClass().IsInfPrinterDriverCompanyCorrect(path, Consts.COMPANY_DRIVERS));
        }

        /// <summary>
        /// The check ignores case, since the lower-case "bv ticket 80x200" passes; the empty name
        /// and Letter are not company forms.
        /// </summary>
        [Theory]
        [InlineData("bv ticket 80x200", true)]
        [InlineData("BV Receipt 58", true)]
        [InlineData("Letter", false)]
        [InlineData("", false)]
        public void FormCompanyCheck(string form, bool expected)
        {
            Machine.Reset();
            Assert.Equal(expected, CommonSystemFunctions.GetClass().IsFormCompanyCorrect(form, Consts.COMPANY_FORMS));
        }

        [Fact]
        public void InfParserReadsSectionsKeysAndComments()
        {
            Machine.Reset();
            string inf = Path.Combine(Machine.Root, "t.inf");
            File.WriteAllLines(inf, new[] {
                "; header", "key=outside", "[Version]", "CatalogFile = package_1.cat ; signed",
                "[strings]", "Name = \"A;B\"", "name = second", "[Models]", "\"BeltaVan TP-80\"=INSTALL,USB\\VID_2A91" });
            InfParser parser = new InfParser();

            Assert.True(parser.LoadInf(inf));

            // Section and key lookups ignore case, and the text after ; is dropped from a plain
            // value. A key that comes before any section is not found under Version.
            Assert.Equal("package_1.cat", parser.GetValue("version", "catalogfile"));
            // Inside quotes the ; is kept along with the quotes. Of the two Name keys in
            // [strings], the first one is returned.
            Assert.Equal("\"A;B\"", parser.GetValue("Strings", "Name"));
            Assert.Null(parser.GetValue("Version", "key"));
            // The quoted model name is not an exact key of Models. KeyExistsContains still finds
            // it in a key, ignoring case, and ValueExistsContains finds the hardware id in a
            // value.
            Assert.False(parser.KeyExists("Models", "BeltaVan TP-80"));
            Assert.True(parser.KeyExistsContains("beltavan tp-80"));
            Assert.True(parser.ValueExistsContains("vid_2a91"));
            // A file that does not exist makes LoadInf return false.
            Assert.False(new InfParser().LoadInf(inf + ".none"));
        }

        [Fact]
        public void CleanPageRunsTheCheckedCleanupsAndGoesBack()
        {
            Machine.Reset();
            // Collects every text of the message box, joined with |, for the check made after the
            // click returns.
            string shown = null;
            using (MainForm form = new MainForm())
            using (Timer answer = new Timer { Interval = 100 })
            {
                // Answers the message box that ends the run.
                answer.Tick += delegate
                {
                    // A Windows Forms timer ticks through the message loop, which the open box
                    // keeps running, so this handler can reach the box while PerformClick waits.
                    // Ticks that come before the box opens find nothing and return. Setting
                    // DialogResult closes a box shown with ShowDialog.
                    MBox box = Application.OpenForms.OfType<MBox>().FirstOrDefault();
                    if (box == null)
                        return;
                    shown = string.Join("|", Texts(box));
                    box.DialogResult = DialogResult.OK;
                };
                form.Show();
                form.buttonClean.PerformClick();
                TabControl tabs = (TabControl)form.Controls.Find("maintabControl", true)[0];
                // buttonClean must switch the main tab control to the page that holds the clean
                // control.
                Assert.Same(form.ucOperationClean.Parent, tabs.SelectedTab);
                string[] names = { "USBPlugLinks", "PrintProcessors", "TmpFolders", "LmRegistry", "FacilityTool", "NotUsedPackages", "Forms" };
                CheckBox[] boxes = names.Select(n => (CheckBox)form.ucOperationClean.Controls.Find("baseCheckBox" + n, true)[0]).ToArray();
                // These are the default states: TmpFolders and FacilityTool start unchecked, and
                // the other five start checked.
                Assert.Equal(new[] { true, true, false, true, false, true, true }, boxes.Select(b => b.Checked));

                foreach (CheckBox box in boxes)
                    box.Checked = box.Name == "baseCheckBoxPrintProcessors";
                answer.Start();
                ((Button)form.ucOperationClean.Controls.Find("baseButtonClean", true)[0]).PerformClick();
                answer.Stop();

                Assert.Contains(Re6Cache.Current.GetTextElement("CleanDone"), shown);
                Assert.DoesNotContain("[BeltaVanPrintLegacy]", Machine.State("printprocessors"));
                Assert.True(Key("LocalMachine", @"system\currentcontrolset\control\print\printers\beltavan tp-80 usb"));

                ((Button)form.ucOperationClean.Controls.Find("baseButtonCleanBACK", true)[0]).PerformClick();
                // The back button returns the main tab control to its first page.
                Assert.Equal(0, tabs.SelectedIndex);
            }
        }

        private static string[] Texts(Control control)
        {
            // Walks the tree depth first: the control's own text, then each child's texts in
            // order. For example, a box holding a label and a button gives the box, label and
            // button texts.
            return new[] { control.Text }.Concat(control.Controls.Cast<Control>().SelectMany(Texts)).ToArray();
        }
    }
}
