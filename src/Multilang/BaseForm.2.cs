using System.Drawing.Text;
using System.Windows.Forms;
using BeltaVan.Resources;

namespace BeltaVan.Multilang
{
	public class BaseForm : Form, ITranslatable
	{
		private bool translatable = true;

		/// <summary>
		/// Starts as true, so a new form is translatable unless this is set false.
		/// </summary>
		public bool Translatable { get; set; } = true;
	}
}
