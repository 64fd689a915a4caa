using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using static obdato.Tests.Ui;

namespace obdato.Tests
{
    /// <summary>The screens of the sample company SunnyMart (stubs/server, c1001) as a user reaches them. A screen opened
    /// as a dialog is driven while it is up (Shown), through the handlers its controls call.</summary>
    [Collection("program folder")]
    public class ScreenTests : IDisposable
    {
        /// <summary>
        /// xUnit calls this after each test of the class.
        /// </summary>
        public void Dispose()
        {
            // Downloads land in Company under the program folder, not the temporary one, so they
            // are removed here; the static app tables are emptied too, since each test fills them
            // again.
            string company = CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + "Company";
            if (Directory.Exists(company))
            {
                Directory.Delete(company, true);
            }
            pageclass.hashapp.Clear();
            pageclass.listapp.Clear();
        }

        /// <summary>SunnyMart downloaded from the server stand-in, then started as a later start does (main.xml read,
        /// the app bar and the first app's home drawn); act is given the main screen.</summary>
        private static void Started(Action<frmIndex> act)
        {
            WithServer(() => InNewFolder(() =>
            {
                CDownloadInfo info = ServerTests.Download(GetIMEI.GetIMEINumber());
                // Files are downloaded and pageclass pointed at them before frmIndex reads
                // main.xml.
                CFileOperation.DownloadFileList(info);
                pageclass.filepath = CFileOperation.ReturnFilePath(info);
                frmIndex index = new frmIndex(new interfaceinfo("1"));
                index.Show();
                try
                {
                    act(index);
                }
                finally
                {
                    // Closed in finally so a failed assertion does not leave the main screen up
                    // for the next test.
                    index.Close();
                }
            }));
        }

        private static IEnumerable<Control> All(Control c)
        {
            // Depth first, each control before its children.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        }

        /// <summary>The control drawn for the main.xml element with this id (its __Tag).</summary>
        private static T Drawn<T>(Control form, string id) where T : Control
        {
            // __Tag is read by reflection on T, so T must declare it; the first match wins.
            return All(form).OfType<T>().First(c => (string)typeof(T).GetProperty("__Tag").GetValue(c) == id);
        }

        private static MenuItem Menu(Form form, string text)
        {
            // Only second-level items are searched; the first with this text wins.
            return form.Menu.MenuItems.Cast<MenuItem>().SelectMany(m => m.MenuItems.Cast<MenuItem>()).First(m => m.Text == text);
        }

        /// <summary>Runs open; the screen it shows as a dialog is given to drive while it is up (its caller releases it once
        /// closed), then closed. Other modal windows are closed as Closing does, but for those of the types left.</summary>
        private static void Shown(Action open, Action<frmMain> drive, params Type[] left)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo failed = null;
            bool driven = false;
            // A timer on the UI thread polls every 200 ms, because open does not return until its
            // dialog closes.
            System.Windows.Forms.Timer up = new System.Windows.Forms.Timer { Interval = 200 };
            up.Tick += (s, e) =>
            {
                frmMain screen = Application.OpenForms.OfType<frmMain>().FirstOrDefault(f => f.Modal);
                if (screen != null)
                {
                    // Disposed first so a later tick cannot drive the screen a second time.
                    up.Dispose();
                    driven = true;
                    try
                    {
                        drive(screen);
                    }
                    catch (Exception ex)
                    {
                        // Kept, not thrown, because an exception on a timer tick would not reach
                        // the test; rethrown with its stack once open returns.
                        failed = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex);
                    }
                    // Closed even after a failure, so open returns.
                    screen.Close();
                }
            };
            up.Start();
            // frmMain is added to the left types so Closing leaves the dialog to the timer.
            Closing(open, left.Concat(new[] { typeof(frmMain) }).ToArray());
            up.Dispose();
            failed?.Throw();
            // Fails when no modal frmMain ever came up.
            Assert.True(driven);
        }

        /// <summary>The app bar's next icon slides that app to the middle and shows its home.</summary>
        [Fact]
        public void AppBarIconShowsTheNextAppsHome()
        {
            Started(index =>
            {
                index.picClick(All(index).OfType<_PictureBox>().First(p => p.__Name == "p1"), EventArgs.Empty);
                // The slide runs on events, so they are pumped until the app changes, for at most
                // 5 seconds; on timeout the assertion below fails.
                for (DateTime end = DateTime.Now.AddSeconds(5); pageclass.appinfoid != "points" && DateTime.Now < end; Thread.Sleep(10))
                {
                    Application.DoEvents();
                }

                Assert.Equal("保温杯", Drawn<_ListView>(index, "plist").Items[0].Text);
            });
        }

