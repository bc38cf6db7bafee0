/*
 * Windows Forms label with an ITranslatable flag backed by a field that starts true.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    public class BaseLabel : Label, ITranslatable
    {
        public bool Translatable { get => translatable; set => translatable = value; }
        bool translatable = true;
    }
}
