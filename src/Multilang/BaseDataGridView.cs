/*
 * Windows Forms grid implementing ITranslatable through a settable Translatable flag that starts
 * true; missing-XML-comment warnings are suppressed.
 */
#pragma warning disable 1591

namespace BeltaVan.Multilang
{
    using System.Windows.Forms;

    public class BaseDataGridView : DataGridView, ITranslatable
    {
        private bool translatable = true;

        public bool Translatable
        {
            get { return this.translatable; }
            set { this.translatable = value; }
        }
    }
}
