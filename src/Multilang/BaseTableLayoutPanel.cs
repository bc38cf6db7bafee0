/*
 * TableLayoutPanel subclass that adds no members beyond a parameterless constructor.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BaseTableLayoutPanel : TableLayoutPanel
	{
		public BaseTableLayoutPanel() { }
	}
}
