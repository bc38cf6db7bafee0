/*
 * Draws each combo box item as two text columns taken from the DataRowView behind the item.
 * CalcColumnsMaxSizes measures both texts of every item to find each column's widest text, and it
 * narrows the columns when together they exceed the control's width. OnDrawItem uses only the
 * second column's width to split each item's bounds. Call CalcColumnsMaxSizes after the items are
 * bound. Until it runs, both widths are zero and the second column gets only the margin.
 */
namespace BeltaVan.Multilang
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class BaseComboBoxColumns : BaseComboBox
    {
        /// <summary>
        /// Extra pixels added to the second column's width, which leaves a gap between the two
        /// columns.
        /// </summary>
        private int lmargin = 20;

        public BaseComboBoxColumns()
        {
        }

        private int Col1MaxWidth { get; set; }

        private int Col2MaxWidth { get; set; }

        public void CalcColumnsMaxSizes()
        {
            this.Col1MaxWidth = 0;
            this.Col2MaxWidth = 0;
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Every item must be a DataRowView, or this cast throws InvalidCastException.
                DataRowView item = (DataRowView) this.Items[i];
                string firstText = Convert.ToString(item[BaseComboBox.DecryptString(null, 0, 1796421454)]);
                string secondText = Convert.ToString(item[BaseMenuStrip.DecryptString(3, null, 5, 244859545)]);
                using (Graphics graphics = this.CreateGraphics())
                {
                    SizeF firstSize = graphics.MeasureString(firstText, this.Font);
                    SizeF secondSize = graphics.MeasureString(secondText, this.Font);
                    if (firstSize.Width >= this.Col1MaxWidth)
                    {
                        // Widths are truncated to whole pixels when stored.
                        this.Col1MaxWidth = (int) firstSize.Width;
                    }
                    if (secondSize.Width >= this.Col2MaxWidth)
                    {
                        this.Col2MaxWidth = (int) secondSize.Width;
                    }
                }
            }
            // When the columns don't fit, the width is split 70/30. For example, a Width of 200
            // gives 140 and 60.
            if (this.Col1MaxWidth + this.Col2MaxWidth > this.Width)
            {
                this.Col1MaxWidth = this.Width * 70 / 100;
                this.Col2MaxWidth = this.Width - this.Col1MaxWidth;
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            base.OnDrawItem(e);
            if (this.DesignMode)
            {
                return;
            }
            e.DrawBackground();
            // A negative index means there is no item to draw, so only the background is painted.
            if (e.Index < 0)
            {
                return;
            }
            DataRowView item = (DataRowView) this.Items[e.Index];
            string firstText = Convert.ToString(item[BaseComboBox.DecryptString(null, 2, 1796421452)]);
            string secondText = Convert.ToString(item[BaseMenuStrip.DecryptString(6, null, 15, 244859548)]);

            Rectangle firstBounds = e.Bounds;
            // With a width of 200, Col2MaxWidth of 60 and the margin of 20, the first column gets
            // 120 pixels.
            firstBounds.Width = firstBounds.Width - (this.Col2MaxWidth + this.lmargin);
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(firstText, e.Font, brush, firstBounds);
            }

            Rectangle secondBounds = e.Bounds;
            // The second column is right-aligned: with the same numbers it starts at X = 120 and
            // is 80 wide.
            secondBounds.X = e.Bounds.Width - (this.Col2MaxWidth + this.lmargin);
            secondBounds.Width = this.Col2MaxWidth + this.lmargin;
            using (SolidBrush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(secondText, e.Font, brush, secondBounds);
            }
        }
    }
}
