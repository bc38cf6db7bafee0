using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// <br>Translation necessary</br>
    /// </summary>
    public class BaseNotifyIcon : System.ComponentModel.Component, ITranslatable
    {
        /// <summary>
        /// Starts true, so the tray icon's texts are translated unless the flag is cleared.
        /// </summary>
        bool translatable = true;

        /// <summary>
        /// <br>Get or Set value indicating whether translation is necessary.</br>
        /// <br>If translation is necessary, returns true.</br>
        /// <br>If translation is not necessary, returns false.</br>
        /// <br>Default is true.</br>
        /// </summary>
        public bool Translatable
        {
            get { return this.translatable; }
            set { this.translatable = value; }
        }

        /// <summary>
        /// <br>Constructor.</br>
        /// </summary>
        public BaseNotifyIcon() : base()
        {
            // Stays true after construction; clear it afterwards to skip translation.
            this.Translatable = true;
        }
    }
}
