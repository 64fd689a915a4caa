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
            CodeMail mail = new CodeMail { TO = "li@a.cn", SUB = "会议;通知", TXT = "九点\r\n100%" };
            CollectedAndReopened(new QRCodeMail(mail), mail, "邮件_li@a.cn", "TO", "SUB", "TXT");
            CodeTxt txt = new CodeTxt { SUB = "春晓", TXT = "春眠不觉晓;\r\n处处闻啼鸟" };
            CollectedAndReopened(new QRCodeTxt(txt), txt, "文本_春晓", "SUB", "TXT");
            CodeSms sms = new CodeSms { BN = "天气", INTR = "3元/月", DG = "TQ", SID = "10086", ST = "10086,4008001234P2" };
            CollectedAndReopened(new QRCodeSms(sms), sms, "短信业务_天气", "BN", "INTR", "DG", "SID", "ST");
        }

        [Fact]
        public void SettingsSavedAreLoadedAtStart()
        {
            AppSet.ShowCartoon = true;
            FormSet form = new FormSet();
            Call(form, "FormSet_Load", null, EventArgs.Empty);
            ((CheckBox)Field(form, "chk_AUTO")).Checked = false;
            ((TrackBar)Field(form, "trackVOLUME")).Value = 4;
            ((CheckBox)Field(form, "chk_SCROLL")).Checked = false;
            Call(form, "menuSAVE_Click", null, EventArgs.Empty);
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
                Assert.Equal(1, AppSet.ScreenScroll);
            }
            finally
            {
                File.Delete(GetFilePath.INI_FILE_NAME);
            }
        }
    }
}
