/*
 * Draws the progress bar itself in the control's ForeColor. It keeps one cached brush across
 * paints and rebuilds it only when ForeColor changes.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BeltaVan.Multilang
{
    public class ProgressBarColor : ProgressBar
    {
        private SolidBrush brush;

        public ProgressBarColor()
        {
            // UserPaint makes WinForms call OnPaint instead of using the native bar drawing.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.DoubleBuffered = true;
        }



        protected override void OnPaint(PaintEventArgs e)
        {
            if (brush == null)
                brush = new SolidBrush(this.ForeColor);
            else if (brush.Color != this.ForeColor)
            {
                brush.Dispose();
                this.brush = new SolidBrush(this.ForeColor);
            }

            var rect = new Rectangle(0, 0, this.Width, this.Height);
            // Shrinking by one keeps the outline's right and bottom edges inside the control.
            rect.Width = rect.Width - 1;
            rect.Height = rect.Height - 1;

            e.Graphics.DrawRectangle(Pens.Black, rect);

            var h = new Rectangle(0, 0, this.Width, this.Height);
            // Example: Value 50, Maximum 100 and Width 204 give a 98-pixel fill, inset two pixels
            // on each side.
            h.Width = (int)(h.Width * ((double)Value / (double)Maximum)) - 4;//dunno why height is also ofset
            h.Height = h.Height - 4;

            e.Graphics.FillRectangle(brush, 2, 2, h.Width, h.Height);
        }
    }
}
