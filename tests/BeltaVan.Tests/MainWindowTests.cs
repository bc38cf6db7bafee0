/*
 * Tests the main window's menu, the About box and translated texts, each time repeating the
 * program's startup (StartAsProgram) before building a MainForm. They then read registry values,
 * log files and form texts. Language-file tests write an XML file beside the program and switch
 * the UI culture so the translation cache reloads; WithLanguageFile deletes the file and restores
 * the culture even when the body fails. One test runs the program as a separate mono process with
 * command-line switches and reads both logs after it exits.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BeltaVan.Multilang;
using Microsoft.Win32;
using Xunit;

namespace BeltaVan.Tests
{
    /// <summary>
    /// The main window's menu (enable log, About), the logs, the About box and the
    /// language file.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// This is the registry key where the form saves the log verbosity. Registry.GetValue takes
        /// the full path including the hive.
        /// </summary>
        const string Settings = @"HKEY_CURRENT_USER\SOFTWARE\Custom\DriverManager\App. settings";

        static string Switch(string name)
        {
            // Reads a private static string field of the command-line parser. Tests take the
            // switch texts from there, so they pass exactly what the parser compares against.
            return (string)typeof(ManageCommandLine).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        }

        static string ShowLogMenuSwitch { get { return Switch("CMDLINE_SHOWLOGMENU"); } }

        /// <summary>Documents + @"\Custom\DriverManager\Logs\BeltaVan.log", read as Log builds it.</summary>
        static string LogFile { get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Custom\DriverManager\Logs\BeltaVan.log"; } }

        /// <summary>
        /// What Main does before the window opens. Log keeps the folder it first built, which an
        /// earlier test may have built without the paths, so it is made to build it again.
        /// </summary>
        static void StartAsProgram(params string[] args)
        {
            // The exitcode variable exists only to be passed by ref. The assert requires the
            // parser to return false for the given arguments.
            int exitcode = 0;
            CommandLineVars.Init();
            Program.SetLogPaths();
            // Clearing bLogInit makes the next Log use build its paths again, this time after
            // SetLogPaths.
            typeof(Log).GetField("bLogInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            Assert.False(ManageCommandLine.GestCommandLineParams(args, ref exitcode));
        }

        static ToolStripItem MenuItem(ToolStripItemCollection items, string name)
        {
            foreach (ToolStripItem item in items)
            {
                // Searches depth-first. An item matches by Name; otherwise a menu item's drop-down
                // items are searched recursively, and other items have no children. The first
                // match in order wins, and null is returned if nothing matches.
                ToolStripItem found = item.Name == name ? item : item is ToolStripMenuItem ? MenuItem(((ToolStripMenuItem)item).DropDownItems, name) : null;
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Opens the About box through open and returns its title and labels, then closes it.
        /// </summary>
        static string[] AboutTexts(Action open)
        {
            string[] texts = null;
            // The Windows Forms timer ticks while the About box's modal loop runs. Every 100 ms it
            // checks for a visible AboutBox, stops itself so it reads the box only once, copies
            // the texts and closes the box. texts stays null if no box ever appeared.
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    AboutBox box = Application.OpenForms.OfType<AboutBox>().FirstOrDefault();
                    if (box == null || !box.Visible)
                        return;
                    timer.Stop();
                    texts = new[] { box.Text, box.labelProductName.Text, box.labelVersion.Text, box.labelCopyright.Text };
                    box.Close();
                };
                timer.Start();
                open();
            }
            return texts;
        }

        /// <summary>
        /// Runs body with xml as BeltaVan.Language.xml beside the program (null: no file). Re6Cache
        /// reads the file again when the UI culture changes, so the culture is switched for body,
        /// then back, and Current read once more without the file for the tests after.
        /// </summary>
        static void WithLanguageFile(string xml, Action body)
        {
            // The language file is placed in the folder of the assembly that holds MainForm.
            string file = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "BeltaVan.Language.xml");
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            if (xml != null)
                File.WriteAllText(file, xml);
            try
            {
                // Any culture different from the current one will do. For example, en-US becomes
                // it-IT, and it-IT becomes de-DE.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture.Name == "it-IT" ? "de-DE" : "it-IT");
                body();
            }
            finally
            {
                File.Delete(file);
                Thread.CurrentThread.CurrentUICulture = culture;
                Assert.NotNull(Re6Cache.Current);
            }
        }

        [Fact]
        public void EnableLogItemSavesMaxVerbosityAndLogGoesUnderDocuments()
        {
            Machine.Reset();
            StartAsProgram(ShowLogMenuSwitch);
            using (MainForm form = new MainForm())
            {
                ToolStripMenuItem item = form.enableLogToolStripMenuItem;
                Assert.True(item.Checked); // the sample machine saved verbosity 3
                // The sample starts with the log on, so two clicks turn it off and then on. After
                // that the item is checked and the registry holds the maximum verbosity.
                item.PerformClick();
                item.PerformClick();
                Assert.True(item.Checked);
                Assert.Equal((int)Log.VERBOSITY_MAX, Registry.GetValue(Settings, "Verbosity", null));
                // Turning it off again is logged under the verbosity it had.
                item.PerformClick();
            }

            // Under Mono, Documents is HOME and the backslashes stay in the names, so the file
            // lies beside HOME, named "home\Custom\DriverManager\Logs\BeltaVan.log".
            string file = LogFile;
            Assert.Equal(file, Log.LogFilePath);
            // Polls up to 150 times at 100 ms, about 15 seconds, until the disable line reaches
            // the file, because log lines arrive asynchronously.
            for (int i = 0; i < 150 && !(File.Exists(file) && File.ReadAllText(file).Contains("Log disabled.")); i++)
                Thread.Sleep(100);
            Assert.Contains("MainForm->enableLogToolStripMenuItem_Click", File.ReadAllText(file));
        }

        [Fact]
        public void CommandLineRunKeepsItsLastLinesInBothLogsOnExit()
        {
            Machine.Reset();
            // The program itself, not the test host's shadow copy of it.
            string program = new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath;
            // The arguments are the quoted program path, the log-menu switch, the delete-printer
            // switch and the printer name, quoted because it contains spaces.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} {2} \"BeltaVan TP-80 Office\"",
                program, ShowLogMenuSwitch, Switch("CMDLINE_DELETE_PRINTER"))) { UseShellExecute = false };
            using (Process run = Process.Start(start))
                Assert.True(run.WaitForExit(60000));

            // Uninstall writes its lines just before the program ends.
            Assert.Contains("UCOperationDeleteDevice->Uninstall", File.ReadAllText(LogFile));
            string operations = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DeepSeaAudio", "SoundDeviceManager", "Logs", "log.log");
            // The operations log lies under Documents. The pattern (.|\n)* spans line breaks, so
            // the start marker must come before the uninstall line anywhere later in the file.
            Assert.Matches("STARTING LOGGED DATA(.|\\n)*UninstallPrinter", File.ReadAllText(operations));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AboutShowsTheProductVersionAndCopyright(bool fromSystemMenu)
        {
            Machine.Reset();
            StartAsProgram();
            Assembly program = typeof(MainForm).Assembly;
            string[] texts;
            using (MainForm form = new MainForm())
            {
                if (fromSystemMenu)
                {
                    // Builds a WM_SYSCOMMAND whose wParam is the About entry's id and passes it to
                    // the protected WndProc by reflection, as if the user had picked the entry
                    // from the system menu.
                    Message m = Message.Create(form.Handle, Win32.WM_SYSCOMMAND, (IntPtr)MainForm._AboutSysMenuID, IntPtr.Zero);
                    MethodInfo wndProc = typeof(MainForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                    texts = AboutTexts(() => wndProc.Invoke(form, new object[] { m }));
                }
                else
                    texts = AboutTexts(() => MenuItem(form.MainMenuStrip.Items, "aboutToolStripMenuItem").PerformClick());
            }

            string product = program.GetCustomAttribute<AssemblyProductAttribute>().Product;
            Assert.Equal(new[] { product, product, program.GetName().Version.ToString(), program.GetCustomAttribute<AssemblyCopyrightAttribute>().Copyright }, texts);
        }

        [Fact]
        public void MainFormTakesItsTextsFromTheLanguageFileBesideTheProgram()
        {
            Machine.Reset();
            StartAsProgram();
            // The Feature named after the form sets its title, and child elements are matched by
            // id. Menu items use the id form "menu strip name.item name".
            WithLanguageFile(
                "<Re6><Features><Feature name='MainForm' text='Driver cleaner'>" +
                "<System.Windows.Forms.Button id='buttonDeleteDevice' text='Remove a device' />" +
                "<System.Windows.Forms.Label id='baseLabelSelectOperation' text='Choose' />" +
                "<System.Windows.Forms.MenuStrip id='mainmenuStrip.toolStripMenuItem1' text='Menu' />" +
                "<System.Windows.Forms.MenuStrip id='mainmenuStrip.aboutToolStripMenuItem' text='About it' />" +
                "</Feature></Features></Re6>", () =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    Assert.Equal("Driver cleaner", form.Text);
                    Assert.Equal("Remove a device", form.Controls.Find("buttonDeleteDevice", true).Single().Text);
                    Assert.Equal("Choose", form.baseLabelSelectOperation.Text);
                    Assert.Equal("About it", MenuItem(form.MainMenuStrip.Items, "aboutToolStripMenuItem").Text);
                }
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ShowLogMenuSwitchDecidesWhetherTheItemIsShown(bool withSwitch)
        {
            Machine.Reset();
            StartAsProgram(withSwitch ? new[] { ShowLogMenuSwitch } : new string[0]);
            using (MainForm form = new MainForm())
                Assert.Equal(withSwitch, form.enableLogToolStripMenuItem.Available);
        }

        [Fact]
        public void NextMainFormReadsBackTheSavedVerbosity()
        {
            Machine.Reset();
            StartAsProgram(ShowLogMenuSwitch);
            // The first click turns the saved verbosity off. The next form reads it back as off,
            // and its own click turns it on, so the last form reads the maximum.
            using (MainForm first = new MainForm())
                first.enableLogToolStripMenuItem.PerformClick();
            using (MainForm next = new MainForm())
            {
                Assert.False(next.enableLogToolStripMenuItem.Checked);
                Assert.Equal(Log.VERBOSITY_OFF, Log.BLogVerbosity);
                next.enableLogToolStripMenuItem.PerformClick();
            }
            using (MainForm last = new MainForm())
            {
                Assert.True(last.enableLogToolStripMenuItem.Checked);
                Assert.Equal(Log.VERBOSITY_MAX, Log.BLogVerbosity);
            }
        }

        [Theory]
        [InlineData(null, "About box opened.")]
        [InlineData("<Text id='mainForm_log_enableLog'>Log attivato.</Text>", "About box opened.")]
        [InlineData("<Text id='mainForm_log_enter'>Informazioni aperte.</Text>", "Informazioni aperte.")]
        public void TextsComeFromTheLanguageFileElseFromResources(string text, string expected)
        {
            Machine.Reset();
            // There are three cases. With no file the resource text is used; with a file that
            // lacks this id the resource text is still used; only the matching id takes the file's
            // text.
            WithLanguageFile(text == null ? null : "<Re6><Texts>" + text + "</Texts></Re6>",
                () => Assert.Equal(expected, Translations.mainForm_log_enter));
        }

        [Fact]
        public void MapKeysGridColumnsComboItemsAndMenuItemsAsControlDotSub()
        {
            Machine.Reset();
            // The folder is made under the current directory, which Reset set to the scratch root.
            // With DO_WRITE_MAP_XML on, showing the form leaves map\ProbeForm.xml there.
            Directory.CreateDirectory("map");
            ApplicationSwitch.DO_WRITE_MAP_XML = true;
            try
            {
                using (BaseForm form = ProbeForm())
                    form.Show();
            }
            finally
            {
                ApplicationSwitch.DO_WRITE_MAP_XML = false;
            }

            XmlDocument map = new XmlDocument();
            map.LoadXml(File.ReadAllText(@"map\ProbeForm.xml"));
            // Joins, in document order, the ids of every element of the given control type.
            string Id(string type) => string.Join(",", map.SelectNodes("//System.Windows.Forms." + type + "/@id").Cast<XmlNode>().Select(n => n.Value));
            Assert.Equal("grid.colName", Id("DataGridView"));
            Assert.Equal("combo.0,combo.1", Id("ComboBox"));
            Assert.Equal("menu.itemFile,menu.itemOpen", Id("MenuStrip"));

            // The same map, with other texts, translates the form.
            foreach (XmlElement e in map.SelectNodes("//Feature/*"))
                e.SetAttribute("text", "T:" + e.GetAttribute("id"));
            // Every map entry's text is set to "T:" followed by its id, so the map works as a
            // language file. For example, the grid column's header becomes "T:grid.colName".
            WithLanguageFile(map.OuterXml, () =>
            {
                using (BaseForm form = ProbeForm())
                {
                    form.Show();
                    Assert.Equal("T:grid.colName", ((DataGridView)form.Controls["grid"]).Columns["colName"].HeaderText);
                    Assert.Equal("T:combo.1", ((ComboBox)form.Controls["combo"]).Items[1]);
                    Assert.Equal("T:menu.itemOpen", MenuItem(form.MainMenuStrip.Items, "itemOpen").Text);
                }
            });
        }

        static BaseForm ProbeForm()
        {
            // Builds a form with one control of each kind whose ids take a "control.sub" form: a
            // grid column, combo items and a nested menu item. The form's Name gives the map file
            // its name.
            BaseForm form = new BaseForm { Name = "ProbeForm" };
            BaseDataGridView grid = new BaseDataGridView { Name = "grid" };
            grid.Columns.Add("colName", "Name");
            BaseComboBox combo = new BaseComboBox { Name = "combo" };
            combo.Items.AddRange(new object[] { "first", "second" });
            BaseMenuStrip menu = new BaseMenuStrip { Name = "menu" };
            ToolStripMenuItem file = new ToolStripMenuItem("File") { Name = "itemFile" };
            file.DropDownItems.Add(new ToolStripMenuItem("Open") { Name = "itemOpen" });
            menu.Items.Add(file);
            form.Controls.AddRange(new Control[] { grid, combo, menu });
            form.MainMenuStrip = menu;
            return form;
        }
    }
}
