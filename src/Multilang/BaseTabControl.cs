/*
 * A WinForms tab control that carries the ITranslatable flag, held in a private field and set to
 * true on construction.
 */
using System.Windows.Forms;
using System.Drawing;
using BeltaVan.Multilang;

namespace BeltaVan.Multilang
{
    public class BaseTabControl : TabControl, ITranslatable
    {
        internal Color mBorderColor;
        internal bool mShowTabs;
        private bool mTranslatable;
        #region Components

        #region Translatable
        public bool Translatable
        {
            get
            {
                return mTranslatable;
            }
            set
            {
                mTranslatable = value;
            }
        }
        #endregion

        #region BaseTabControl
        public BaseTabControl()
            : base()
        {
            // Every new instance starts out translatable, so a caller must set Translatable to
            // false to opt out.
            mTranslatable = true;
        }
        #endregion
        #endregion
    }
}
