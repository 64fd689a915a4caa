/*
 * Shows an SMS-order code: the service name and introduction from a CodeSms, a link that sends the
 * order text DG to the number SID by SMS, and one clickable link per customer-service number in
 * ST. The number links are built at Load time below the lbl_PHONE label, and each dials its own
 * text through ClickPhone. Return, Exit, barcode recognition and save-to-collection work as in the
 * other code forms, except that this form's collection records are tagged 8.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;

using Microsoft.WindowsMobile.Telephony;

namespace obdato
{
    //此种类型的二维码主要显示的内容为：
    //业务名称
    //立即订购（发送订购短信DG至SID）
    //业务介绍
    //客服电话
    public class QRCodeSms : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private _LinkLabel link_VISIT;
        private _TextBox txt_CONTENT;
        private System.Windows.Forms.Label lbl_PHONE;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuGETCODE;
        private System.Windows.Forms.MenuItem menuCOLLECTION;
        private System.Windows.Forms.MenuItem menuBACK;
        private System.Windows.Forms.MenuItem menuRETURN;
        private _Panel panel2;
        private System.Windows.Forms.Label lbl_SMS;
        /// <summary>
        /// Set by the constructor and read by the Load handler and every action, so it must not be
        /// null.
        /// </summary>
        private CodeSms sCode;

        //是否点击条码识别，默认为false
        public bool ShowCodeIdentify = false;

        /// <summary>
        /// EntryPoint names the native function explicitly, and the strings are marshalled as
        /// UTF-16.
        /// </summary>
        [DllImport("AdLib.dll", EntryPoint = "SendSMSMsg", CharSet = CharSet.Unicode)]
        public static extern int SendSMSMsg(string ToMobile, string Txt);

        public QRCodeSms(CodeSms code)
        {
            sCode = code;
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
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
            this.lbl_SMS = new System.Windows.Forms.Label();
            this.panel2 = new obdato._Panel();
            this.link_VISIT = new obdato._LinkLabel();
            this.txt_CONTENT = new obdato._TextBox();
            this.lbl_PHONE = new System.Windows.Forms.Label();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            this.mainMenu.MenuItems.Add(this.menuItem1);
            // 
            // menuRETURN
            // 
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
            // lbl_SMS
            // 
            this.lbl_SMS.Location = new System.Drawing.Point(3, 0);
            this.lbl_SMS.Size = new System.Drawing.Size(234, 22);
            // 
            // panel2
            // 
            this.panel2.__Name = "panel2";
            this.panel2.BackColor = System.Drawing.SystemColors.HotTrack;
            this.panel2.Location = new System.Drawing.Point(0, 23);
            this.panel2.Size = new System.Drawing.Size(240, 1);
            // 
            // link_VISIT
            // 
            this.link_VISIT.__Name = "link_VISIT";
            this.link_VISIT.__TabIndex = 0;
            this.link_VISIT.Location = new System.Drawing.Point(3, 26);
            this.link_VISIT.Size = new System.Drawing.Size(234, 17);
            this.link_VISIT.Text = "立即订购";
            this.link_VISIT.Click += new System.EventHandler(this.link_VISIT_Click);
            // 
            // txt_CONTENT
            // 
            this.txt_CONTENT.__Name = "txt_CONTENT";
            this.txt_CONTENT.Location = new System.Drawing.Point(3, 46);
            this.txt_CONTENT.Multiline = true;
            this.txt_CONTENT.ReadOnly = true;
            this.txt_CONTENT.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_CONTENT.Size = new System.Drawing.Size(234, 120);
            // 
            // lbl_PHONE
            // 
            this.lbl_PHONE.Location = new System.Drawing.Point(3, 170);
            this.lbl_PHONE.Size = new System.Drawing.Size(68, 17);
            this.lbl_PHONE.Text = "客服电话:";
            // 
            // QRCodeSms
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lbl_SMS);
            this.Controls.Add(this.link_VISIT);
            this.Controls.Add(this.txt_CONTENT);
            this.Controls.Add(this.lbl_PHONE);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeSms_Load);
        }
        #endregion

        private void QRCodeSms_Load(object sender, System.EventArgs e)
        {
            this.lbl_SMS.Text = sCode.BN;
            this.txt_CONTENT.Text = sCode.INTR;

            //如过客服号码为空，则不显示
            if (sCode.ST.Trim().Length == 0)
            {
                lbl_PHONE.Visible = false;
                return;
            }
            int i = 0;
            // Each comma-separated piece becomes a link 17 pixels below the previous one, starting
            // one row under lbl_PHONE at Y 170: the first lands at 187 and the second at 204. Tab
            // indexes start at 1, after link_VISIT's 0. Pieces are not trimmed here; ClickPhone
            // trims them when dialing.
            foreach (string s in sCode.ST.Split(','))
            {
                _LinkLabel l = new _LinkLabel();
                l.Location = new Point(3, this.lbl_PHONE.Location.Y + (i + 1) * 17);
                l.__Name = "link" + i;
                l.__TabIndex = i + 1;
                l.Size = new Size(223, 17);
                l.Text = s;
                l.Click += new EventHandler(ClickPhone);
                this.Controls.Add(l);
                i++;
            }
        }

        public void ClickPhone(object sender, EventArgs e)
        {
            try
            {
                Phone p = new Phone();
                // The link text is trimmed and uppercased so a p in either case becomes a comma
                // before dialing. For example, 12345p6 is dialed as 12345,6.
                p.Talk(((_LinkLabel)sender).Text.Trim().ToUpper().Replace("P", ","));
            }
            catch
            {
                MessageBox.Show("拨打电话失败");
            }
        }

        /// <summary>
        /// 发送订购短信
        /// </summary>
        private void link_VISIT_Click(object sender, System.EventArgs e)
        {
            try
            {
                // SID is the destination and DG the message body. The native return value is
                // ignored, so only an exception shows the failure message.
                SendSMSMsg(sCode.SID, sCode.DG);
            }
            catch
            {
                MessageBox.Show("短信发送失败");
            }
        }

        private void menuRETURN_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void menuBACK_Click(object sender, EventArgs e)
        {
            MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
            Application.Exit();
        }

        private void menuCODE_Click(object sender, EventArgs e)
        {
            //将ShowCodeIdentify设置为True
            this.ShowCodeIdentify = true;
            this.Close();
        }

        private void menuCOLLECTION_Click(object sender, EventArgs e)
        {
            try
            {
                // When conCount returns false, nothing is written and the user is told the
                // collection is limited to 50 records.
                if (ReplaceValue.conCount())
                {
                    StreamWriter stmW;
                    //判断我的收藏txt是否存在，如果存在则追加记录，如果
                    //不存在，新建一个txt
                    if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                    {
                        stmW = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    else
                    {
                        stmW = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    }

                    // The record starts with the tag 8, then BN:, INTR:, DG:, SID: and ST:
                    // sections, each value passed through replaceValue, written as a single line.
                    StringBuilder sb = new StringBuilder("8");
                    sb.Append("BN:").Append(ReplaceValue.replaceValue(sCode.BN));
                    sb.Append("INTR:").Append(ReplaceValue.replaceValue(sCode.INTR));
                    sb.Append("DG:").Append(ReplaceValue.replaceValue(sCode.DG));
                    sb.Append("SID:").Append(ReplaceValue.replaceValue(sCode.SID));
                    sb.Append("ST:").Append(ReplaceValue.replaceValue(sCode.ST));

                    try
                    {
                        stmW.WriteLine(sb.ToString());
                    }
                    finally
                    {
                        // Closing in finally releases the file handle even if WriteLine throws.
                        stmW.Close();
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
    }
}
