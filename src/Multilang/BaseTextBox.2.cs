using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	/// <summary>
	/// Derives from TextBox without ITranslatable, so it has no Translatable flag.
	/// </summary>
	public class BaseTextBox : TextBox
	{
		public BaseTextBox() { }
	}
}
