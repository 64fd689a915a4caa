/*
 * Tests how a start finds the companies already saved on disk and how a first start with none on
 * disk goes, plus one control lookup. SaveCompany writes a download.xml listing files at
 * company.example, saves it as a download would, and writes "x" into each file named as present,
 * returning the company folder. The constructor and Dispose both delete the Company folder, so
 * each test begins and ends with no saved company. FirstStartShowsAListOfOneAndDownloadsThePick
 * also calls Dispose itself between its two rounds.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace obdato.Tests
{
    [Collection("program folder")]
    public class StartTests : IDisposable
    {
        private static readonly string CompanyDir = CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + "Company";

        public StartTests()
        {
            // Clears anything a previous run left behind before this test starts.
            Dispose();
        }

        public void Dispose()
        {
            if (Directory.Exists(CompanyDir))
            {
                Directory.Delete(CompanyDir, true);
            }
        }

        /// <summary>Saves a company as a download does: download.xml, then the files that are there.</summary>
        internal static string SaveCompany(string name, string[] listed, string[] present)
        {
            string xml = "<download><companyid>1</companyid><companyname>" + name + "</companyname><filelist>";
            foreach (string file in listed)
            {
                xml += "<file name=\"" + file + "\">http://company.example/" + file + "</file>";
            }
            xml += "</filelist></download>";
            CDownloadInfo info = new CDownloadInfo();
            CXMLParse.ParseDownloadXML(xml, ref info);
            CFileOperation.SaveDownloadXML(xml, ref info);
            foreach (string file in present)
            {
                File.WriteAllText(CFileOperation.ReturnFilePath(info) + Path.DirectorySeparatorChar + file, "x");
            }
            return CFileOperation.ReturnFilePath(info);
        }

        [Fact]
        public void CompanyOnDiskIsFoundAndOneMissingAFileIsNot()
        {
            // 甲公司 has every listed file on disk, while 乙公司 lacks app.png.
            string path = SaveCompany("甲公司", new[] { "main.xml", "app.png" }, new[] { "main.xml", "app.png" });
            SaveCompany("乙公司", new[] { "main.xml", "app.png" }, new[] { "main.xml" });

            // Only the company whose listed files are all present is offered, so 乙公司 is missing
            // from the start list.
            interfaceinfo start = CFileOperation.CheckConfigInfo();

            Assert.Equal(2, start.vbItemList.Count);
            Assert.Equal("甲公司", ((label)start.vbItemList[0]).mc);
            // A company found on disk gets action 2, with its folder under "dz"; the server's list
            // uses action 1.
            Assert.Equal("2", ((btn)start.vbItemList[1]).ac.id);
            Assert.Equal(path, ((btn)start.vbItemList[1]).ac.hashParameter["dz"]);
            // download.xml stays in the company folder once its entry has been checked.
            Assert.True(File.Exists(path + Path.DirectorySeparatorChar + "download.xml"));
        }

        /// <summary>A list that the user did not touch does not end the search for the fields after it.</summary>
        [Fact]
        public void ControlsAreFoundByTagAndCheckedRadioButtonByNamePastAnUntouchedList()
        {
            Panel panel = new Panel();
            _TextBox text = new _TextBox();
            text.__Tag = "name";
            text.Text = "张三";
            _RadioButton male = new _RadioButton();
            male.__Name = "sex";
            male.Text = "男";
            _RadioButton female = new _RadioButton();
            female.__Name = "sex";
            female.Text = "女";
            // The list view comes first and has no selection, so the lookup must step past it to
            // reach the fields.
            panel.Controls.Add(new _ListView());
            panel.Controls.Add(text);
            panel.Controls.Add(male);
            panel.Controls.Add(female);
            female.Checked = true;

            string value;
            // The tag is "name", so a lookup by "NAME" shows that case is ignored; the out value
            // is the control's text.
            Assert.Same(text, LoadXmlParse.GetControlByName("NAME", out value, panel.Controls));
            Assert.Equal("张三", value);
            // Both radio buttons share the name "sex", and the checked one is returned with its
            // text.
            Assert.Same(female, LoadXmlParse.GetControlByName("sex", out value, panel.Controls));
            Assert.Equal("女", value);
        }

        /// <summary>First start with a company list that is not one company on disk (the server's lone btn, or its one company
        /// with its label): the list is shown, and the company picked there is downloaded and its first app shown.</summary>
        [Fact]
        public void FirstStartShowsAListOfOneAndDownloadsThePick()
        {
            Ui.WithServer(() =>
            {
                // The server's list is label, btn, label, btn.
                interfaceinfo list = CFileOperation.DownLoadNewXml();
                foreach (int first in new[] { 1, 0 })
                {
                    interfaceinfo start = new interfaceinfo("1");
                    // With first = 1 GetRange(1, 1) gives the lone btn; with first = 0 GetRange(0,
                    // 2) gives the first company's label and btn.
                    start.vbItemList.AddRange(list.vbItemList.GetRange(first, 2 - first));
                    // Company does not exist yet, and appinfoid is cleared so that the later
                    // assertion shows the download set it.
                    pageclass.filepath = CompanyDir;
                    pageclass.appinfoid = "";
                    // A Windows Forms timer fires on the UI thread during the chooser's modal loop
                    // and presses the first button in the chooser's private panel3.
                    Timer pick = new Timer { Interval = 200 };
                    pick.Tick += (s, e) =>
                    {
                        foreach (frmMain chooser in Application.OpenForms.OfType<frmMain>().ToList())
                        {
                            // Stopped before pressing, so the pick is made only once per round.
                            pick.Stop();
                            chooser.frmOther(((Control)Ui.Field(chooser, "panel3")).Controls.OfType<_Button>().First(), EventArgs.Empty);
                        }
                    };
                    pick.Start();
                    frmIndex index = new frmIndex(start);
                    try
                    {
                        // Closing leaves the frmMain chooser open for the timer to press; after 50
                        // ticks of 200 ms it would close that too.
                        Ui.Closing(() => index.frmIndex_Load(null, null), typeof(frmMain));
                    }
                    finally
                    {
                        // Disposed even when loading throws, so no timer or form carries over into
                        // the next round.
                        pick.Dispose();
                        index.Dispose();
                    }

                    // The downloaded company's first app is member.
                    Assert.Equal("member", pageclass.appinfoid);
                    // Deletes the downloaded company, so the second round also starts with nothing
                    // on disk.
                    Dispose();
                }
            });
        }
    }
}
