using System.Windows.Forms;
using BeltaVan.Multilang;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// Provides a base class for <see cref="System.Windows.Forms.ListView"/> controls.
    /// </summary>
    public class BaseListView : ListView, ITranslatable
    {
        /// <summary>
        /// Specifies whether the control should be translated.
        /// </summary>
        public bool Translatable
        {
            get { return translatable; }
            // Only stores the flag and raises no change event.
            set { translatable = value; }
        }
        /// <summary>
        /// Defaults to true, so every list view is translated unless its Translatable flag is set
        /// to false.
        /// </summary>
        bool translatable = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseListView"/> class.
        /// </summary>
        public BaseListView() : base() { }
    }
}