        /// <summary>本周特价 (action 2) opens the list; the item picked on its page 2 opens its detail with its values.</summary>
        [Fact]
        public void ListItemOfPageTwoOpensItsDetail()
        {
            Started(index =>
            {
                Shown(() => Drawn<_Button>(index, "b_goods").PerformClick(), screen =>
                {
                    // Items[1] is the second item of page 2.
                    Menu(screen, "下一页").PerformClick();
                    _ListView list = Drawn<_ListView>(screen, "glist");
                    list.Items[1].Focused = true;
                    // Return on the focused item opens its detail.
                    screen.listView_KeyDown(list, new KeyEventArgs(Keys.Return));

                    Assert.Equal("大米", Drawn<_Label>(screen, "d_name").Text);
                    Assert.Equal("29.00", Drawn<_Label>(screen, "d_price").Text);
                });
            });
        }

        /// <summary>查询积分 (action 1): a card number that breaks the edit's checkrules is refused with its err, a right one
        /// is posted to the gateway and its answer is shown.</summary>
        [Fact]
        public void RemoteScreenRefusesABadFieldAndShowsTheAnswer()
        {
            Started(index =>
            {
                Drawn<_TextBox>(index, "card").Text = "1234567";
                // Null: nothing opens when the field breaks its rule; the err text is said with CR
                // LF added.
                Assert.Null(Closing(() => Drawn<_Button>(index, "b_query").PerformClick()));
                Assert.Equal(new[] { "会员卡号须为8位数字\r\n" }, Said);

                Drawn<_TextBox>(index, "card").Text = "12345678";
                Shown(() => Drawn<_Button>(index, "b_query").PerformClick(),
                    screen => Assert.Contains("会员卡号：12345678", All(screen).OfType<_Label>().Select(l => l.Text)));
            });
        }

        /// <summary>扫码下单 (a type-3 interface): the code seen passes the app's rule, whose action shows its split fields.</summary>
        [Fact]
        public void RuleScanSplitsTheCodeIntoTheRulesScreen()
        {
            Started(index =>
            {
                Scan("ORD1001;3");
                // FormCodeIdentify is left open for the scan to run.
                Shown(() => Drawn<_Button>(index, "b_order").PerformClick(), screen =>
                {
                    Assert.Equal("ORD1001", Drawn<_Label>(screen, "n_no").Text);
                    Assert.Equal("3", Drawn<_Label>(screen, "n_qty").Text);
                }, typeof(FormCodeIdentify));
            });
        }

        /// <summary>A second-level screen (order) opening type-3 interfaces: 扫一扫 runs the scan screen's own action 10 (the code's
        /// viewer, the scan log); after 再扫一件's rule scan the screen is drawn again and still posts 提交订单.</summary>
        [Fact]
        public void SecondLevelScreenScansAndStillPosts()
        {
            Started(index =>
            {
                frmMain order = new frmMain("order", new System.Collections.Hashtable());
                Scan("MRMAIL:TO:li@a.cn;SUB:会议通知;TXT:明天九点开会;", "6901234567892");
                // 扫一扫 runs the scan screen's action 10, so both codes are read and logged in scan
                // order.
                Form viewer = Closing(() => order.frmOther(All(order).OfType<_Button>().First(b => b.Text == "扫一扫"), EventArgs.Empty), typeof(FormCodeIdentify));
                Assert.IsType<QRCodeMail>(viewer);
                Assert.Equal(new[] { "5TO:li@a.cn;SUB:会议通知;TXT:明天九点开会;", "0EANCODE:6901234567892;" }, File.ReadAllLines(GetFilePath.CODELOG_FILE_NAME));

                Scan("ORD1002;1");
                // The rule scan draws the screen again; the address is typed after that, so it
                // must still be posted.
                Closing(() => order.frmOther(All(order).OfType<_Button>().First(b => b.Text == "再扫一件"), EventArgs.Empty), typeof(FormCodeIdentify));
                Drawn<_TextBox>(order, "n_addr").Text = "阳光路2号";
                order.frmOther(All(order).OfType<_Button>().First(b => b.Text == "提交订单"), EventArgs.Empty);

                Assert.Contains("送货地址：阳光路2号", All(order).OfType<_Label>().Select(l => l.Text));
            });
        }

