/*
 * Builds a MainForm and checks that it registers itself as the static current instance and
 * contains both operation buttons.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace BeltaVan.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowOpensWithItsTwoOperationButtons()
        {
            Machine.Reset();
            using (MainForm form = new MainForm())
            {
                Assert.Same(form, MainForm.currentIstance);
                Assert.True(form.buttonClean.Visible || form.buttonClean.Parent != null);
                // Passing true makes Find search nested containers too, and OfType drops any
                // same-named control that is not a Button.
                Button[] buttons = form.Controls.Find("buttonDeleteDevice", true).Concat(form.Controls.Find("buttonClean", true)).OfType<Button>().ToArray();
                Assert.Equal(2, buttons.Length);
            }
        }
    }
}
