/*
 * Windows Forms button implementing ITranslatable, with a read-write Translatable flag that
 * defaults to true.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    public class BaseButton : Button, ITranslatable
    {
        private bool translatable = true;

        public BaseButton()
        {
        }

        public bool Translatable
        {
            get { return translatable; }
            set { translatable = value; }
        }
    }
}