        /// <summary>退出 from a dialog over the main screen thanks the user, then ends the dialog's loop and releases the main
        /// screen, on which Program.Main ends the process.</summary>
        [Fact]
        public void ExitFromADialogThanksAndReleasesTheMainScreen()
        {
            Started(index =>
            {
                // The exit is pressed from a timer because PerformClick on b_goods blocks while
                // its dialog is up.
                System.Windows.Forms.Timer exit = new System.Windows.Forms.Timer { Interval = 500 };
                exit.Tick += (s, e) => { exit.Dispose(); Menu(Application.OpenForms.OfType<frmMain>().Single(), "退出").PerformClick(); };
                exit.Start();
                // frmMain is left open so the dialog ends through 退出, not through Closing.
                Closing(() => Drawn<_Button>(index, "b_goods").PerformClick(), typeof(frmMain));

                Assert.Equal(new[] { "感谢使用moin！\r\nhttp://www.obdato.example" }, Said);
                Assert.True(index.IsDisposed);
            });
        }

        /// <summary>联系我们: 发短信 (action 17) sends the screen's SM/TXT values, 存为名片 (16) saves each field in its place.</summary>
        [Fact]
        public void ContactScreenSendsSmsAndSavesTheContact()
        {
            Started(index =>
            {
                Shown(() => Drawn<_Button>(index, "b_contact").PerformClick(), screen =>
                {
                    screen.frmOther(All(screen).OfType<_Button>().First(b => b.Text == "发短信"), EventArgs.Empty);
                    screen.frmOther(All(screen).OfType<_Button>().First(b => b.Text == "存为名片"), EventArgs.Empty);
                });

                // Each field set is logged as name=value, in the order it was set.
                Assert.Equal(new[]
                {
                    "sms\t13800138000\t我想咨询会员积分",
                    "contact\tFirstName=王经理\tFileAs=王经理\tDepartment=会员部\tJobTitle=客服经理\tHomeTelephoneNumber=01088886666\t" +
                    "MobileTelephoneNumber=13800138000\tCompanyName=阳光超市\tHomeAddressStreet=阳光路1号\tHomeFaxNumber=01088886667\t" +
                    "Email1Address=vip@sunnymart.example\tWebPage=http://www.sunnymart.example\tHomeAddressPostalCode=100020",
                }, File.ReadAllLines("device.log"));
            });
        }

        /// <summary>关于 shows the program's title and version.</summary>
        [Fact]
        public void AboutShowsTitleAndVersion()
        {
            Started(index =>
            {
                Form about = Closing(() => Menu(index, "关于").PerformClick());

                Assert.Equal(new[] { pageclass.titleText, "版本: " + pageclass.CurrVersion },
                    new[] { ((Label)Field(about, "lbl_TITLE")).Text, ((Label)Field(about, "lbl_VERSION")).Text });
            });
        }

        /// <summary>在线升级: a newer version opens the browser at its address (with ver=); the newest says so.</summary>
        [Fact]
        public void UpgradeOpensTheNewerVersionElseSaysItIsTheNewest()
        {
            Started(index =>
            {
                Closing(() => Menu(index, "在线升级").PerformClick());
                Assert.Equal(new[] { "browser\thttp://update.example/project/MobileBarCode/obdato_3.1.cab?ver=" + GetIMEI.GetIMEINumber() },
                    File.ReadAllLines("device.log"));

                string version = pageclass.CurrVersion;
                // Claiming 3.1 makes that offer the newest; put back in finally so later tests see
                // the real version.
                pageclass.CurrVersion = "3.1";
                try
                {
                    Closing(() => Menu(index, "在线升级").PerformClick());
                }
                finally
                {
                    pageclass.CurrVersion = version;
                }
                Assert.Equal(new[] { "已经是最新版本" }, Said);
            });
        }

        /// <summary>Posted fields: typed markup stays text in the posted XML and a radio group not drawn is left out; each
        /// option of a list keeps its own id.</summary>
        [Fact]
        public void PostedXmlKeepsTypedMarkupAndSkipsAnUndrawnRadioGroup()
        {
            interfaceinfo face = LoadXmlParse.GetInterfaceByXml("<interface id=\"f\"><edit id=\"addr\"/><rbtn id=\"way\"><mc1>自提</mc1></rbtn>" +
                "<cbox id=\"gift\"><opt id=\"G1\">杯</opt><opt id=\"g2\">伞</opt></cbox></interface>");
            Panel panel = new Panel();
            _TextBox addr = new _TextBox();
            addr.__Tag = "addr";
            // <, > and & must be posted as text; InnerText gives them back only if they were
            // escaped.
            addr.Text = "Road <3> & Co";
            panel.Controls.Add(addr);
            pageclass.appinfoid = "member";
            bool ok;
            XmlDocument post = new XmlDocument();
            post.LoadXml(LoadXmlParse.GetbrPostData(out ok, "http://a.example/x", face, panel.Controls));

            Assert.Equal("Road <3> & Co", post.SelectSingleNode("//f/addr").InnerText);
            // No control on the panel is drawn for way, so nothing is posted for it.
            Assert.Null(post.SelectSingleNode("//f/way"));
            // Ids are lower-cased: G1 comes back as g1.
            Assert.Equal(new[] { "g1", "g2" }, ((combobox)face.vbItemList[2]).listComboBoxContent.Cast<ComboBoxContent>().Select(c => c.strID));
        }

