/*
 * TreeView subclass that adds no behavior; it has only a parameterless constructor.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BaseTreeView : TreeView
	{
		public BaseTreeView() { }
	}
}
