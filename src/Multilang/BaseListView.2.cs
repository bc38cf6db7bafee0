using System.Collections.Concurrent;
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	/// <summary>
	/// Derives from ListView without ITranslatable, so it has no Translatable flag.
	/// </summary>
	public class BaseListView : ListView
	{
		public BaseListView() { }
	}
}
