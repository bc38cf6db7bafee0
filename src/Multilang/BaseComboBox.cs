/*
 * Windows Forms combo box implementing ITranslatable, whose settable Translatable flag starts true
 * on each new instance.
 */
using System.Windows.Forms;

namespace BeltaVan
{
    namespace Multilang
    {
        public partial class BaseComboBox : ComboBox, ITranslatable
        {
            public bool Translatable { get; set; } = true;

            public BaseComboBox() 
            {
            }
        }
    }
}
