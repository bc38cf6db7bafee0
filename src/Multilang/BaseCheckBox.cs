/*
 * CheckBox subclass implementing ITranslatable, with a Translatable flag that starts true and can
 * be switched off.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BaseCheckBox : CheckBox, ITranslatable
	{
		private bool translatable = true;

		public bool Translatable
		{
			get { return translatable; }
			set { translatable = value; }
		}

		public BaseCheckBox() { }
	}
}
