/*
 * Windows Forms text box implementing ITranslatable; the constructor sets the Translatable flag to
 * true and subscribes a GotFocus handler.
 */
using System;
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    public class BaseTextBox : TextBox, ITranslatable
    {
        bool translatable;
 
        public bool Translatable
        {
            get { return translatable; }
            set { translatable = value; } 
        }


        public BaseTextBox()
        {
            this.GotFocus += new EventHandler(TextBoxGotFocus);
            translatable = true;
            // With TabStop false, Tab key navigation skips this box, though clicking can still
            // focus it.
            TabStop = false;
        }


        void TextBoxGotFocus(Object sender, EventArgs args)
        {
        }
    }
}
