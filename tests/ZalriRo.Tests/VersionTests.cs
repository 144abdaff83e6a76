/*
 * Checks that MainForm.appVerCheck returns the version string of the assembly that defines
 * MainForm.
 */
using Xunit;

namespace ZalriRo.Tests
{
    public class VersionTests
    {
        [Fact]
        public void AppVerCheckAnswersTheProgramsOwnVersion()
        {
            using (var form = new MainForm())
            {
                Assert.Equal(typeof(MainForm).Assembly.GetName().Version.ToString(), form.appVerCheck());
            }
        }
    }
}
