/*
 * Writes a per-user registry value named after the running executable so that the embedded
 * WebBrowser control takes the emulation mode given in the method's comment. It reports the
 * outcome as a Boolean and does not throw.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Forms;

namespace ZalriRo
{
    public static class CommonClass
    {
        /*
        Renders the WebBrowser as IE11 for this program
        */
        public static Boolean SetBrowserEmulationVersion()
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                {
                    // The value name is the executable's file name only, not its full path, so the
                    // setting applies wherever that executable runs from.
                    key.SetValue(Path.GetFileName(Application.ExecutablePath), 11001, RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any exception raised while creating or writing the key ends up here as false.
                return false;
            }
        }
    }
}
