/*
 * A Windows Forms menu built from given items that meets ITranslatable through a plain read-write
 * flag.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    public class BaseMenu : System.Windows.Forms.Menu, ITranslatable
    {
        /// <summary>
        /// Starts true, so every new menu reports itself translatable until set otherwise.
        /// </summary>
        private bool translatable = true;

        public BaseMenu(MenuItem[] items) : base(items)
        {
        }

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
    }
}
