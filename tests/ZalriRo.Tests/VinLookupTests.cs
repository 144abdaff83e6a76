/*
 * Drives MainForm's VIN lookup methods and checks their traffic by reading back a log kept by the
 * HTTP server named in http_proxy. Record fetches that log as newline-separated JSON objects.
 * WaitForViUpdate pumps the form's messages and polls that log until a viUpdate entry for one
 * sdKey appears. The tests cover four cases: a known VIN, VINs that must be held back, a lookup
 * reply fed in directly without a header list, and a final reply whose result is not OK.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ZalriRo.Tests
{
    // Needs the stand-in stubs/vin_lookup.py, reached through http_proxy (see the README's test command).
    public class VinLookupTests
    {
        private static JObject[] Record()
        {
            var stub = Environment.GetEnvironmentVariable("http_proxy");
            Assert.False(String.IsNullOrEmpty(stub), "http_proxy must point at stubs/vin_lookup.py");
            // Proxy = null makes the client contact the http_proxy address directly as a server,
            // instead of sending the request through it as a proxy.
            using (var client = new WebClient { Proxy = null })
            {
                // Each non-empty line of /record is parsed as its own JSON object, and
                // RemoveEmptyEntries drops blank lines such as a trailing newline.
                return client.DownloadString(stub.TrimEnd('/') + "/record")
                    .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(JObject.Parse).ToArray();
            }
        }

        // Pumps the form's message loop, as the program would, until the stand-in has kept a viUpdate for sdKey.
        private static JObject WaitForViUpdate(String sdKey)
        {
            var clock = Stopwatch.StartNew();
            // The loop gives up after 30 seconds and returns null, which the callers turn into a
            // failure through Assert.NotNull.
            while (clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                // Lets the form process its pending messages between polls, since no other message
                // loop runs during a test.
                Application.DoEvents();
                // Each pass refetches the whole log, and nothing here clears it, so each test uses
                // its own sdKey to avoid matching another test's entry.
                var update = Record().FirstOrDefault(e => (String)e["mode"] == "viUpdate" && (String)e["sdKey"] == sdKey);
                if (update != null)
                    return update;
                Thread.Sleep(50);
            }
            return null;
        }

        [Fact]
        public void KnownMakerVinReachesViUpdateOk()
        {
            using (var form = new MainForm())
            {
                form.getMakerSite("sd-known", 1, "KMHDU41BP9U123456");

                var update = WaitForViUpdate("sd-known");
                Assert.NotNull(update);
                Assert.Equal("KMHDU41BP9U123456", (String)update["viNumber"]);
                Assert.Equal("OK", (String)update["result"]);
            }
        }

        [Fact]
        public void WrongLengthOrUnknownMakerReachesNoViUpdate()
        {
            using (var form = new MainForm())
            {
                // This VIN has 16 characters, one fewer than the 17 in every other VIN these tests
                // send.
                form.getMakerSite("sd-short", 1, "KNADE22396S12345");
                form.getMakerSite("sd-unknown", 1, "ZZZDE223961234567");
                // a known VIN sent after them: once its lookup is done, theirs would be too
                form.getMakerSite("sd-after", 1, "KNADE223X6S123456");
                Assert.NotNull(WaitForViUpdate("sd-after"));

                var record = Record();
                // The short VIN must appear in no log entry at all, so it never leaves the form.
                // The unknown-maker VIN must arrive as a request but never produce a viUpdate.
                Assert.DoesNotContain(record, e => (String)e["viNumber"] == "KNADE22396S12345");
                Assert.Contains(record, e => (String)e["mode"] == "request" && (String)e["viNumber"] == "ZZZDE223961234567");
                Assert.DoesNotContain(record, e => (String)e["mode"] == "viUpdate" && (String)e["viNumber"] == "ZZZDE223961234567");
            }
        }

        [Fact]
        public void LookupReplyWithoutHeaderListStillReachesViUpdate()
        {
            using (var form = new MainForm())
            {
                // The reply is handed straight to ResponseMakerSite, so no request has to go out
                // first. Its maker_header carries url and data but no header list.
                form.ResponseMakerSite("sd-noheader", "KLAJA69SDBK123456",
                    "{\"viNumber\": \"KLAJA69SDBK123456\", \"maker_header\": {\"url\": \"http://gmkorea.maker.example/vin/search\", \"data\": \"vin=\"}}");

                Assert.NotNull(WaitForViUpdate("sd-noheader"));
            }
        }

        // Mono's WebBrowser has no Document: answering the page ends in a NullReferenceException from ReturnNoData.
        [Fact]
        public void FinalReplyNotOkAnswersThePageWithNoData()
        {
            using (var form = new MainForm())
            {
                // Checking the stack trace ties the exception to ReturnNoData and not to some
                // other null reference inside finalMakerSite.
                var e = Assert.Throws<NullReferenceException>(() => form.finalMakerSite("sd-fail", "KNADE223X6S123456", "{\"result\": \"FAIL\"}"));
                Assert.Contains("ReturnNoData", e.StackTrace);
            }
        }
    }
}
