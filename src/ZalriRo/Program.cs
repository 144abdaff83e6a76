/*
 * Sets the browser emulation mode, then allows only one running instance by means of a named mutex
 * before showing the main form.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace ZalriRo
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            CommonClass.SetBrowserEmulationVersion();

            String appTitle = "ZalriRoApp";
            // A second launch finds the mutex held by the first, its one-second wait fails, and it
            // shows a message and exits.
            Mutex appMutex = new Mutex(true, appTitle);

            TimeSpan tsWait = new TimeSpan(0, 0, 1);
            Boolean isAppOpen = appMutex.WaitOne(tsWait);

            if (!isAppOpen)
            {
                MessageBox.Show("이미실행중입니다.");
                return;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());



        }        
    }
}
