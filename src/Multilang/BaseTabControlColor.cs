using System.Drawing;
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// An owner-drawn tab control: BackColorReal fills it, BorderColor frames it, and with
    /// ShowTabs false the tab headers are hidden and the pages change only through SelectedIndex.
    /// </summary>
    public partial class BaseTabControlColor : BaseTabControl
    {
        private Color mBackColorReal = SystemColors.Control;

        public Color BackColorReal
        {
            get { return mBackColorReal; }
            set { mBackColorReal = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return mBorderColor; }
            set { mBorderColor = value; Invalidate(); }
        }

        public bool ShowTabs
        {
            get { return mShowTabs; }
            set { mShowTabs = value; PerformLayout(); Invalidate(); }
        }

        public BaseTabControlColor()
        {
            mShowTabs = true;
            mBorderColor = SystemColors.ControlDark;
            DrawMode = TabDrawMode.OwnerDrawFixed;
        }

        /// <summary>
        /// Without the headers the pages take the whole control.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get { return mShowTabs ? base.DisplayRectangle : new Rectangle(0, 0, Width, Height); }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            using (SolidBrush back = new SolidBrush(mBackColorReal))
                e.Graphics.FillRectangle(back, e.Bounds);
            if (mShowTabs)
                TextRenderer.DrawText(e.Graphics, TabPages[e.Index].Text, Font, e.Bounds, ForeColor);
            base.OnDrawItem(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush back = new SolidBrush(mBackColorReal))
                e.Graphics.FillRectangle(back, ClientRectangle);
            using (Pen border = new Pen(mBorderColor))
                e.Graphics.DrawRectangle(border, 0, 0, Width - 1, Height - 1);
        }
    }
}
