/*
 * Hosts a WebBrowser whose page script calls the form's public methods, so the page can navigate,
 * resize and retitle the window, read the app version and start a vehicle lookup. A lookup is a
 * chain in which each method hands its result to the next: getMakerSite, RequestMakerSite,
 * ResponseMakerSite, VIUpdateMakerSite, finalMakerSite. The chain reports back through the page
 * function getMakerSite_callback, via ReturnOKData on an OK verdict or ReturnNoData on caught
 * exceptions and other verdicts. The async continuations resume on the UI thread, so the callbacks
 * can touch the browser document.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ZalriRo
{
    /*
    Do not modify below lines
    */
    [System.Runtime.InteropServices.ComVisible(true)]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    /*
    Do not modify upper lines
    */
    public partial class MainForm : Form
    {
        /// <summary>
        /// The four page addresses are loaded by the navigation methods, and makerParserUrl serves
        /// both the first and third steps of the lookup chain.
        /// </summary>
        private static string siteUrl = "http://dealer.portal.example/";
        private static string loginUrl = "http://dealer.portal.example/member/login.html";
        private static string joinUrl = "http://dealer.portal.example/member/join1.html?gubun=1";
        private static string findPwUrl = "http://dealer.portal.example/member/find_id.html";
        private static string makerParserUrl = "http://www.vin-lookup.example/ext/makerParser.php";


        public MainForm()
        {
            InitializeComponent();
            this.myWeb.IsWebBrowserContextMenuEnabled = false;
            // Exposing the form lets page script reach its public methods through window.external,
            // which relies on the class being ComVisible.
            this.myWeb.ObjectForScripting = this;
            this.myWeb.Url = new System.Uri(siteUrl);
        }

        /*
        Available methods
        */
        public void GoLogin()
        {
            // Leaves the maximized state that GoMain sets before the fixed login size is applied.
            this.WindowState = FormWindowState.Normal;
            setWindowSize(320, 440);
            this.myWeb.Url = new System.Uri(loginUrl);
        }

        public void GoJoin()
        {
            this.WindowState = FormWindowState.Normal;
            setWindowSize(1000, 760);
            this.myWeb.Url = new System.Uri(joinUrl);
        }

        public void GoFindPw()
        {

            this.WindowState = FormWindowState.Normal;
            setWindowSize(900, 600);
            this.myWeb.Url = new System.Uri(findPwUrl);
        }

        public void GoMain()
        {
            // Takes the full primary-screen width but only the working-area height, so the taskbar
            // is excluded.
            var width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            var height = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Height;

            setWindowSize(width, height);
            this.WindowState = FormWindowState.Maximized;
            this.myWeb.Url = new System.Uri(siteUrl);
        }

        public void setWindowTitle(String title)
        {
            this.Text = title;
        }

        public void setWindowColor(String code)
        {
            this.BackColor = System.Drawing.ColorTranslator.FromHtml(code);
        }

        /// <summary>
        /// Treats w and h as the page area and adds the frame thickness, which is the difference
        /// between window and client size. With a 16 px frame on a 1920 px screen, GoMain asks for
        /// 1920, giving 1936 &gt; 1904, so the width is clamped to 1904 and the window is pinned to
        /// the top.
        /// </summary>
        public void setWindowSize(int w, int h)
        {
            var screenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            var screenHeight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Size.Height;

            int deltaWidth = this.Width - ClientSize.Width;
            int deltaHeight = this.Height - ClientSize.Height;

            var changeWidth = w + deltaWidth;
            var changeHeight = h + deltaHeight;
            var fullSize = false;

            if (changeWidth > screenWidth - deltaWidth)
            {
                changeWidth = screenWidth - deltaWidth;
                fullSize = true;
            }

            if (changeHeight > screenHeight - deltaHeight)
            {
                changeHeight = screenHeight - deltaHeight;
                fullSize = true;
            }

            // The padded and clamped figures are assigned to ClientSize as they stand.
            ClientSize = new System.Drawing.Size(changeWidth, changeHeight);

            // An unclamped window is centred vertically on the whole screen bounds, not the
            // working area.
            if (!fullSize)
                this.Top = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height - this.Height) / 2;
            else
                this.Top = 0;

            this.Left = (System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - this.Width) / 2;
        }


        private void myWeb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {

        }

        /// <summary>
        /// Only a 17-character number starts the lookup. Any other length returns without calling
        /// the page callback.
        /// </summary>
        public void getMakerSite(String sdKey, int maker, String viNumber)
        {
            if (viNumber.Length != 17)
                return;

            RequestMakerSite(sdKey, viNumber);
        }

        /// <summary>
        /// An async void method returns to the script caller at its first await, so results reach
        /// the page only through the callbacks.
        /// </summary>
        public async void RequestMakerSite(String sdKey, String viNumber)
        {
            HttpClient http = new HttpClient();
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("mode", "request"),
                new KeyValuePair<string, string>("viNumber", viNumber)
            });

            try
            {
                // A non-success status does not throw here, and its body is still passed on for
                // parsing.
                var response = await http.PostAsync(makerParserUrl, content);
                var inStream = response.Content;
                using (StreamReader sr = new StreamReader(await inStream.ReadAsStreamAsync(), System.Text.Encoding.GetEncoding("utf-8")))
                {
                    var result = await sr.ReadToEndAsync();
                    this.ResponseMakerSite(sdKey, viNumber, result);
                }
            }
            catch (Exception e)
            {
                this.ReturnNoData(sdKey);
            }
        }


        /// <summary>
        /// Expects JSON with a maker_header object holding url, a header array of "Name: value"
        /// strings, and data. Bad JSON or a missing maker_header throws and ends in ReturnNoData.
        /// </summary>
        public async void ResponseMakerSite(String sdKey, String viNumber, String resultHtml)
        {
            var url = "";
            JArray header = null;
            var data = "";

            try
            {
                var resultJSON = JObject.Parse(resultHtml);
                var viNumberTest = (String)resultJSON["viNumber"];
                JObject maker_header = (JObject)resultJSON["maker_header"];

                url = (String)maker_header["url"];
                header = (JArray)maker_header["header"] ?? new JArray();
                data = (String)maker_header["data"];

                var userAgent = (String)maker_header["user_agent"];
                var post = (String)maker_header["post"];
                var referer = (String)maker_header["referer"];



            }
            catch (Exception e)
            {
                this.ReturnNoData(sdKey);
                return;
            }

            HttpClient http = new HttpClient();
            foreach ( string item in header)
            {
                // Splits at the first colon only, so "Host: a:8080" becomes "Host" and "a:8080".
                // Lines without a colon are skipped.
                String[] split = item.Split(new[] { ':' }, 2);
                if (split.Length != 2)
                    continue;
                http.DefaultRequestHeaders.TryAddWithoutValidation(split[0], split[1].Trim());
            }

            // data is prefixed to the number, and the result is sent twice: as the query string
            // and, serialized as a quoted JSON string, as the body.
            var params_data = data + viNumber;
            var jsonStr = JsonConvert.SerializeObject(params_data, Newtonsoft.Json.Formatting.Indented);
            var content = new StringContent(jsonStr);

            try
            {
                var response = await http.PostAsync(url + "?" + params_data, content);
                var inStream = response.Content;
                using (StreamReader sr = new StreamReader(await inStream.ReadAsStreamAsync(), System.Text.Encoding.GetEncoding("utf-8")))
                {
                    var result = await sr.ReadToEndAsync();
                    // The maker site's reply is forwarded unparsed.
                    this.VIUpdateMakerSite(sdKey, viNumber, result);
                }
            }
            catch (Exception e)
            {
                this.ReturnNoData(sdKey);
            }
        }

        /// <summary>
        /// Returns the raw maker reply to the parser service, with sdKey sent as viFlag. The
        /// service's answer decides the outcome.
        /// </summary>
        public async void VIUpdateMakerSite(String sdKey, String viNumber, String resultHtml)
        {
            HttpClient http = new HttpClient();
            var content = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("mode", "viUpdate"),
                new KeyValuePair<string, string>("viNumber", viNumber),
                new KeyValuePair<string, string>("viFlag", sdKey),
                new KeyValuePair<string, string>("htmldata", resultHtml)
            });

            try
            {
                var response = await http.PostAsync(makerParserUrl, content);
                var inStream = response.Content;
                using (StreamReader sr = new StreamReader(await inStream.ReadAsStreamAsync(), System.Text.Encoding.GetEncoding("utf-8")))
                {
                    var result = await sr.ReadToEndAsync();
                    this.finalMakerSite(sdKey, viNumber, result);
                }
            }
            catch (Exception e)
            {
                this.ReturnNoData(sdKey);
            }
        }

        public void finalMakerSite(String sdKey, String viNumber, String resultHtml)
        {
            try
            {
                // Only a result field exactly equal to "OK" counts as success; a missing or
                // different value reports no data.
                var resultJSON = JObject.Parse(resultHtml);
                var result = (String)resultJSON["result"];
                if( result == "OK")
                {
                    this.ReturnOKData(sdKey, viNumber);
                }
                else
                {
                    this.ReturnNoData(sdKey);
                }
            }
            catch (Exception e)
            {
                this.ReturnNoData(sdKey);
                return;
            }

            // Reached only when the JSON parsed, since the catch returns early.
            Console.WriteLine(resultHtml);
        }


        /// <summary>
        /// A network-deployed app reports its deployment version. Otherwise CurrentDeployment
        /// throws a DeploymentException, and the assembly version is used. Any other failure
        /// returns a fixed text.
        /// </summary>
        public String appVerCheck()
        {
            try
            {
                return System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();
            }
            catch (System.Deployment.Application.DeploymentException e)
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            } catch ( Exception e)
            {
                return "확인불가";
            }
        }

        public void ReturnOKData(String sdKey, String viNumber)
        {
            // Success passes five strings to the page; failure passes three, with the key first in
            // both.
            this.myWeb.Document.InvokeScript("getMakerSite_callback", new String[] { sdKey, "TEMP", "0", viNumber, "0" });
        }

        public void ReturnNoData(String sdKey)
        {
            this.myWeb.Document.InvokeScript("getMakerSite_callback", new String[] { sdKey, "", "" });
        }

        private void Body_Drag(object sender, HtmlElementEventArgs e)
        {
            // Setting ReturnValue to false cancels dragging inside the page body.
            e.ReturnValue = false;            
        }

        private void MainForm_Load(object sender, EventArgs e)
        {

        }

        private void myWeb_DocumentCompleted_1(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Runs after each completed load, so every new page body gets the drag handler.
            this.myWeb.Document.Body.Drag += new HtmlElementEventHandler(this.Body_Drag);
        }
    }
}
