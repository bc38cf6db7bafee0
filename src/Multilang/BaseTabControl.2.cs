using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	/// <summary>
	/// Derives from TabControl without ITranslatable, so it has no Translatable flag.
	/// </summary>
	public class BaseTabControl : TabControl
	{
		public BaseTabControl() { }
	}
}
