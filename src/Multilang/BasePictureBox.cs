/*
 * PictureBox subclass that adds nothing beyond a public parameterless constructor.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
	public class BasePictureBox : PictureBox
	{
		public BasePictureBox() { }
	}
}
