using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// <br>MenuStrip</br>
    /// <br>Translation necessary</br>
    /// </summary>
    public partial class BaseMenuStrip : MenuStrip, ITranslatable
    {
        /// <summary>
        /// Starts true, so the language layer translates this menu bar unless told otherwise.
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
        public BaseMenuStrip() : base()
        {
            // Kept true here as well; set it false only after construction.
            this.Translatable = true;
        }
    }
}
