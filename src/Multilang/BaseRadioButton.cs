/*
 * Windows Forms radio button with an ITranslatable flag that starts true.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    public class BaseRadioButton : RadioButton, ITranslatable
    {
        public bool Translatable { get; set; } = true;
    }
}
