/*
 * Drives the program's forms directly through the Ui helpers, calling private handlers and reading
 * private fields. It checks that a viewer's collection entry reopens from CodeHistory with equal
 * values. It also checks that FormSet settings are read back by AppSet.LoadSet, that the viewers
 * scroll, and that an SM draft reaches the device log. Tests that change the current directory or
 * write a settings file restore or delete them in finally blocks.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;
using static obdato.Tests.Ui;

namespace obdato.Tests
{
    public class FormsTests
    {
        // The viewer's 保存至我的收藏 line is listed by CodeHistory and reopens the same viewer with the same code.
        private static void CollectedAndReopened(Form viewer, object code, string listed, params string[] props)
        {
            // A fresh temporary folder becomes the current directory, so each call starts without
            // files left by earlier calls; the finally block restores the directory and removes
            // the folder.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(dir);
            try
            {
                Closing(() => Call(viewer, "menuCOLLECTION_Click", null, EventArgs.Empty));
                CodeHistory history = new CodeHistory("");
                Call(history, "GetCollection");
                Assert.Equal(listed, ((ListView)Field(history, "pan_CODELOG")).Items[0].Text);
                // Opening the first stored code must give a form of the viewer's own type, whose
                // sCode holds equal values for every property named.
                Form reopened = Closing(() => Call(history, "ChangePage", ((ArrayList)Field(history, "codes"))[0]));
                Assert.IsType(viewer.GetType(), reopened);
                object back = Field(reopened, "sCode");
                foreach (string p in props)
                    Assert.Equal(code.GetType().GetProperty(p).GetValue(code), back.GetType().GetProperty(p).GetValue(back));
            }
            finally
            {
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void MailTxtAndSmsCollectionsReadBackByHistory()
        {
            // The values hold ;, CR LF and %, so the equality checks show these characters survive
            // being stored and read back.
            CodeMail mail = new CodeMail { TO = "li@a.cn", SUB = "会议;通知", TXT = "九点\r\n100%" };
            // The listed text is a kind label, an underscore, then the address, subject or
            // business name.
            CollectedAndReopened(new QRCodeMail(mail), mail, "邮件_li@a.cn", "TO", "SUB", "TXT");
            CodeTxt txt = new CodeTxt { SUB = "春晓", TXT = "春眠不觉晓;\r\n处处闻啼鸟" };
            CollectedAndReopened(new QRCodeTxt(txt), txt, "文本_春晓", "SUB", "TXT");
            CodeSms sms = new CodeSms { BN = "天气", INTR = "3元/月", DG = "TQ", SID = "10086", ST = "10086,4008001234P2" };
            CollectedAndReopened(new QRCodeSms(sms), sms, "短信业务_天气", "BN", "INTR", "DG", "SID", "ST");
        }

        [Fact]
        public void SettingsSavedAreLoadedAtStart()
        {
            // ShowCartoon is set before Load so the form starts with it true; the save then stores
            // it along with the three controls changed below.
            AppSet.ShowCartoon = true;
            FormSet form = new FormSet();
            Call(form, "FormSet_Load", null, EventArgs.Empty);
            ((CheckBox)Field(form, "chk_AUTO")).Checked = false;
            ((TrackBar)Field(form, "trackVOLUME")).Value = 4;
            ((CheckBox)Field(form, "chk_SCROLL")).Checked = false;
            Call(form, "menuSAVE_Click", null, EventArgs.Empty);
            // Overwriting the values in memory before LoadSet shows that the asserted values come
            // from the saved file.
            AppSet.AutoIdentify = true;
            AppSet.ShowCartoon = false;
            AppSet.VolumeValue = 0;
            AppSet.ScreenScroll = 0;
            try
            {
                AppSet.LoadSet();
                Assert.False(AppSet.AutoIdentify);
                Assert.True(AppSet.ShowCartoon);
                Assert.Equal(4, AppSet.VolumeValue);
                // The unchecked chk_SCROLL is expected to read back as ScreenScroll 1.
                Assert.Equal(1, AppSet.ScreenScroll);
            }
            finally
            {
                // Removes the settings file so the saved values do not carry into other tests.
                File.Delete(GetFilePath.INI_FILE_NAME);
            }
        }

        [Fact]
        public void WapAndIvrWideContentScrollsTwentyPixelsAUnit()
        {
            // 72 characters make the content wider than the viewer, so its horizontal bar has
            // somewhere to move.
            string wide = new string('x', 72);
            Form[] viewers = { new QRCodeWap(new CodeWap { BN = "天气", INTR = wide, COD = "tq" }), new QRCodeIvr(new CodeIvr { BN = "天气", INTR = wide, IVR = "12580" }) };
            foreach (Form viewer in viewers)
            {
                viewer.Show();
                ((HScrollBar)Field(viewer, viewer is QRCodeWap ? "hScrollBar1" : "hScrollBar2")).Value = 1;
                // With the bar at 1, the content label moves one 20-pixel unit left from 3, to
                // -17.
                Assert.Equal(3 - 20, ((Label)Field(viewer, "lbl_CONTENT")).Left);
                viewer.Dispose();
            }
        }

        // A card longer than the screen: the row that starts the second screen shows there, its caption beside it;
        // an arrow key on the form itself (no field focused) is taken without an error.
        [Fact]
        public void CardScrollsWholeRowsAndTakesArrowKeysOnTheForm()
        {
            // Five TEL numbers and every field filled make the card taller than one screen.
            QRCodeCard card = new QRCodeCard(new CodeCard { N = "张三", TIL = "经理", DIV = "销售部", COR = "阳光", ADR = "阳光路1号", ZIP = "100020",
                TEL = "010-1,010-2,010-3,010-4,010-5", M = "13800138000", FAX = "010-6", EM = "zs@a.cn", URL = "http://a.cn" });
            card.Show();
            // The form itself is the sender, as when no text box has focus, and the call must not
            // throw.
            Call(card, "QRCodeCard_KeyDown", card, new KeyEventArgs(Keys.Down));
            TextBox mobile = (TextBox)Field(card, "txt_M");
            ((VScrollBar)Field(card, "vScrollBar1")).Value = 1;
            Assert.True(mobile.Visible);
            // After one unit of scrolling the mobile row starts the second screen: its box is
            // visible and its caption sits 3 pixels lower.
            Assert.Equal(mobile.Top + 3, ((Label)Field(card, "lbl_M")).Top);
            card.Dispose();
        }

        [Fact]
        public void SmDraftGoesToTheChosenRecipient()
        {
            InNewFolder(() =>
            {
                QRCodeSM sm = new QRCodeSM(new CodeSM { SM = "10086", TXT = "CXYE" });
                sm.sub = false;
                Call(sm, "QRCodeSM_Load", null, EventArgs.Empty);
                ((TextBox)Field(sm, "txt_TITLE")).Text = "13800138000";
                Closing(() => Call(sm, "menuDRAFT_Click", null, EventArgs.Empty));
                // The expected tab-separated fields are sms_draft, the recipient, an empty field,
                // the text CXYE and 1.
                Assert.Equal(new[] { "sms_draft\t13800138000\t\tCXYE\t1" }, File.ReadAllLines("device.log"));
                // The only message expected is the notice that the draft was saved.
                Assert.Equal(new[] { "成功保存至草稿箱" }, Said);
            });
        }
    }
}
