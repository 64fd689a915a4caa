/*
 * Tests the code-scanning path: codes queued with Ui.Scan are read by the scan screen that action
 * 10 opens. Each test checks the viewer form that results, the scan log written to the current
 * folder, the device.log lines and the message box texts collected in Said. ScanFromScreen
 * registers a one-screen "scans" app, makes it current, runs OpenRule and removes the app again,
 * but leaves pageclass.appinfoid set to "scans". The anti-fake tests need the stubs/server script
 * as proxy, or a proxy port that nothing listens on.
 */
using System.IO;
using System.Net;
using System.Windows.Forms;
using Xunit;
using static obdato.Tests.Ui;

namespace obdato.Tests
{
    public class ScanTests
    {
        /// <summary>
        /// Read once for the class; each expected browser link ends with ver= followed by this
        /// value.
        /// </summary>
        private static readonly string Imei = GetIMEI.GetIMEINumber();

        // Action 10 of a screen: scans until the camera sees a code of a known kind, shows it, and scans again from its viewer;
        // gives the last viewer.
        private static Form ScanFromScreen()
        {
            interfaceinfo screen = new interfaceinfo("1");
            screen.bc = "2d,1d";
            appinfo app = new appinfo();
            app.hashfaceinfo.Add("scan", screen);
            // pageclass.hashapp is static and shared by every test, so the entry is removed again
            // after the scan.
            pageclass.hashapp["scans"] = app;
            pageclass.appinfoid = "scans";
            action ac = new action();
            ac.id = "10";
            action returned = null;
            bool menu = false;
            string code;
            // Closing leaves FormCodeIdentify open to run the scan, closes every other modal
            // window, and returns the last closed one that is not a message box, which here is the
            // viewer.
            Form viewer = Closing(() => LoadXmlParse.OpenRule("scan", new Panel().Controls, out code, ac, ref returned, ref menu), typeof(FormCodeIdentify));
            pageclass.hashapp.Remove("scans");
            return viewer;
        }

        [Fact]
        public void ScannedCodesAreTypedByPrefixLoggedAndShown()
        {
            InNewFolder(() =>
            {
                // The screen's scan reads the first code and the rescan from its viewer reads the
                // second, so the log holds them in that order: the first under 9, the EAN under 0.
                Scan("MR*AD:BN:话费查询;CT:1008611;;", "6901234567892");

                Form viewer = ScanFromScreen();

                Assert.IsType<QRCodeIvr>(viewer);
                // sCode is a private field, so it is read by reflection.
                Assert.Equal("1008611", ((CodeIvr)Field(viewer, "sCode")).IVR);
                Assert.Equal(new[] { "9BN:话费查询;INTR:;IVR:1008611;ST:;", "0EANCODE:6901234567892;" }, File.ReadAllLines(GetFilePath.CODELOG_FILE_NAME));
                Assert.Contains("browser\thttp://www.barcode-service.example/compare/wapsearch/server.jsp?code=6901234567892&type=1&ver=" + Imei,
                    File.ReadAllLines("device.log"));
            });
        }

        [Fact]
        public void AntiFakeCodeIsCheckedWhenScannedAndFromTheLog()
        {
            WithServer(() => InNewFolder(() =>
            {
                // The code is checked twice, once on scanning and once from the history, but the
                // log keeps a single line for it.
                Scan("MR*AC:20240001;;");

                ScanFromScreen();
                CodeHistory history = new CodeHistory("");
                // The private GetCodeLog has to fill logs before ChangePage can be given its first
                // entry.
                Call(history, "GetCodeLog");
                // Said holds only this last Closing's message box, so the assertion sees the
                // answer of the second check.
                Closing(() => Call(history, "ChangePage", ((System.Collections.ArrayList)Field(history, "logs"))[0]));

                Assert.Equal(new[] { "FW:20240001;" }, File.ReadAllLines(GetFilePath.CODELOG_FILE_NAME));
                Assert.Contains("browser\thttp://www.validation.example/antifake/product.jsp?code=20240001&ver=" + Imei, File.ReadAllLines("device.log"));
                Assert.Equal(new[] { "阳光牌米酒 500ml 是正品，此码第2次查询" }, Said);
            }));
        }

        /// <summary>With the validation service out of reach the anti-fake check says so and gives false.</summary>
        [Fact]
        public void AntiFakeCheckOutOfReachSaysSo()
        {
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // A proxy port with no listener makes every request fail, so nothing reaches the
            // validation service.
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            try
            {
                string answer;
                Closing(() => Assert.False(SendMsg.CheckUpdate("<Table/>", out answer)));
            }
            finally
            {
                // Restored in finally so later tests get the original proxy even when the
                // assertion fails.
                WebRequest.DefaultWebProxy = proxy;
            }
            // Assert.Single also proves that exactly one message box was shown.
            Assert.StartsWith("访问网络出现问题", Assert.Single(Said));
        }
    }
}
