/*
 * A MaskedTextBox that implements ITranslatable through a Translatable flag, which the constructor
 * sets to true, so every new box starts flagged until changed.
 */
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Resources;

namespace BeltaVan.Multilang
{
    public class BaseMaskedBox : MaskedTextBox, ITranslatable
    {
        private bool translatable;

        public bool Translatable
        {
            get { return translatable; }
            set { translatable = value; }
        }
        public BaseMaskedBox()
        {
            translatable = true;
        }
    }
}
