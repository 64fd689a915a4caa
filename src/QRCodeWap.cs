/*
 * Displays one CodeWap record in a form and acts on it. The Load handler stacks labels and links
 * from top to bottom, sizes the text labels with StrLength, adds one phone link per
 * comma-separated entry of ST, and collects in myAL the controls that scroll. The horizontal
 * scrollbar, shown only when the content label is wider than the form, shifts every control in
 * myAL by 20 pixels per step. The handlers open the browser through CreateProcess, send the record
 * with SendSMSMsg, dial with Phone.Talk, open QRCodeWapSave, or append the record to the
 * collection file when ReplaceValue.conCount allows it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Text;

using Microsoft.WindowsMobile.Telephony;
using System.Runtime.InteropServices;

namespace obdato
{
    //此种类型的二维码主要显示的内容为：
    //业务名称
    //业务介绍
    //网址：URL
    //查询电话
    public class QRCodeWap : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.HScrollBar hScrollBar1;
        private System.Windows.Forms.MainMenu mainMenu;
        /// <summary>
        /// Pixels moved per scrollbar unit. Load sets it to 20 only when the scrollbar is shown.
        /// </summary>
        private int iStep;

        /// <summary>
        /// Holds the controls that move sideways with the scrollbar. Load fills it, and any control
        /// left out stays in place while scrolling.
        /// </summary>
        private System.Collections.ArrayList myAL = new System.Collections.ArrayList();
        /// <summary>
        /// The scrollbar value already applied to the controls, so each ValueChanged moves them
        /// only by the difference from this value.
        /// </summary>
        private int iCurrScrollValue;
        private System.Windows.Forms.Label lbl_TITLE;
        private System.Windows.Forms.Label lbl_CONTENT;
        private _LinkLabel link_VISIT;
        private _LinkLabel link_SAVE;
        private _LinkLabel link_COMMEND;
        private System.Windows.Forms.Label lbl_PHONE;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuGETCODE;
        private System.Windows.Forms.MenuItem menuCOLLECTION;
        private System.Windows.Forms.MenuItem menuBACK;
        private System.Windows.Forms.MenuItem menuRETURN;
        private _LinkLabel link_WEB;
        private System.Windows.Forms.Label lbl_WEB;
        private _Panel panel2;
        private System.Windows.Forms.Label lbl_WAP;
        /// <summary>
        /// Native process start, used to launch iexplore.exe with a URL as its command line. Every
        /// other argument is passed as zero, and the callers ignore the result.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes,IntPtr lpThreadAttributes,int boolInheritHandles,int dwCreationFlags, IntPtr lpEnvironment,IntPtr lpszCurrentDir,IntPtr si,IntPtr pi);

        /// <summary>
        /// Native call used by link_COMMEND_Click to send the record text; the recipient argument
        /// is passed as an empty string.
        /// </summary>
        [DllImport("AdLib.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int SendSMSMsg(String ToMobile, String Txt);


        #region Windows Form Designer generated code
        /// <summary>
        /// Created only by the constructor that takes a CodeWap, so it stays null after the
        /// parameterless constructor.
        /// </summary>
        private Microsoft.WindowsMobile.PocketOutlook.OutlookSession outlookSession;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The null check covers forms built with the parameterless constructor, which
                // never creates outlookSession.
                if (this.outlookSession != null)
                    this.outlookSession.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuGETCODE = new System.Windows.Forms.MenuItem();
            this.menuCOLLECTION = new System.Windows.Forms.MenuItem();
            this.menuBACK = new System.Windows.Forms.MenuItem();
            this.lbl_TITLE = new System.Windows.Forms.Label();
            this.lbl_CONTENT = new System.Windows.Forms.Label();
            this.link_VISIT = new obdato._LinkLabel();
            this.link_SAVE = new obdato._LinkLabel();
            this.link_COMMEND = new obdato._LinkLabel();
            this.lbl_PHONE = new System.Windows.Forms.Label();
            this.link_WEB = new obdato._LinkLabel();
            this.lbl_WEB = new System.Windows.Forms.Label();
            this.panel2 = new obdato._Panel();
            this.lbl_WAP = new System.Windows.Forms.Label();
            this.hScrollBar1 = new System.Windows.Forms.HScrollBar();

            //
            // mainMenu
            //
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            this.mainMenu.MenuItems.Add(this.menuItem1);
            this.menuRETURN.Text = "返回";
            this.menuRETURN.Click += new System.EventHandler(this.menuRETURN_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuGETCODE);
            this.menuItem1.MenuItems.Add(this.menuCOLLECTION);
            this.menuItem1.MenuItems.Add(this.menuBACK);
            this.menuItem1.Text = "选项";
            // 
            // menuGETCODE
            // 
            this.menuGETCODE.Text = "条码识别";
            this.menuGETCODE.Click += new System.EventHandler(this.menuCODE_Click);
            // 
            // menuCOLLECTION
            // 
            this.menuCOLLECTION.Text = "保存至我的收藏";
            this.menuCOLLECTION.Click += new System.EventHandler(this.menuCOLLECTION_Click);
            // 
            // menuBACK
            // 
            this.menuBACK.Text = "退出";
            this.menuBACK.Click += new System.EventHandler(this.menuBACK_Click);
            // 
            // lbl_TITLE
            // 
            this.lbl_TITLE.Location = new System.Drawing.Point(3, 45);
            this.lbl_TITLE.Size = new System.Drawing.Size(234, 17);

            // 
            // lbl_CONTENT
            // 
            this.lbl_CONTENT.Location = new System.Drawing.Point(3, 62);
            this.lbl_CONTENT.Size = new System.Drawing.Size(234, 17);
            // 
            // link_VISIT
            // 
            this.link_VISIT.__Name = "link_VISIT";
            this.link_VISIT.__TabIndex = 100;
            this.link_VISIT.Location = new System.Drawing.Point(3, 102);
            this.link_VISIT.Size = new System.Drawing.Size(87, 22);
            this.link_VISIT.Text = "我要访问";
            this.link_VISIT.Click += new System.EventHandler(this.link_VISIT_Click);
            // 
            // link_SAVE
            // 
            this.link_SAVE.__Name = "link_SAVE";
            this.link_SAVE.__TabIndex = 101;
            this.link_SAVE.Location = new System.Drawing.Point(3, 124);
            this.link_SAVE.Size = new System.Drawing.Size(87, 22);
            this.link_SAVE.Text = "加入书签";
            this.link_SAVE.Click += new System.EventHandler(this.link_SAVE_Click);
            // 
            // link_COMMEND
            // 
            this.link_COMMEND.__Name = "link_COMMEND";
            this.link_COMMEND.__TabIndex = 102;
            this.link_COMMEND.Location = new System.Drawing.Point(3, 146);
            this.link_COMMEND.Size = new System.Drawing.Size(87, 22);
            this.link_COMMEND.Text = "我要推荐";
            this.link_COMMEND.Click += new System.EventHandler(this.link_COMMEND_Click);
            // 
            // lbl_PHONE
            // 
            this.lbl_PHONE.Location = new System.Drawing.Point(3, 168);
            this.lbl_PHONE.Size = new System.Drawing.Size(68, 17);
            this.lbl_PHONE.Text = "客服电话:";
            // 
            // link_WEB
            // 
            this.link_WEB.__Name = "link_WEB";
            this.link_WEB.__TabIndex = 103;
            this.link_WEB.Location = new System.Drawing.Point(57, 221);
            this.link_WEB.Size = new System.Drawing.Size(126, 20);
            this.link_WEB.Text = "www.vendor.example";
            this.link_WEB.Click += new System.EventHandler(this.link_WEB_Click);
            // 
            // lbl_WEB
            // 
            this.lbl_WEB.Location = new System.Drawing.Point(57, 204);
            this.lbl_WEB.Size = new System.Drawing.Size(163, 17);
            this.lbl_WEB.Text = "免费条码生成网站:";
            // 
            // panel2
            // 
            this.panel2.__Name = "panel2";
            this.panel2.BackColor = System.Drawing.SystemColors.HotTrack;
            this.panel2.Location = new System.Drawing.Point(0, 23);
            this.panel2.Size = new System.Drawing.Size(240, 1);
            // 
            // lbl_WAP
            // 
            this.lbl_WAP.Location = new System.Drawing.Point(3, 0);
            this.lbl_WAP.Size = new System.Drawing.Size(234, 22);
            // 
            // hScrollBar1
            // 
            this.hScrollBar1.Location = new System.Drawing.Point(4, 252);
            this.hScrollBar1.Size = new System.Drawing.Size(236, 13);
            this.hScrollBar1.ValueChanged += new System.EventHandler(this.hScrollBar1_ValueChanged);
            // 
            // QRCodeWap
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.hScrollBar1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lbl_WAP);
            this.Controls.Add(this.link_WEB);
            this.Controls.Add(this.lbl_WEB);
            this.Controls.Add(this.link_COMMEND);
            this.Controls.Add(this.link_SAVE);
            this.Controls.Add(this.link_VISIT);
            this.Controls.Add(this.lbl_PHONE);
            this.Controls.Add(this.lbl_CONTENT);
            this.Controls.Add(this.lbl_TITLE);

            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeWap_Load);
        }
        #endregion
        /// <summary>
        /// The record the form shows. Load calls string methods on its COD, INTR and ST, so these
        /// must not be null when the form loads.
        /// </summary>
        private CodeWap sCode = new CodeWap();


        /// <summary>
        /// Keeps the fresh CodeWap from the field initializer and creates no outlookSession.
        /// </summary>
        public QRCodeWap()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Stores the record to show; the labels are filled later by QRCodeWap_Load, not here.
        /// </summary>
        public QRCodeWap(CodeWap code)
        {
            sCode = code;
            InitializeComponent();
            outlookSession = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
        }
        private void QRCodeWap_Load(object sender, System.EventArgs e)
        {
            this.lbl_WAP.Text = sCode.BN;
            _LinkLabel tempObj;
            System.Drawing.Size psize = new Size();
            // 
            // lbl_TITLE
            //
            this.lbl_TITLE.Top = 25;
            this.myAL.Add(this.lbl_TITLE);
            // width and height are in/out arguments to StrLength. width must start at 0 because
            // StrLength only ever raises it, and height starts at 1 because StrLength adds one per
            // carriage return.
            int width = 0;
            int height = 1;
            // A COD containing http (case-sensitive) is shown as is. Any other COD is appended to
            // a fixed gateway URL.
            if (sCode.COD.IndexOf("http") >= 0)
                this.lbl_TITLE.Text = sCode.COD;
            else
                this.lbl_TITLE.Text = "http://gate.vendor.example/?mo=" + sCode.COD;

             StrLength(this.lbl_TITLE.Text.ToCharArray(), ref width, ref height);
            // Each text line is 17 pixels tall and each width unit is 8 pixels. A one-line title
            // of 40 ASCII characters gives 320 by 17; if 320 exceeds the form width the label is
            // 320 wide, otherwise it takes the form width.
            psize.Height = height * 17;
            width = width * 8;
            if (width > this.Width)
            {
                psize.Width = width;
            }
            else
            {
                psize.Width = this.Width;
            }
            this.lbl_TITLE.Size = psize;

            // Reset before measuring the content, because StrLength keeps any larger width already
            // in width.
            width = 0;
            height = 1;
            //
            //lbl_CONTENT
            //
            this.lbl_CONTENT.Top = lbl_TITLE.Location.Y + lbl_TITLE.Height;
            StrLength(sCode.INTR.ToCharArray(), ref width, ref height);
            this.myAL.Add(this.lbl_CONTENT);
            width = width * 8;
            if (width > this.Width)
            {
                psize.Width = width;
            }
            else
            {
                psize.Width = this.Width;
            }
           
            psize.Height = height * 17;
            this.lbl_CONTENT.Size = psize;
            this.lbl_CONTENT.Text = sCode.INTR;

            // i outlives the phone loop and ends as the number of phone links, which the top
            // computation below depends on. It stays 0 when ST is blank.
            int i = 0;
           
            // A blank ST hides the phone label and adds no links.
            if (sCode.ST.Trim().Length == 0)
            {
                this.lbl_PHONE.Visible = false;
            }
            else
            {
                this.lbl_PHONE.Top = lbl_CONTENT.Height + lbl_CONTENT.Location.Y + 25;
                this.myAL.Add(this.lbl_PHONE);

                // Each comma-separated entry becomes a link wired to ClickPhone, and it is added
                // to myAL so it scrolls.
                string[] sArray = sCode.ST.Split(',');
                for (int index = sArray.Length; i < index; i++)
                {
                    tempObj = new _LinkLabel();

                    // The first link sits 20 pixels below lbl_PHONE, and link i (for i of 1 or
                    // more) sits (i + 1) * 17 below it. With lbl_PHONE at Y 100, links 0, 1 and 2
                    // land at 120, 134 and 151.
                    if (i == 0)
                        tempObj.Location = new System.Drawing.Point(3, lbl_PHONE.Location.Y + ((i + 1) * 20));
                    else
                        tempObj.Location = new System.Drawing.Point(3, lbl_PHONE.Location.Y + ((i + 1) * 17));
                    tempObj.__Name = "link" + i;
                    tempObj.__TabIndex = i;
                    tempObj.Size = new System.Drawing.Size(223, 17);
                
                    tempObj.Text = sArray[i];
                    tempObj.Click += new System.EventHandler(ClickPhone);
                    this.Controls.Add(tempObj);
                    this.myAL.Add(tempObj);
                }
            }

            // The action links start 25 pixels below the content plus (number of phone links + 2)
            // * 17. Content ending at 100 with two phone links gives 100 + 25 + 68 = 193.
            int top = lbl_CONTENT.Height + lbl_CONTENT.Location.Y + 25 + ((i + 2) * 17);

            // A blank COD hides the visit and save links and places link_COMMEND directly at top.
            // In that branch none of the three links is added to myAL.
            if (sCode.COD.Trim().Length == 0)
            {
                link_VISIT.Visible = false;


                link_SAVE.Visible = false;

                link_COMMEND.Top = top;

            }
            else
            {
                link_VISIT.Top = top;
                

                // The save link goes 17 pixels under the visit link, and the recommend link 34
                // pixels under the save link.
                link_SAVE.Top = link_VISIT.Location.Y + 17;
           
                link_COMMEND.Top = link_SAVE.Location.Y + 34;

                myAL.Add( link_COMMEND);
                myAL.Add( link_VISIT);
                myAL.Add( link_SAVE);
            }

            // The website label and link follow link_COMMEND in both branches, so they always come
            // last.
            lbl_WEB.Top = link_COMMEND.Location.Y + 30;
            myAL.Add(lbl_WEB);


            link_WEB.Top = lbl_WEB.Location.Y + 17;
            myAL.Add( link_WEB);


            // Reset so the first scrollbar move is measured from the layout just built.
            iCurrScrollValue = 0;

            //
            //this.hScrollBar1
            //
            this.hScrollBar1.Visible = false;
            // Only a content label wider than the form shows the scrollbar; a wide title alone
            // does not.
            if (this.lbl_CONTENT.Width > this.Width)
            {
                this.hScrollBar1.Left = 0;
                this.hScrollBar1.Height = 10;
                this.hScrollBar1.Top = this.Height - 10;
                this.hScrollBar1.Width = this.Width;
                this.hScrollBar1.Visible = true;
                this.hScrollBar1.Value = 0;
                // Maximum is the overflow in 20-pixel steps, rounded up. An overflow of 260 gives
                // 13, and an overflow of 270 gives 13 + 1 = 14.
                int SubWidth = (this.lbl_CONTENT.Width - this.Width);
                this.hScrollBar1.Maximum = SubWidth / 20;
                if (SubWidth % 20 != 0)
                    this.hScrollBar1.Maximum = this.hScrollBar1.Maximum + 1;
                iStep = 20;
                // With LargeChange at 1, the highest value the user can reach equals Maximum.
                this.hScrollBar1.LargeChange = 1;
                this.hScrollBar1.SmallChange = 1;
            }
           
        }

        #region NLib 封装方法
        /// <summary>
        /// 获取字符串的长度,中文为2,英文为1
        /// </summary>
        /// <param name="str">需要判断的字符数组</param>
        /// <param name="MaxLen">str的最大长度</param>
        /// <param name="Height">Label高度根据此值来进行递增</param>
        private int StrLength(char[] str, ref int MaxLen, ref int Height)
        {
            // Returns the total width of str and raises MaxLen to the width of its widest line.
            // Chars 0 to 127 count 1 and all others count 2. A carriage return adds 1 to Height
            // and starts a new line, but still counts 1 toward the total. For a, b, one non-ASCII
            // char, \r, x: the total is 6, MaxLen becomes 4, and Height rises by 1. A lone \n
            // counts as width and starts no line.
            int Result = 0;
            int Count = 0;
            int OneLineCount = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] <= 127 && str[i] >= 0)
                    Count = 1;
                else
                    Count = 2;
                Result += Count;
                if (str[i] == '\r')
                {
                    Height = Height + 1;
                    OneLineCount = 0;
                }
                else
                {
                    OneLineCount += Count;
                    if (OneLineCount > MaxLen)
                        MaxLen = OneLineCount;
                }
            }

            return Result;
        }
        #endregion

        public void ClickPhone(Object sender, System.EventArgs e)
        {
            try
            {
                Phone phone = new Phone();
                // The link text is trimmed and upper-cased, and every P becomes a comma before
                // dialing. Any failure, including one from the Phone constructor, shows a message
                // instead of throwing.
                string PhoneStr = ((_LinkLabel)sender).Text.Trim().ToUpper().Replace("P",",");
                phone.Talk(PhoneStr);
            }
            catch
            {
                MessageBox.Show("拨打电话失败");
            }
        }





        private void link_VISIT_Click(object sender, System.EventArgs e)
        {
            string path = "";

            // A COD containing http is opened as is. Otherwise the gateway URL gets COD, followed
            // by the value of GetIMEI.GetIMEINumber as its ver parameter.
            if (sCode.COD.IndexOf("http") >= 0)
            {
                path = sCode.COD;
            }
            else
            {
                path = "http://gate.vendor.example/?mo=" + sCode.COD+"&ver=";
                path += GetIMEI.GetIMEINumber();
            }
            // The URL is passed as the command line of iexplore.exe, and the return value is
            // ignored.
            CreateProcess("iexplore.exe", path,IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        private void link_COMMEND_Click(object sender, System.EventArgs e)
        {
            try
            {
                // A text part is added only for each non-blank field, in a fixed order, separated
                // by semicolons and ended by a closing character.
                StringBuilder strContent = new StringBuilder();
                strContent.Append("业务名称:").Append(sCode.BN.Trim());
                if (sCode.INTR.Trim().Length != 0)
                    strContent.Append(";业务介绍:").Append(sCode.INTR.Trim());
                if (sCode.COD.Trim().Length != 0)
                {
                   
                    // Here the http test is made on the lower-cased COD, and no ver parameter is
                    // added.
                    strContent.Append(";网址:").Append(sCode.COD.Trim().ToLower().IndexOf("http")<0 ? "http://gate.vendor.example/?mo=" + sCode.COD.Trim() : sCode.COD.Trim());
                }
                if (sCode.ST.Trim().Length != 0)
                    strContent.Append(";客服电话:").Append(sCode.ST.Trim());

                strContent.Append("。");
                // The inner catch reports a failed send; the outer catch reports failures while
                // the text is built, such as a null field.
                try
                {
                    SendSMSMsg("", strContent.ToString());
                }
                catch
                {
                    MessageBox.Show("短信发送失败");
                }
            }
            catch
            {
                MessageBox.Show("发送短信失败");
            }
        }

        private void menuRETURN_Click(object sender, System.EventArgs e)
        {

            // Closes only this form; the application keeps running.
            Close();
        }
        private void menuBACK_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("感谢使用moin！\r\nhttp://www.vendor.example");
            // Exits the whole application once the message box is dismissed.
            Application.Exit();
        }
        /// <summary>
        /// Set by menuCODE_Click just before Close, and still readable on the instance after the
        /// form closes.
        /// </summary>
        public bool ShowCodeIdentify = false;
        private void menuCODE_Click(object sender, System.EventArgs e)
        {
            ShowCodeIdentify = true;
            Close();
        }
        private void link_SAVE_Click(object sender, System.EventArgs e)
        {
            CodeWap lcode = new CodeWap();
            if (sCode.COD.IndexOf("http") >= 0)
            {
                lcode.COD = sCode.COD;
            }
            else
            {
                // The copy's COD is the full URL including the ver parameter, so QRCodeWapSave
                // receives the same address link_VISIT_Click would open. sCode itself is left
                // unchanged.
                lcode.COD ="http://gate.vendor.example/?mo=" + sCode.COD + "&ver=" + GetIMEI.GetIMEINumber();
            }
            lcode.BN = sCode.BN;
            lcode.INTR = sCode.INTR;
            lcode.ST = sCode.ST;
            QRCodeWapSave m_wapsave = new QRCodeWapSave(lcode);
            // ShowDialog blocks until the save form closes; the form is disposed after that.
            m_wapsave.ShowDialog();
            m_wapsave.Dispose();

        }

        private void menuCOLLECTION_Click(object sender, System.EventArgs e)
        {
            try
            {
                // conCount refuses once the collection file splits into more than 50
                // newline-separated pieces, and it seeds a missing file before this method appends
                // to it.
                if (ReplaceValue.conCount())
                {
                    StreamWriter sw;
                    if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                        sw = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    else
                        sw = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
 
                     // A record is one line: the literal 7, then BN:, INTR:, COD: and ST:, each
                     // followed by its field escaped by replaceValue and ending in a semicolon. BN
                     // A, COD x, and empty INTR and ST give 7BN:A;INTR:;COD:x;ST:;.
                     StringBuilder sb = new StringBuilder("7");
                    //
                     sb.Append("BN:").Append(ReplaceValue.replaceValue(this.sCode.BN));
                     sb.Append("INTR:").Append(ReplaceValue.replaceValue(this.sCode.INTR));
                     sb.Append("COD:").Append(ReplaceValue.replaceValue(this.sCode.COD));
                     sb.Append("ST:").Append(ReplaceValue.replaceValue(this.sCode.ST));
                   
                     // The finally closes the writer even if WriteLine throws; the outer catch
                     // then shows the failure message.
                     try
                     {
                         sw.WriteLine(sb.ToString());
                     }
                     finally
                     {
                         sw.Close();
                     }

                    MessageBox.Show("保存收藏成功！");
                }
                else
                {
                    MessageBox.Show("我的收藏最多保存50条记录，请删除部分条码记录！");
                }
            }
            catch
            {
                MessageBox.Show("保存收藏失败！");
            }
        }

        private void link_WEB_Click(object sender, System.EventArgs e)
        {
            // Opens a fixed site in iexplore.exe; any exception shows its message.
            try
            {
                string path = "http://wap.vendor.example";
                CreateProcess("iexplore.exe", path,IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void hScrollBar1_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.hScrollBar1.Visible)
            {
                foreach (Control lblobj in myAL)
                {
                    // Every control moves left by the change in value times iStep. Going from 0 to
                    // 3 moves each control 60 pixels left, and going back to 1 moves it 40 pixels
                    // right.
                    lblobj.Left = lblobj.Left - ((this.hScrollBar1.Value - iCurrScrollValue) * iStep);
                }

                iCurrScrollValue = this.hScrollBar1.Value;
            }
        }
    }

}
