/*
 * Checks start-up. The emulation value is written and reads back from the current user's key, and
 * a new MainForm holds, as its first control, a WebBrowser that fills the form and scripts into
 * it.
 */
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalriRo.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartSetsEmulationAndOpensTheLoginWindow()
        {
            Assert.True(CommonClass.SetBrowserEmulationVersion());
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
            {
                // GetValue returns the DWORD boxed as an int, so it compares equal to the int
                // literal.
                Assert.Equal(11001, key.GetValue(Path.GetFileName(Application.ExecutablePath)));
            }

            using (var form = new MainForm())
            {
                var web = form.Controls[0] as WebBrowser;
                Assert.Equal("로그인 - 샘플딜러협회", form.Text);
                Assert.Equal(DockStyle.Fill, web.Dock);
                Assert.Same(form, web.ObjectForScripting);
            }
        }
    }
}
