/*
 * Exercises the program's download code against the stubs/server script, which Ui.WithServer
 * starts and sets as the HTTP proxy; one test answers from its own HttpListener instead. Download
 * takes the company list's first btn, posts the IMEI and that btn's address to the address itself,
 * then parses the answer and saves it as download.xml; ScreenTests reuses it. Every test here
 * shares the program's Company folder. The "program folder" collection keeps them from running
 * alongside the other classes that use it, and Dispose deletes that folder after each test.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using Xunit;
using static obdato.Tests.Ui;

namespace obdato.Tests
{
    /// <summary>The program's download code against the server stand-in (stubs/server), reached as its proxy.</summary>
    [Collection("program folder")]
    public class ServerTests : IDisposable
    {
        public void Dispose()
        {
            string company = CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + "Company";
            if (Directory.Exists(company))
            {
                Directory.Delete(company, true);
            }
        }

        /// <summary>Picks the first company of the list as the company chooser does; the links carry imei.</summary>
        internal static CDownloadInfo Download(string imei)
        {
            // Item 0 of the list is the first company's label, so item 1 is its btn, whose action
            // carries the address under "dz".
            string dz = (string)((btn)CFileOperation.DownLoadNewXml().vbItemList[1]).ac.hashParameter["dz"];
            string xml = LoadXmlParse.GetHttpXml(dz, "<obdato_clist_app><m>" + imei + "</m><dz>" + dz + "</dz></obdato_clist_app>");
            CDownloadInfo info = new CDownloadInfo();
            // ParseDownloadXML must fill info first, because SaveDownloadXML uses it to place the
            // file.
            CXMLParse.ParseDownloadXML(xml, ref info);
            CFileOperation.SaveDownloadXML(xml, ref info);
            return info;
        }

        [Fact]
        public void CompanyListShowsTheSampleCompanies()
        {
            WithServer(() =>
            {
                interfaceinfo list = CFileOperation.DownLoadNewXml();

                // Two companies, each a label followed by its btn: items 0 and 2 are labels, items
                // 1 and 3 are buttons.
                Assert.Equal(4, list.vbItemList.Count);
                Assert.Equal("SunnyMart", ((label)list.vbItemList[0]).mc);
                Assert.Equal("GreenTea", ((label)list.vbItemList[2]).mc);
                Assert.Equal("1", ((btn)list.vbItemList[3]).ac.id);
            });
        }

        [Fact]
        public void DownloadedCompanyDecodesIntoItsApps()
        {
            WithServer(() =>
            {
                CDownloadInfo info = Download(GetIMEI.GetIMEINumber());
                CFileOperation.DownloadFileList(info);
                // filepath must point at the downloaded company before loadXmlData reads its
                // main.xml.
                pageclass.filepath = CFileOperation.ReturnFilePath(info);
                // The static app tables are cleared before loading, so the assertion sees only
                // this load, and cleared again afterwards so later tests start empty.
                pageclass.hashapp.Clear();
                pageclass.listapp.Clear();

                LoadXmlParse.loadXmlData();

                Assert.Equal(new object[] { "member", "points" }, pageclass.listapp.ToArray());
                Assert.True(CFileOperation.CheckConfigFile(pageclass.filepath));
                pageclass.hashapp.Clear();
                pageclass.listapp.Clear();
            });
        }

        [Fact]
        public void MainXmlSentForAnotherImeiDoesNotDecode()
        {
            WithServer(() =>
            {
                // An IMEI that is not the device's: the main.xml sent for it fails to decode, and
                // no main.xml may be left on disk.
                CDownloadInfo info = Download("t9bxQIzC1gXzpMKAMgMtF");

                Assert.ThrowsAny<Exception>(() => CFileOperation.DownloadFileList(info));
                Assert.False(File.Exists(CFileOperation.ReturnFilePath(info) + Path.DirectorySeparatorChar + "main.xml"));
            });
        }

        /// <summary>A company file sent gzip-encoded is saved as the bytes it holds, not as text.</summary>
        [Fact]
        public void GzipEncodedFileIsSavedAsItsBytes()
        {
            // The saved file must equal these bytes exactly, so the download has to unpack the
            // gzip body and write it as bytes.
            byte[] picture = { 0x89, 0x50, 0x4E, 0x47, 0xFF, 0x00, 0xC3, 0x28 };
            MemoryStream gz = new MemoryStream();
            // Disposing the GZipStream writes the gzip trailer; MemoryStream.ToArray still works
            // on the closed stream afterwards.
            using (GZipStream zip = new GZipStream(gz, CompressionMode.Compress))
            {
                zip.Write(picture, 0, picture.Length);
            }
            string address = "http://127.0.0.1:" + FreePort() + "/";
            HttpListener server = new HttpListener();
            server.Prefixes.Add(address);
            server.Start();
            // Only one request is answered: the response carries a Content-Encoding gzip header
            // and the compressed bytes.
            server.BeginGetContext(ar =>
            {
                HttpListenerResponse answer = server.EndGetContext(ar).Response;
                answer.AddHeader("Content-Encoding", "gzip");
                answer.Close(gz.ToArray(), false);
            }, null);
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            // With no proxy the request goes straight to this listener rather than through any
            // server script.
            WebRequest.DefaultWebProxy = null;
            try
            {
                // The target is passed as a relative Company path, and the assertion reads it back
                // under the project directory, so the folder must exist there first.
                Directory.CreateDirectory(CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + "Company");
                CXMLParse.DownloadFile(address + "logo.png", "Company" + Path.DirectorySeparatorChar + "logo.png");
            }
            finally
            {
                // Restored and closed in finally, so a failed download does not leave the proxy
                // changed or the port held.
                WebRequest.DefaultWebProxy = proxy;
                server.Close();
            }

            Assert.Equal(picture, File.ReadAllBytes(CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + "Company" + Path.DirectorySeparatorChar + "logo.png"));
        }
    }
}
