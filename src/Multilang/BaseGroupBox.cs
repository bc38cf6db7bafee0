/*
 * A WinForms group box that implements ITranslatable by exposing a read-write Translatable flag,
 * which starts as true.
 */
using System.Windows.Forms;
namespace BeltaVan.Multilang
{
    public class BaseGroupBox : GroupBox, ITranslatable
    {
        private bool translatable;
        public bool Translatable
        {
            get
            {
                return this.translatable;
            }
            set
            {
                this.translatable = value;
            }
        }
        public BaseGroupBox()
        {
            // The flag stays true until a caller sets Translatable to false.
            this.translatable = true;
        }
    }
}
