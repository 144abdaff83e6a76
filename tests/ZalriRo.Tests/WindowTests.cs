/*
 * Checks how MainForm sizes and places its window. GoLogin and GoJoin each set a fixed client size
 * and centre the window on the primary screen. GoMain fits the window to the working area starting
 * at the top. setWindowTitle and setWindowColor set the caption and the background.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace ZalriRo.Tests
{
    public class WindowTests
    {
        [Fact]
        public void NavigationSizesAndCentresTheWindow()
        {
            using (var form = new MainForm())
            {
                form.Show();
                // The border and caption allowances are measured once on the shown form and added
                // to each page size below; for example, with a delta width of 16, GoLogin is
                // expected to give a client width of 336.
                var deltaWidth = form.Width - form.ClientSize.Width;
                var deltaHeight = form.Height - form.ClientSize.Height;
                var screen = Screen.PrimaryScreen.Bounds;

                form.GoLogin();
                Assert.Equal(new Size(320 + deltaWidth, 440 + deltaHeight), form.ClientSize);
                // Centring uses integer division: on a 1920-wide screen with a 336-wide form, X is
                // (1920 - 336) / 2 = 792.
                Assert.Equal(new Point((screen.Width - form.Width) / 2, (screen.Height - form.Height) / 2), form.Location);

                form.GoJoin();
                Assert.Equal(new Size(1000 + deltaWidth, 760 + deltaHeight), form.ClientSize);
                Assert.Equal(new Point((screen.Width - form.Width) / 2, (screen.Height - form.Height) / 2), form.Location);
            }
        }

        [Fact]
        public void GoMainClampsTheWindowToTheWorkingArea()
        {
            using (var form = new MainForm())
            {
                form.Show();
                // Placing the form at 100,100 first means that a Top of 0 afterwards shows that
                // GoMain moved the window.
                form.Location = new Point(100, 100);
                form.GoMain();

                var workingArea = Screen.PrimaryScreen.WorkingArea;
                Assert.Equal(0, form.Top);
                Assert.Equal(workingArea.Height, form.Height);
                Assert.True(workingArea.Contains(form.Bounds), form.Bounds.ToString());
            }
        }

        [Fact]
        public void PageSetsTitleAndColour()
        {
            using (var form = new MainForm())
            {
                form.setWindowTitle("회원가입 - 샘플딜러협회");
                form.setWindowColor("#336699");

                Assert.Equal("회원가입 - 샘플딜러협회", form.Text);
                // The colours are compared through ToArgb because Color equality also weighs how a
                // colour was made, not just its ARGB value.
                Assert.Equal(Color.FromArgb(0x33, 0x66, 0x99).ToArgb(), form.BackColor.ToArgb());
            }
        }
    }
}