        /// <summary>The home's and 联系我们' left softkeys are their own (关闭, 发短信); drawn again (as after a rule scan), 联系我们'
        /// sends one SMS a press and stays; a screen its caller has closed is released.</summary>
        [Fact]
        public void LeftSoftkeyRunsItsOwnActionOnceAndClosedScreensAreReleased()
        {
            Started(index =>
            {
                Assert.Equal("关闭", index.Menu.MenuItems[0].Text);
                // The dialog Closing shut has been disposed by its caller.
                Assert.True(Closing(() => Drawn<_Button>(index, "b_contact").PerformClick()).IsDisposed);

                frmMain screen = new frmMain("contact", new System.Collections.Hashtable());
                screen.Show();
                // Drawn twice, as a rule scan draws it again; one press must still send one SMS,
                // not one for each drawing.
                screen.loadAppData("contact");
                screen.loadAppData("contact");
                Assert.Equal("发短信", screen.Menu.MenuItems[0].Text);
                screen.Menu.MenuItems[0].PerformClick();

                Assert.Equal(new[] { "sms\t13800138000\t我想咨询会员积分" }, File.ReadAllLines("device.log"));
                Assert.True(screen.Visible);
                screen.Close();
            });
        }

        /// <summary>A rule scan whose rule opens a message interface (SHOP codes: 关于本店) shows the message, from the main screen
        /// and from a second-level one; a rule that opens the browser (GD codes) carries the scanned value.</summary>
        [Fact]
        public void RuleActionsShowTheMessageAndCarryTheScannedValue()
        {
            Started(index =>
            {
                // The expected message is what frmShow makes of app member's about interface.
                string shop = LoadXmlParse.frmShow(((interfaceinfo)((appinfo)pageclass.hashapp["member"]).hashfaceinfo["about"]).vbItemList);
                Scan("SHOP01");
                // Null: a rule that shows a message opens no screen.
                Assert.Null(Closing(() => Drawn<_Button>(index, "b_order").PerformClick(), typeof(FormCodeIdentify)));
                Assert.Equal(new[] { shop }, Said);

                frmMain order = new frmMain("order", new System.Collections.Hashtable());
                Scan("SHOP02");
                Assert.Null(Closing(() => order.frmOther(All(order).OfType<_Button>().First(b => b.Text == "再扫一件"), EventArgs.Empty), typeof(FormCodeIdentify)));
                Assert.Equal(new[] { shop }, Said);

                Scan("GD1001");
                Closing(() => Drawn<_Button>(index, "b_order").PerformClick(), typeof(FormCodeIdentify));
                // ver= comes before the scanned g_no on the rule's address.
                Assert.Equal(new[] { "browser\thttp://www.sunnymart.example/wap/goods?ver=" + GetIMEI.GetIMEINumber() + "&g_no=GD1001" },
                    File.ReadAllLines("device.log").Where(l => l.StartsWith("browser")));
            });
        }

        /// <summary>A screen the gateway sent: a picture that cannot be had leaves the rest drawn, and a post that the gateway
        /// fails leaves the current app as it was.</summary>
        [Fact]
        public void RemoteScreenOutlivesAMissingPictureAndAFailedPost()
        {
            Started(index =>
            {
                string site = "http://appserver.example/apps/moinserver/company/c1001/";
                // Neither none.gif nor none.xml is served, so the picture and the post both fail.
                frmMain screen = new frmMain(LoadXmlParse.GetInterfaceByXml("<interface><pic><dz>" + site + "none.gif</dz></pic><label id=\"after\"><mc>图后</mc></label>" +
                    "<btn id=\"post\"><mc>提交</mc><ac id=\"1\"><dz>" + site + "none.xml</dz></ac></btn></interface>").vbItemList);
                Assert.Equal("图后", Drawn<_Label>(screen, "after").Text);

                screen.frmOther(Drawn<_Button>(screen, "post"), EventArgs.Empty);
                // member is the app that was current before the failed post.
                Assert.Equal("member", pageclass.appinfoid);
            });
        }
    }
}
