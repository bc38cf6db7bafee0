using System.Windows.Forms;

namespace BeltaVan.Multilang
{
    /// <summary>
    /// A double-buffered tree view, so large lists redraw without flicker.
    /// </summary>
    public class BufferedTreeView : TreeView
    {
        public BufferedTreeView()
        {
            DoubleBuffered = true;
        }
    }
}
