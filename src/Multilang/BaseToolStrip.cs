/*
 * ToolStrip subclass that adds nothing beyond its public parameterless constructor.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BaseToolStrip : ToolStrip
	{
		public BaseToolStrip() { }
	}
}
