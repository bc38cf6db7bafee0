/*
 * Runs a system cleanup chosen on a page of seven check boxes. Init keeps the main form and sets
 * each box to its default. The Clean button packs the operation and the box states into one object
 * array and runs CleanSystem on a BackgroundWorker while a modal waiting window is shown. When the
 * worker completes, the window closes and the result appears in a message box. The array's index
 * order is shared by GetCheckboxesStatus, the click handler and CleanSystem, so adding or moving a
 * box means changing all three. Back returns to the main page through the stored main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BeltaVan.Multilang;
using BeltaVan.Windows;

namespace BeltaVan.OperationForms
{
    /// <summary>
    /// The clean-system page: seven cleanups, one check box each, run by the Clean button.
    /// </summary>
    public partial class UCOperationClean : UserControl
    {
        /// <summary>
        /// Set only by Init and used by the Back button, so Init must run before Back is clicked.
        /// </summary>
        private MainForm mainform;

        internal class f { }

        public UCOperationClean()
        {
            InitializeComponent();
        }

        public void Init(MainForm mf)
        {
            mainform = mf;
            // Defaults are applied here rather than in the constructor, so a page that never gets
            // Init keeps the designer's states.
            PopolateCheckboxes(ref baseCheckBoxUSBPlugLinks, ref baseCheckBoxPrintProcessors, ref baseCheckBoxTmpFolders, ref baseCheckBoxLmRegistry, ref baseCheckBoxFacilityTool, ref baseCheckBoxNotUsedPackages, ref baseCheckBoxForms);
        }

        /// <summary>
        /// Gives each box its default. The order is the one GetCheckboxesStatus and CleanSystem use.
        /// </summary>
        public void PopolateCheckboxes(ref BaseCheckBox cbUSBPlugLinks, ref BaseCheckBox cbPrintProcessors, ref BaseCheckBox cbTmpFolders, ref BaseCheckBox cbLmRegistry, ref BaseCheckBox cbFacilityTool, ref BaseCheckBox cbNotUsedPackages, ref BaseCheckBox cbForms)
        {
            cbUSBPlugLinks.Checked = Consts.OPT_CLEAN_USBPLUGLINKS_DEFAULT;
            cbPrintProcessors.Checked = Consts.OPT_CLEAN_PRINPROCESSORS_DEFAULT;
            cbTmpFolders.Checked = Consts.OPT_CLEAN_TMPFOLDERS_DEFAULT;
            cbLmRegistry.Checked = Consts.OPT_CLEAN_LMREGISTRY_DEFAULT;
            cbFacilityTool.Checked = Consts.OPT_CLEAN_FACILITYTOOL_DEFAULT;
            cbNotUsedPackages.Checked = Consts.OPT_CLEAN_NOTUSEDPACKAGES_DEFAULT;
            cbForms.Checked = Consts.OPT_CLEAN_FORMS_DEFAULT;
        }

        public object[] GetCheckboxesStatus(ref BaseCheckBox cbUSBPlugLinks, ref BaseCheckBox cbPrintProcessors, ref BaseCheckBox cbTmpFolders, ref BaseCheckBox cbLmRegistry, ref BaseCheckBox cbFacilityTool, ref BaseCheckBox cbNotUsedPackages, ref BaseCheckBox cbForms)
        {
            // The values are boxed bools. The click handler puts the operation in front of them,
            // so index 0 here becomes args[1] in CleanSystem.
            return new object[] { cbUSBPlugLinks.Checked, cbPrintProcessors.Checked, cbTmpFolders.Checked, cbLmRegistry.Checked, cbFacilityTool.Checked, cbNotUsedPackages.Checked, cbForms.Checked };
        }

        /// <summary>
        /// args: the operation, then the seven box values in PopolateCheckboxes order. Runs the
        /// checked cleanups in that order and stops at the first failure, which it returns.
        /// </summary>
        public ReturnFunc CleanSystem(object[] args, WaitingWindow ww)
        {
            try
            {
                CommonSystemFunctions csf = CommonSystemFunctions.GetClass();

                // A cleanup reports failure by throwing, which skips the rest. For example, a
                // throw in OP_CleanTmpFolders (args[3]) leaves args[4] to args[7] unrun, while the
                // earlier cleanups stay done.
                if ((bool)args[1]) csf.OP_CleanUSBPlugLinks(ww);
                if ((bool)args[2]) csf.OP_CleanPrintProcessors();
                if ((bool)args[3]) csf.OP_CleanTmpFolders();
                if ((bool)args[4]) csf.OP_CleanLmRegistry();
                if ((bool)args[5]) csf.OP_CleanFacilityTool();
                if ((bool)args[6]) csf.OP_CleanNotUsedPackages();
                if ((bool)args[7]) csf.OP_CleanNotUsedForms();
            }
            catch (Exception ex)
            {
                Log.Write(Log.MFNAMECLASS(), Log.VERBOSITY_ERRORS, ex);
                // The exception travels inside the ReturnFunc, so ShowResult can read its text on
                // the UI thread.
                return new ReturnFunc(ex);
            }
            return new ReturnFunc(true);
        }

        private void baseButtonClean_Click(object sender, EventArgs e)
        {
            List<object> args = new List<object>();
            args.Add(Jobs.Operations.CleanSystem);
            args.AddRange(GetCheckboxesStatus(ref baseCheckBoxUSBPlugLinks, ref baseCheckBoxPrintProcessors, ref baseCheckBoxTmpFolders, ref baseCheckBoxLmRegistry, ref baseCheckBoxFacilityTool, ref baseCheckBoxNotUsedPackages, ref baseCheckBoxForms));

            BackgroundWorker bw = new BackgroundWorker();
            WaitingWindow ww = new WaitingWindow(Re6Cache.Current.GetTextElement("CleanWaiting"));
            // CleanSystem returns failures as a ReturnFunc instead of throwing, and the completed
            // handler relies on this when it casts ev.Result.
            bw.DoWork += delegate (object s, DoWorkEventArgs ev) { ev.Result = CleanSystem((object[])ev.Argument, ww); };
            bw.RunWorkerCompleted += delegate (object s, RunWorkerCompletedEventArgs ev)
            {
                ww.Close();
                ShowResult((ReturnFunc)ev.Result);
            };
            // The worker starts first because ShowDialog blocks until the completed handler closes
            // ww. That handler runs on the UI thread through the dialog's message loop.
            bw.RunWorkerAsync(args.ToArray());
            ww.ShowDialog(MainForm.currentIstance);
        }

        /// <summary>
        /// A failure shows its OperationException text; success says the system is clean.
        /// </summary>
        private void ShowResult(ReturnFunc result)
        {
            if (result.Return)
            {
                MBox.ShowD(Re6Cache.Current.GetTextElement("CleanTitle"), Re6Cache.Current.GetTextElement("CleanDone"), Re6Cache.Current.GetTextElement("ButtonOK"), null, Properties.Resources.Information);
                return;
            }
            // On failure, an OperationException shows its errorDescription and any other exception
            // shows its Message.
            OperationException oe = result.Object as OperationException;
            string text = oe != null ? oe.errorDescription : ((Exception)result.Object).Message;
            MBox.ShowD(Re6Cache.Current.GetTextElement("CleanTitle"), text, Re6Cache.Current.GetTextElement("ButtonOK"), null, Properties.Resources.Warning.ToBitmap());
        }

        private void baseButtonCleanBACK_Click(object sender, EventArgs e)
        {
            mainform.ReturnMain();
        }
    }
}
