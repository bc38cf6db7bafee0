using System.Drawing;
using System.Windows.Forms;

namespace BeltaVan.Windows
{
    /// <summary>
    /// Gives every control of a window the application's font family, keeping each control's own
    /// size and style.
    /// </summary>
    public static class FontsManager
    {
        public static readonly FontFamily APPFONTFAMILY = SystemFonts.MessageBoxFont.FontFamily;

        public static void PopolateFonts(Control control)
        {
            control.Font = new Font(APPFONTFAMILY, control.Font.Size, control.Font.Style);
            foreach (Control child in control.Controls)
                PopolateFonts(child);
        }
    }
}
