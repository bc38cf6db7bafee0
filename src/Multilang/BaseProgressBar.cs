/*
 * ProgressBar subclass that adds no behavior; it has only a parameterless constructor.
 */
using System.Timers;
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BaseProgressBar : ProgressBar
	{
		public BaseProgressBar() { }
	}
}
