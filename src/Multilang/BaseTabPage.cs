/*
 * Windows Forms tab page with a settable Translatable flag for ITranslatable, true unless changed.
 */
using System.Windows.Forms;

namespace BeltaVan.Multilang
{
  public class BaseTabPage : TabPage, ITranslatable
  {
    public bool Translatable
    {
      get => translatable;
      set => translatable = value;
    }

    private bool translatable = true;

    public BaseTabPage()
    {
    }
  }
}
