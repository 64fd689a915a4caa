/*
 * Shows a decoded business card from a CodeCard object as a read-only form. Load hides blank
 * fields, moves later rows up to close the gaps, and adds extra rows for comma-separated phone,
 * mobile, fax and email values. Every control that scrolling moves goes into myAL. Focusable boxes
 * go into focusAL with consecutive __TabIndex values, which the Up/Down key handler steps through.
 * Focusing a field opens a detail panel or a context menu that dials, mails, browses or bookmarks.
 * Main menu commands save the card to Outlook contacts, append it to a collection file, or send it
 * as an SMS.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.Configuration;

namespace obdato
{
    /// <summary>
    /// The form holds per-instance layout state (tagindex, iCurrScrollValue, the three lists). It
    /// is filled once in Load, so the card data must be set before the form is shown.
    /// </summary>
    public class QRCodeCard : Form
    {
        /// <summary>
        /// Native process launcher. menuItemWeb_Click passes the browser image name and uses the
        /// URL as the command line. It passes zero for every pointer argument and ignores the
        /// return value.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes,
            int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, IntPtr lpszCurrentDir, IntPtr si, IntPtr pi);
        public struct MAILCOMPOSEFIELDS
        {
            public Int64 cbSize;
            public Int64 dwFlags;
            public string pszTo;
            public string pszCc;
            public string pszBcc;
            public string pszSubject;
            public string pszBody;
            public string pszAttachments;
            public Int32 cAttachments;
            public string pszAccount;
            public string pszMsgClass;
        }

        private const Int64 MCF_ACCOUNT_IS_NAME = 0x00000001;


        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SendMMSMsg(String ToMobile, String pTitle, String Txt);

        /// <summary>
        /// Native SMS sender. menuEMAIL_Click calls it with an empty recipient and the assembled
        /// card text.
        /// </summary>
        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SendSMSMsg(String ToMobile, String Txt);

        /// <summary>
        /// Native mail sender. menuItemMail_Click passes the chosen address, empty title and body,
        /// and the name of the first Outlook email account.
        /// </summary>
        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        public static extern Int32 SendMail(String ToMobile, String title, String Txt, String strAccount);

        /// <summary>
        /// Every control that vScrollBar1_ValueChanged shifts vertically. Load fills it with the
        /// static labels, boxes and pictures, plus every row it creates for extra comma-separated
        /// values.
        /// </summary>
        private System.Collections.ArrayList myAL = new System.Collections.ArrayList();
        /// <summary>
        /// Text boxes that Up/Down navigation can reach. Each one gets a distinct consecutive
        /// __TabIndex in Load, in top-to-bottom order.
        /// </summary>
        private System.Collections.ArrayList focusAL = new System.Collections.ArrayList();
        /// <summary>
        /// Controls that scrolling pushed above y=25 (under the title line) and that were made
        /// invisible because of it. They are made visible again when a later scroll brings them
        /// back down.
        /// </summary>
        private System.Collections.ArrayList hideAL = new System.Collections.ArrayList();
        /// <summary>
        /// The last __TabIndex handed out. txt_N keeps 1, and each shown field or extra row takes
        /// the next number.
        /// </summary>
        private int tagindex = 1;

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;
        private VScrollBar vScrollBar1;
        /// <summary>
        /// Pixel offset for each non-zero scroll value v, stored at index v-1. Every control in
        /// myAL is moved up by this amount.
        /// </summary>
        private int[] iScrollHeight;
        /// <summary>
        /// The scroll value whose offset is currently applied. ValueChanged uses it to undo the old
        /// offset before applying the new one.
        /// </summary>
        private int iCurrScrollValue;
        /// <summary>
        /// Placed at x=-100, outside the client area. Focusing it takes focus away from the visible
        /// fields.
        /// </summary>
        private _TextBox txt_focus;
        private Label label1;
        private Label label2;
        private _TextBox txt_TIL;
        private Label label3;
        private _TextBox txt_DIV;
        private Label label4;
        private _TextBox txt_COR;
        private Label label5;
        private _TextBox txt_ZIPADR;
        private Label lbl_TEL;
        private Label lbl_M;
        private Label lbl_FAX;
        private Label lbl_EM;
        private MenuItem menuItem1;
        private MenuItem menuLIST;
        private MenuItem menuGETQR;
        private MenuItem menuCOLLECTION;
        private MenuItem menuEMAIL;
        private MenuItem menuBREAK;
        private MenuItem menuRETURN;
        private Label label11;
        /// <summary>
        /// Overlay holding the read-only surname and given-name boxes (txtN, txtName). It becomes
        /// visible when txt_N gets focus.
        /// </summary>
        private _Panel pan_NAME;
        private Label label12;
        private _TextBox txtN;
        private _TextBox txtName;
        private Label label13;
        /// <summary>
        /// Overlay holding the separate zip (txt_ZIP) and area (txt_ADR) boxes. txt_N_GotFocus
        /// shows it at y=25 when txt_ZIPADR gets focus.
        /// </summary>
        private _Panel pan_ADR;
        private _TextBox txt_ADR;
        private Label label14;
        private _TextBox txt_ZIP;
        private Label label15;
        private _TextBox txt_N;
        private _PictureBox pic_URL;
        private _PictureBox pic_EM;
        private _PictureBox pic_M;
        private _PictureBox pic_TEL;
        private _Panel panel1;
        private Label lbl_TITLE;
        private _Panel panel2;
        private _Panel panel3;
        private _TextBox txt_URL;
        private _TextBox txt_TEL;
        private _TextBox txt_M;
        private _TextBox txt_FAX;
        private _TextBox txt_EM;
        private ContextMenu conMenuPhone;
        private MenuItem menuItemPhone;
        private ContextMenu conMenuEMail;
        private MenuItem menuItemMail;
        private ContextMenu conMenuWeb;
        private MenuItem menuItemWeb;
        private MenuItem menuItemWBook;
        /// <summary>
        /// The card being shown. Only the one-argument constructor sets it. Load, the save commands
        /// and the SMS text read its string fields (N, TIL, DIV, COR, ADR, ZIP, TEL, M, FAX, EM,
        /// URL) directly.
        /// </summary>
        private obdato.CodeCard code;
        /// <summary>
        /// The trimmed number captured by ClickPhone, dialled later by menuItem2_Click.
        /// </summary>
        private string phoneno = "";
        /// <summary>
        /// The trimmed address captured by txt_EM_KeyDown, used later by menuItemMail_Click.
        /// </summary>
        private string email = "";

        /// <summary>
        /// Outlook session used to add contacts and look up email accounts. The one-argument
        /// constructor creates it and Dispose releases it.
        /// </summary>
        private OutlookSession outlookSession;
        /// <summary>
        /// Set to true only by menuGETQR_Click, just before the form closes. It records that the
        /// form was closed through that command rather than through the return or exit commands.
        /// </summary>
        public bool ShowCodeIdentify;

        /// <summary>
        /// Releases the Outlook session and the component container on explicit disposal, then lets
        /// the base Form clean up its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (outlookSession != null)
                    outlookSession.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed layout. Rows sit 25 pixels apart, from txt_N at y=27 to txt_URL at
        /// y=279. The detail panels start hidden. Most text boxes share QRCodeCard_KeyDown for
        /// Up/Down and txt_N_GotFocus for focus. The phone, mobile, email and URL boxes also get
        /// KeyUp handlers that open their context menus.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuLIST = new System.Windows.Forms.MenuItem();
            this.menuGETQR = new System.Windows.Forms.MenuItem();
            this.menuCOLLECTION = new System.Windows.Forms.MenuItem();
            this.menuEMAIL = new System.Windows.Forms.MenuItem();
            this.menuBREAK = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lbl_TEL = new System.Windows.Forms.Label();
            this.lbl_M = new System.Windows.Forms.Label();
            this.lbl_FAX = new System.Windows.Forms.Label();
            this.lbl_EM = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.lbl_TITLE = new System.Windows.Forms.Label();
            this.conMenuPhone = new System.Windows.Forms.ContextMenu();
            this.menuItemPhone = new System.Windows.Forms.MenuItem();
            this.conMenuEMail = new System.Windows.Forms.ContextMenu();
            this.menuItemMail = new System.Windows.Forms.MenuItem();
            this.conMenuWeb = new System.Windows.Forms.ContextMenu();
            this.menuItemWeb = new System.Windows.Forms.MenuItem();
            this.menuItemWBook = new System.Windows.Forms.MenuItem();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.txt_focus = new _TextBox();
            this.pan_NAME = new _Panel();
            this.txtName = new _TextBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtN = new _TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.panel2 = new _Panel();
            this.pan_ADR = new _Panel();
            this.txt_ADR = new _TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.txt_ZIP = new _TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.panel3 = new _Panel();
            this.txt_EM = new _TextBox();
            this.txt_FAX = new _TextBox();
            this.txt_M = new _TextBox();
            this.txt_TEL = new _TextBox();
            this.txt_URL = new _TextBox();
            this.txt_ZIPADR = new _TextBox();
            this.txt_COR = new _TextBox();
            this.txt_DIV = new _TextBox();
            this.txt_TIL = new _TextBox();
            this.txt_N = new _TextBox();
            this.pic_URL = new _PictureBox();
            this.pic_EM = new _PictureBox();
            this.pic_M = new _PictureBox();
            this.pic_TEL = new _PictureBox();
            this.panel1 = new _Panel();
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
            this.menuItem1.MenuItems.Add(this.menuLIST);
            this.menuItem1.MenuItems.Add(this.menuGETQR);
            this.menuItem1.MenuItems.Add(this.menuCOLLECTION);
            this.menuItem1.MenuItems.Add(this.menuEMAIL);
            this.menuItem1.MenuItems.Add(this.menuBREAK);
            this.menuItem1.Text = "选项";
            // 
            // menuLIST
            // 
            this.menuLIST.Text = "保存至通讯录";
            this.menuLIST.Click += new System.EventHandler(this.menuLIST_Click);
            // 
            // menuGETQR
            // 
            this.menuGETQR.Text = "条码识别";
            this.menuGETQR.Click += new System.EventHandler(this.menuGETQR_Click);
            // 
            // menuCOLLECTION
            // 
            this.menuCOLLECTION.Text = "保存至我的收藏";
            this.menuCOLLECTION.Click += new System.EventHandler(this.menuCOLLECTION_Click);
            // 
            // menuEMAIL
            // 
            this.menuEMAIL.Text = "作为短信发送";
            this.menuEMAIL.Click += new System.EventHandler(this.menuEMAIL_Click);
            // 
            // menuBREAK
            // 
            this.menuBREAK.Text = "退出";
            this.menuBREAK.Click += new System.EventHandler(this.menuBREAK_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(44, 30);
            this.label1.Size = new System.Drawing.Size(33, 18);
            this.label1.Text = "姓名:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(44, 55);
            this.label2.Size = new System.Drawing.Size(33, 18);
            this.label2.Text = "职务:";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(44, 80);
            this.label3.Size = new System.Drawing.Size(33, 18);
            this.label3.Text = "部门:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(44, 105);
            this.label4.Size = new System.Drawing.Size(33, 18);
            this.label4.Text = "公司:";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(44, 130);
            this.label5.Size = new System.Drawing.Size(33, 18);
            this.label5.Text = "地址:";
            // 
            // lbl_TEL
            // 
            this.lbl_TEL.Location = new System.Drawing.Point(20, 182);
            this.lbl_TEL.Size = new System.Drawing.Size(66, 18);
            this.lbl_TEL.Text = "固定电话:";
            // 
            // lbl_M
            // 
            this.lbl_M.Location = new System.Drawing.Point(20, 207);
            this.lbl_M.Size = new System.Drawing.Size(66, 18);
            this.lbl_M.Text = "移动电话:";
            // 
            // lbl_FAX
            // 
            this.lbl_FAX.Location = new System.Drawing.Point(43, 232);
            this.lbl_FAX.Size = new System.Drawing.Size(33, 18);
            this.lbl_FAX.Text = "传真:";
            // 
            // lbl_EM
            // 
            this.lbl_EM.Location = new System.Drawing.Point(20, 257);
            this.lbl_EM.Size = new System.Drawing.Size(66, 18);
            this.lbl_EM.Text = "电子邮件:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(43, 282);
            this.label11.Size = new System.Drawing.Size(33, 18);
            this.label11.Text = "网址:";
            // 
            // lbl_TITLE
            // 
            this.lbl_TITLE.Location = new System.Drawing.Point(10, 2);
            this.lbl_TITLE.Size = new System.Drawing.Size(207, 20);
            // 
            // conMenuPhone
            // 
            this.conMenuPhone.MenuItems.Add(this.menuItemPhone);
            // 
            // menuItemPhone
            // 
            this.menuItemPhone.Text = "拨打电话";
            this.menuItemPhone.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // conMenuEMail
            // 
            this.conMenuEMail.MenuItems.Add(this.menuItemMail);
            // 
            // menuItemMail
            // 
            this.menuItemMail.Text = "发送电子邮件";
            this.menuItemMail.Click += new System.EventHandler(this.menuItemMail_Click);
            // 
            // conMenuWeb
            // 
            this.conMenuWeb.MenuItems.Add(this.menuItemWeb);
            this.conMenuWeb.MenuItems.Add(this.menuItemWBook);
            // 
            // menuItemWeb
            // 
            this.menuItemWeb.Text = "访问网址";
            this.menuItemWeb.Click += new System.EventHandler(this.menuItemWeb_Click);
            // 
            // menuItemWBook
            // 
            this.menuItemWBook.Text = "添加该网址至书签";
            this.menuItemWBook.Click += new System.EventHandler(this.menuItemWBook_Click);
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(229, 0);
            this.vScrollBar1.Size = new System.Drawing.Size(10, 268);
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
            // 
            // txt_focus
            // 
            this.txt_focus.__TabIndex = 10;
            this.txt_focus.Location = new System.Drawing.Point(-100, 300);
            this.txt_focus.Size = new System.Drawing.Size(100, 20);
            this.txt_focus.Text = "txt_focus";
            // 
            // pan_NAME
            // 
            this.pan_NAME.__Name = "pan_NAME";
            this.pan_NAME.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.pan_NAME.Controls.Add(this.txtName);
            this.pan_NAME.Controls.Add(this.label13);
            this.pan_NAME.Controls.Add(this.txtN);
            this.pan_NAME.Controls.Add(this.label12);
            this.pan_NAME.Controls.Add(this.panel2);
            this.pan_NAME.Location = new System.Drawing.Point(12, 31);
            this.pan_NAME.Size = new System.Drawing.Size(205, 71);
            this.pan_NAME.Visible = false;
            // 
            // txtName
            // 
            this.txtName.__Name = "txtName";
            this.txtName.__TabIndex = 3;
            this.txtName.Location = new System.Drawing.Point(63, 34);
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(135, 21);
            // 
            // label13
            // 
            this.label13.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label13.Location = new System.Drawing.Point(28, 37);
            this.label13.Size = new System.Drawing.Size(49, 20);
            this.label13.Text = "名字:";
            // 
            // txtN
            // 
            this.txtN.__Name = "txtN";
            this.txtN.__TabIndex = 0;
            this.txtN.Location = new System.Drawing.Point(63, 7);
            this.txtN.ReadOnly = true;
            this.txtN.Size = new System.Drawing.Size(135, 21);
            // 
            // label12
            // 
            this.label12.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.label12.Location = new System.Drawing.Point(28, 10);
            this.label12.Size = new System.Drawing.Size(49, 20);
            this.label12.Text = "姓氏:";
            // 
            // panel2
            // 
            this.panel2.__Name = "panel2";
            this.panel2.Location = new System.Drawing.Point(1, 1);
            this.panel2.Size = new System.Drawing.Size(203, 69);
            // 
            // pan_ADR
            // 
            this.pan_ADR.__Name = "pan_ADR";
            this.pan_ADR.BackColor = System.Drawing.SystemColors.HotTrack;
            this.pan_ADR.Controls.Add(this.txt_ADR);
            this.pan_ADR.Controls.Add(this.label14);
            this.pan_ADR.Controls.Add(this.txt_ZIP);
            this.pan_ADR.Controls.Add(this.label15);
            this.pan_ADR.Controls.Add(this.panel3);
            this.pan_ADR.Location = new System.Drawing.Point(13, 108);
            this.pan_ADR.Size = new System.Drawing.Size(205, 106);
            this.pan_ADR.Visible = false;
            // 
            // txt_ADR
            // 
            this.txt_ADR.__Name = "txt_ADR";
            this.txt_ADR.__TabIndex = 3;
            this.txt_ADR.Location = new System.Drawing.Point(68, 34);
            this.txt_ADR.Multiline = true;
            this.txt_ADR.ReadOnly = true;
            this.txt_ADR.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_ADR.Size = new System.Drawing.Size(131, 62);
            this.txt_ADR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // label14
            // 
            this.label14.BackColor = System.Drawing.SystemColors.HighlightText;
            this.label14.Location = new System.Drawing.Point(4, 37);
            this.label14.Size = new System.Drawing.Size(63, 20);
            this.label14.Text = "地　　区:";
            // 
            // txt_ZIP
            // 
            this.txt_ZIP.__Name = "txt_ZIP";
            this.txt_ZIP.__TabIndex = 1;
            this.txt_ZIP.Location = new System.Drawing.Point(68, 7);
            this.txt_ZIP.ReadOnly = true;
            this.txt_ZIP.Size = new System.Drawing.Size(131, 21);
            // 
            // label15
            // 
            this.label15.BackColor = System.Drawing.SystemColors.HighlightText;
            this.label15.Location = new System.Drawing.Point(5, 11);
            this.label15.Size = new System.Drawing.Size(64, 20);
            this.label15.Text = "邮政编码:";
            // 
            // panel3
            // 
            this.panel3.__Name = "panel3";
            this.panel3.Location = new System.Drawing.Point(1, 1);
            this.panel3.Size = new System.Drawing.Size(203, 104);
            // 
            // txt_EM
            // 
            this.txt_EM.__Name = "txt_EM";
            this.txt_EM.__TabIndex = 29;
            this.txt_EM.Location = new System.Drawing.Point(76, 254);
            this.txt_EM.ReadOnly = true;
            this.txt_EM.Size = new System.Drawing.Size(150, 21);
            this.txt_EM.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_EM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            this.txt_EM.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txt_EM_KeyDown);
            // 
            // txt_FAX
            // 
            this.txt_FAX.__Name = "txt_FAX";
            this.txt_FAX.__TabIndex = 29;
            this.txt_FAX.Location = new System.Drawing.Point(76, 229);
            this.txt_FAX.ReadOnly = true;
            this.txt_FAX.Size = new System.Drawing.Size(150, 21);
            this.txt_FAX.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_FAX.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_M
            // 
            this.txt_M.__Name = "txt_M";
            this.txt_M.__TabIndex = 29;
            this.txt_M.Location = new System.Drawing.Point(76, 204);
            this.txt_M.ReadOnly = true;
            this.txt_M.Size = new System.Drawing.Size(150, 21);
            this.txt_M.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_M.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            this.txt_M.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ClickPhone);
            // 
            // txt_TEL
            // 
            this.txt_TEL.__Name = "txt_TEL";
            this.txt_TEL.__TabIndex = 29;
            this.txt_TEL.Location = new System.Drawing.Point(76, 179);
            this.txt_TEL.ReadOnly = true;
            this.txt_TEL.Size = new System.Drawing.Size(150, 21);
            this.txt_TEL.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_TEL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            this.txt_TEL.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ClickPhone);
            // 
            // txt_URL
            // 
            this.txt_URL.__Name = "txt_URL";
            this.txt_URL.__TabIndex = 10;
            this.txt_URL.Location = new System.Drawing.Point(76, 279);
            this.txt_URL.ReadOnly = true;
            this.txt_URL.Size = new System.Drawing.Size(150, 21);
            this.txt_URL.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_URL.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txt_URL_KeyDown);
            this.txt_URL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_ZIPADR
            // 
            this.txt_ZIPADR.__Name = "txt_ZIPADR";
            this.txt_ZIPADR.__TabIndex = 5;
            this.txt_ZIPADR.Location = new System.Drawing.Point(76, 127);
            this.txt_ZIPADR.Multiline = true;
            this.txt_ZIPADR.ReadOnly = true;
            this.txt_ZIPADR.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_ZIPADR.Size = new System.Drawing.Size(150, 48);
            this.txt_ZIPADR.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_ZIPADR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_COR
            // 
            this.txt_COR.__Name = "txt_COR";
            this.txt_COR.__TabIndex = 4;
            this.txt_COR.Location = new System.Drawing.Point(76, 102);
            this.txt_COR.ReadOnly = true;
            this.txt_COR.Size = new System.Drawing.Size(150, 21);
            this.txt_COR.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_COR.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_DIV
            // 
            this.txt_DIV.__Name = "txt_DIV";
            this.txt_DIV.__TabIndex = 3;
            this.txt_DIV.Location = new System.Drawing.Point(76, 77);
            this.txt_DIV.ReadOnly = true;
            this.txt_DIV.Size = new System.Drawing.Size(150, 21);
            this.txt_DIV.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_DIV.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_TIL
            // 
            this.txt_TIL.__Name = "txt_TIL";
            this.txt_TIL.__TabIndex = 2;
            this.txt_TIL.Location = new System.Drawing.Point(76, 52);
            this.txt_TIL.ReadOnly = true;
            this.txt_TIL.Size = new System.Drawing.Size(150, 21);
            this.txt_TIL.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_TIL.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // txt_N
            // 
            this.txt_N.__Name = "txt_N";
            this.txt_N.__TabIndex = 1;
            this.txt_N.Location = new System.Drawing.Point(76, 27);
            this.txt_N.ReadOnly = true;
            this.txt_N.Size = new System.Drawing.Size(150, 21);
            this.txt_N.GotFocus += new System.EventHandler(this.txt_N_GotFocus);
            this.txt_N.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            // 
            // pic_URL
            // 
            this.pic_URL.__Name = "pic_URL";
            this.pic_URL.Image = null;
            this.pic_URL.Location = new System.Drawing.Point(0, 278);
            this.pic_URL.Size = new System.Drawing.Size(20, 20);
            this.pic_URL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pic_EM
            // 
            this.pic_EM.__Name = "pic_EM";
            this.pic_EM.Image = null;
            this.pic_EM.Location = new System.Drawing.Point(0, 251);
            this.pic_EM.Size = new System.Drawing.Size(20, 20);
            this.pic_EM.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pic_M
            // 
            this.pic_M.__Name = "pic_M";
            this.pic_M.Image = null;
            this.pic_M.Location = new System.Drawing.Point(0, 207);
            this.pic_M.Size = new System.Drawing.Size(20, 20);
            this.pic_M.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // pic_TEL
            // 
            this.pic_TEL.__Name = "pic_TEL";
            this.pic_TEL.Image = null;
            this.pic_TEL.Location = new System.Drawing.Point(0, 179);
            this.pic_TEL.Size = new System.Drawing.Size(20, 20);
            this.pic_TEL.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // panel1
            // 
            this.panel1.__Name = "panel1";
            this.panel1.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.panel1.Location = new System.Drawing.Point(0, 23);
            this.panel1.Size = new System.Drawing.Size(240, 1);
            // 
            // QRCodeCard
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txt_focus);
            this.Controls.Add(this.vScrollBar1);
            this.Controls.Add(this.pan_NAME);
            this.Controls.Add(this.pan_ADR);
            this.Controls.Add(this.txt_EM);
            this.Controls.Add(this.txt_FAX);
            this.Controls.Add(this.txt_M);
            this.Controls.Add(this.txt_TEL);
            this.Controls.Add(this.txt_URL);
            this.Controls.Add(this.txt_ZIPADR);
            this.Controls.Add(this.txt_COR);
            this.Controls.Add(this.txt_DIV);
            this.Controls.Add(this.txt_TIL);
            this.Controls.Add(this.txt_N);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pic_URL);
            this.Controls.Add(this.pic_EM);
            this.Controls.Add(this.pic_M);
            this.Controls.Add(this.pic_TEL);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lbl_TITLE);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.lbl_EM);
            this.Controls.Add(this.lbl_FAX);
            this.Controls.Add(this.lbl_M);
            this.Controls.Add(this.lbl_TEL);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Click += new System.EventHandler(this.QRCodeCard_Click);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.QRCodeCard_KeyDown);
            this.Load += new System.EventHandler(this.QRCodeCard_Load);
        }

        /// <summary>
        /// Builds the controls only. It sets no card and creates no OutlookSession.
        /// </summary>
        public QRCodeCard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the card before building the controls. The card is not read until Load runs when
        /// the form is shown.
        /// </summary>
        public QRCodeCard(obdato.CodeCard sCode)
        {
            code = sCode;
            InitializeComponent();
            outlookSession = new OutlookSession();
        }

        /// <summary>
        /// Lays out the card. iDeType holds the total height of hidden rows (box height + 4 each),
        /// and each later shown row moves up by that amount. Each extra row added for a
        /// comma-separated value subtracts one row, pushing later rows down. Example: TIL blank and
        /// txt_TIL 21 pixels high gives iDeType 25, so txt_DIV moves from y=77 to 52.
        /// </summary>
        private void QRCodeCard_Load(object sender, EventArgs e)
        {
            int iDeType = 0;

            // These are the controls that scrolling moves. The panels, title, separator line,
            // scroll bar and txt_focus are left out, so they stay fixed.
            myAL.Add(label1);
            myAL.Add(label2);
            myAL.Add(label3);
            myAL.Add(label3);
            myAL.Add(label4);
            myAL.Add(label5);
            myAL.Add(txt_EM);
            myAL.Add(txt_FAX);
            myAL.Add(txt_M);
            myAL.Add(txt_TEL);
            myAL.Add(txt_URL);
            myAL.Add(txt_ZIPADR);
            myAL.Add(txt_COR);
            myAL.Add(txt_DIV);
            myAL.Add(txt_TIL);
            myAL.Add(txt_N);
            myAL.Add(pic_URL);
            myAL.Add(pic_EM);
            myAL.Add(pic_M);
            myAL.Add(pic_TEL);
            myAL.Add(label11);
            myAL.Add(lbl_EM);
            myAL.Add(lbl_FAX);
            myAL.Add(lbl_M);
            myAL.Add(lbl_TEL);

            // The surname box gets the text before the first comma, or an empty string when N has
            // no comma.
            txtN.Text = code.N.IndexOf(",") != -1 ? code.N.Substring(0, code.N.IndexOf(",")) : "";
            // With no comma IndexOf returns -1, so Substring(0) puts the whole N into the
            // given-name box.
            txtName.Text = code.N.Substring(code.N.IndexOf(",") + 1);

            if (code.N.IndexOf(",") != -1)
            {
                // StrLength equals Length only when every character is at most 0x7F. Such a name
                // is shown given-part first with a space: "A,B" shows as "B A".
                if (StrLength(code.N.ToCharArray()) == code.N.Length)
                {
                    txt_N.Text = code.N.Substring(code.N.IndexOf(',') + 1) + " " + code.N.Substring(0, code.N.IndexOf(','));
                }
                else
                {
                    // Names with any character above 0x7F keep their stored order with no
                    // separator: the part before the comma, then the part after it.
                    txt_N.Text = code.N.Substring(0, code.N.IndexOf(',')) + code.N.Substring(code.N.IndexOf(',') + 1);
                }
            }
            else
            {
                txt_N.Text = code.N;
            }
            // The title line reads the display name followed by a fixed suffix.
            lbl_TITLE.Text = txt_N.Text + " 的名片";
            // txt_N always opens the focus order with index 1.
            txt_N.__TabIndex = tagindex;
            focusAL.Add(txt_N);

            // Blank or whitespace-only fields hide their label and box and add one row to the gap.
            // Later rows move up by that gap.
            if (code.TIL.Trim().Length == 0)
            {
                iDeType += txt_TIL.Height + 4;
                label2.Visible = false;
                txt_TIL.Visible = false;
            }
            else
            {
                txt_TIL.Text = code.TIL;
                tagindex++;
                txt_TIL.__TabIndex = tagindex;
                focusAL.Add(txt_TIL);
            }

            if (code.DIV.Trim().Length == 0)
            {
                iDeType += txt_DIV.Height + 4;
                label3.Visible = false;
                txt_DIV.Visible = false;
            }
            else
            {
                // Shown rows move up by the height of every hidden row above them.
                label3.Top -= iDeType;
                txt_DIV.Top -= iDeType;
                txt_DIV.Text = code.DIV;
                tagindex++;
                txt_DIV.__TabIndex = tagindex;
                focusAL.Add(txt_DIV);
            }

            if (code.COR.Trim().Length == 0)
            {
                iDeType += txt_COR.Height + 4;
                label4.Visible = false;
                txt_COR.Visible = false;
            }
            else
            {
                label4.Top -= iDeType;
                txt_COR.Top -= iDeType;
                txt_COR.Text = code.COR;
                tagindex++;
                txt_COR.__TabIndex = tagindex;
                focusAL.Add(txt_COR);
            }

            // The combined address row is hidden only when both ADR and ZIP are blank. Otherwise
            // it shows "ADR ZIP", and the two detail boxes of pan_ADR get the separate parts.
            if (code.ADR.Trim().Length == 0 && code.ZIP.Trim().Length == 0)
            {
                iDeType += txt_ZIPADR.Height + 4;
                label5.Visible = false;
                txt_ZIPADR.Visible = false;
            }
            else
            {
                label5.Top -= iDeType;
                txt_ZIPADR.Top -= iDeType;
                txt_ZIPADR.Text = code.ADR + " " + code.ZIP;
                txt_ADR.Text = code.ADR;
                txt_ZIP.Text = code.ZIP;
                tagindex++;
                txt_ZIPADR.__TabIndex = tagindex;
                focusAL.Add(txt_ZIPADR);
            }

            if (code.TEL.Trim().Length == 0)
            {
                iDeType += txt_TEL.Height + 4;
                lbl_TEL.Visible = false;
                txt_TEL.Visible = false;
                pic_TEL.Visible = false;
            }
            else
            {
                lbl_TEL.Top -= iDeType;
                txt_TEL.Top -= iDeType;

                // Several numbers are stored comma-separated. The first goes into the designer's
                // txt_TEL, and each further one gets a new row below it.
                string[] c = code.TEL.Split(',');
                txt_TEL.Text = c[0];
                tagindex++;
                txt_TEL.__TabIndex = tagindex;
                focusAL.Add(txt_TEL);
                // The icon follows the box after the shift, since pic_TEL is not moved by iDeType
                // itself.
                pic_TEL.Top = txt_TEL.Top;

                for (int i = 1; i < c.Length; i++)
                {
                    // Subtracting one row height from the gap pushes every later section down to
                    // make room for this extra row.
                    iDeType -= txt_TEL.Height + 4;
                    _PictureBox picNewTel = new _PictureBox();
                    Label lblNewTel = new Label();
                    _TextBox txtNewTel = new _TextBox();
                    // Extra row i sits i row-steps below txt_TEL. With a 21-pixel box the step is
                    // 25, so txt_TEL at 179 puts row 1 at 204 and row 2 at 229.
                    picNewTel.Location = new Point(0, txt_TEL.Top + (txt_TEL.Height + 4) * i);
                    lblNewTel.Location = new Point(20, txt_TEL.Top + (txt_TEL.Height + 4) * i + 3);
                    txtNewTel.Location = new Point(76, txt_TEL.Top + (txt_TEL.Height + 4) * i);
                    // The suffix gives names such as txt_TEL1. These still start with "txt_TEL",
                    // so txt_N_GotFocus treats them as phone fields.
                    picNewTel.__Name = pic_TEL.__Name + i;
                    txtNewTel.__Name = txt_TEL.__Name + i;
                    txtNewTel.ReadOnly = true;
                    picNewTel.Size = new Size(20, 20);
                    lblNewTel.Size = new Size(66, 18);
                    txtNewTel.Size = new Size(150, 21);
                    picNewTel.SizeMode = PictureBoxSizeMode.CenterImage;
                    picNewTel.Image = pic_TEL.Image;
                    lblNewTel.Text = lbl_TEL.Text;
                    txtNewTel.Text = c[i];
                    txtNewTel.GotFocus += new EventHandler(this.txt_N_GotFocus);
                    picNewTel.Click += new EventHandler(this.QRCodeCard_Click);
                    txtNewTel.KeyUp += new KeyEventHandler(this.ClickPhone);
                    txtNewTel.KeyDown += new KeyEventHandler(this.QRCodeCard_KeyDown);
                    this.Controls.Add(txtNewTel);
                    this.Controls.Add(picNewTel);
                    this.Controls.Add(lblNewTel);

                    // Registering the new controls lets scrolling move and hide them along with
                    // the designer controls.
                    myAL.Add(txtNewTel);
                    myAL.Add(picNewTel);
                    myAL.Add(lblNewTel);

                    // Extra numbers take consecutive tab indexes, so Up/Down visits them right
                    // after the first number.
                    tagindex++;
                    txtNewTel.__TabIndex = tagindex;
                    focusAL.Add(txtNewTel);
                }
            }

            if (code.M.Trim().Length == 0)
            {
                iDeType += txt_M.Height + 4;
                lbl_M.Visible = false;
                txt_M.Visible = false;
                pic_M.Visible = false;
            }
            else
            {
                lbl_M.Top -= iDeType;
                txt_M.Top -= iDeType;

                // Unlike TEL, the mobile box takes its tab index before the split. Its extra rows
                // still follow it in order.
                tagindex++;
                txt_M.__TabIndex = tagindex;
                focusAL.Add(txt_M);

                string[] c = code.M.Split(',');
                txt_M.Text = c[0];
                pic_M.Top = txt_M.Top;

                for (int i = 1; i < c.Length; i++)
                {
                    iDeType -= txt_M.Height + 4;
                    _PictureBox picNewM = new _PictureBox();
                    Label lblNewM = new Label();
                    _TextBox txtNewM = new _TextBox();
                    picNewM.Location = new Point(0, txt_M.Top + (txt_M.Height + 4) * i);
                    lblNewM.Location = new Point(20, txt_M.Top + (txt_M.Height + 4) * i + 3);
                    txtNewM.Location = new Point(76, txt_M.Top + (txt_M.Height + 4) * i);
                    picNewM.__Name = pic_M.__Name + i;
                    txtNewM.__Name = txt_M.__Name + i;
                    txtNewM.ReadOnly = true;
                    picNewM.Size = new Size(20, 20);
                    lblNewM.Size = new Size(66, 18);
                    txtNewM.Size = new Size(150, 21);
                    picNewM.SizeMode = PictureBoxSizeMode.CenterImage;
                    picNewM.Image = pic_M.Image;
                    lblNewM.Text = lbl_M.Text;
                    txtNewM.Text = c[i];
                    txtNewM.GotFocus += new EventHandler(this.txt_N_GotFocus);
                    picNewM.Click += new EventHandler(this.QRCodeCard_Click);
                    txtNewM.KeyUp += new KeyEventHandler(this.ClickPhone);
                    txtNewM.KeyDown += new KeyEventHandler(this.QRCodeCard_KeyDown);
                    this.Controls.Add(txtNewM);
                    this.Controls.Add(picNewM);
                    this.Controls.Add(lblNewM);

                    myAL.Add(txtNewM);
                    myAL.Add(picNewM);
                    myAL.Add(lblNewM);

                    tagindex++;
                    txtNewM.__TabIndex = tagindex;
                    focusAL.Add(txtNewM);
                }
            }

            if (code.FAX.Trim().Length == 0)
            {
                iDeType += txt_FAX.Height + 4;
                lbl_FAX.Visible = false;
                txt_FAX.Visible = false;
            }
            else
            {
                lbl_FAX.Top -= iDeType;
                txt_FAX.Top -= iDeType;

                tagindex++;
                txt_FAX.__TabIndex = tagindex;
                focusAL.Add(txt_FAX);

                string[] c = code.FAX.Split(',');
                txt_FAX.Text = c[0];
                // Extra fax rows get only the Up/Down KeyDown handler, so Return on them opens no
                // menu. Names like txt_FAX1 match none of the prefixes in txt_N_GotFocus.
                for (int i = 1; i < c.Length; i++)
                {
                    iDeType -= txt_FAX.Height + 4;
                    _PictureBox picNewFax = new _PictureBox();
                    Label lblNewFax = new Label();
                    _TextBox txtNewFax = new _TextBox();
                    lblNewFax.Location = new Point(43, txt_FAX.Top + (txt_FAX.Height + 4) * i + 3);
                    txtNewFax.Location = new Point(76, txt_FAX.Top + (txt_FAX.Height + 4) * i);
                    txtNewFax.__Name = txt_FAX.__Name + i;
                    txtNewFax.ReadOnly = true;
                    lblNewFax.Size = new Size(33, 18);
                    txtNewFax.Size = new Size(150, 21);
                    lblNewFax.Text = lbl_FAX.Text;
                    txtNewFax.Text = c[i];
                    txtNewFax.GotFocus += new EventHandler(this.txt_N_GotFocus);
                    txtNewFax.KeyDown += new KeyEventHandler(this.QRCodeCard_KeyDown);
                    this.Controls.Add(txtNewFax);
                    this.Controls.Add(picNewFax);
                    this.Controls.Add(lblNewFax);
                    myAL.Add(txtNewFax);
                    myAL.Add(picNewFax);
                    myAL.Add(lblNewFax);
                    tagindex++;
                    txtNewFax.__TabIndex = tagindex;
                    focusAL.Add(txtNewFax);
                }
            }

            if (code.EM.Trim().Length == 0)
            {
                iDeType += txt_EM.Height + 4;
                lbl_EM.Visible = false;
                txt_EM.Visible = false;
                pic_EM.Visible = false;
            }
            else
            {
                lbl_EM.Top -= iDeType;
                txt_EM.Top -= iDeType;

                tagindex++;
                txt_EM.__TabIndex = tagindex;
                focusAL.Add(txt_EM);

                // Extra addresses reuse txt_EM_KeyDown, so each row can open the mail menu for its
                // own text.
                string[] c = code.EM.Split(',');
                txt_EM.Text = c[0];
                pic_EM.Top = txt_EM.Top;

                for (int i = 1; i < c.Length; i++)
                {
                    iDeType -= txt_EM.Height + 4;
                    _PictureBox picNewEm = new _PictureBox();
                    Label lblNewEm = new Label();
                    _TextBox txtNewEm = new _TextBox();
                    picNewEm.Location = new Point(0, txt_EM.Top + (txt_EM.Height + 4) * i);
                    lblNewEm.Location = new Point(20, txt_EM.Top + (txt_EM.Height + 4) * i + 3);
                    txtNewEm.Location = new Point(76, txt_EM.Top + (txt_EM.Height + 4) * i);
                    picNewEm.__Name = pic_EM.__Name + i;
                    txtNewEm.__Name = txt_EM.__Name + i;
                    txtNewEm.ReadOnly = true;
                    picNewEm.Size = new Size(20, 20);
                    lblNewEm.Size = new Size(66, 18);
                    txtNewEm.Size = new Size(150, 21);
                    picNewEm.SizeMode = PictureBoxSizeMode.CenterImage;
                    picNewEm.Image = pic_EM.Image;
                    lblNewEm.Text = lbl_EM.Text;
                    txtNewEm.Text = c[i];
                    txtNewEm.GotFocus += new EventHandler(this.txt_N_GotFocus);
                    picNewEm.Click += new EventHandler(this.QRCodeCard_Click);
                    txtNewEm.KeyUp += new KeyEventHandler(this.txt_EM_KeyDown);
                    txtNewEm.KeyDown += new KeyEventHandler(this.QRCodeCard_KeyDown);
                    this.Controls.Add(txtNewEm);
                    this.Controls.Add(picNewEm);
                    this.Controls.Add(lblNewEm);

                    myAL.Add(txtNewEm);
                    myAL.Add(picNewEm);
                    myAL.Add(lblNewEm);

                    tagindex++;
                    txtNewEm.__TabIndex = tagindex;
                    focusAL.Add(txtNewEm);
                }
            }

            // The URL is shown as one value, without splitting on commas.
            if (code.URL.Trim().Length == 0)
            {
                iDeType += txt_URL.Height + 4;
                label11.Visible = false;
                txt_URL.Visible = false;
                pic_URL.Visible = false;
            }
            else
            {
                label11.Top -= iDeType;
                txt_URL.Top -= iDeType;
                txt_URL.Text = code.URL;
                pic_URL.Top = txt_URL.Top;
                tagindex++;
                txt_URL.__TabIndex = tagindex;
                focusAL.Add(txt_URL);
            }

            // Scrolling starts at value 0 with no offset applied. The bar is shown only when the
            // URL or email row ends below the form's height.
            iCurrScrollValue = 0;
            vScrollBar1.Visible = false;
            if ((txt_URL.Top + txt_URL.Height > this.Height && txt_URL.Visible)
                || (txt_EM.Top + txt_EM.Height > this.Height && txt_EM.Visible))
            {
                vScrollBar1.Left = this.Width - 10;
                vScrollBar1.Height = this.Height - 23;
                vScrollBar1.Top = 23;
                vScrollBar1.Visible = true;
                // Integer division gives one scroll step per full form height that the email row's
                // bottom passes. Example: Height 268 and email bottom 300 give Maximum 1.
                vScrollBar1.Maximum = (txt_EM.Top + txt_EM.Height) / this.Height;
                vScrollBar1.Minimum = 0;
                vScrollBar1.LargeChange = 1;
                vScrollBar1.SmallChange = 1;

                // Each field is checked in display order against the next page boundary. The first
                // one that ends below Height*(i+1) sets offset i to its Top minus 25, so scrolling
                // to value i+1 puts that field just under the title line.
                if (vScrollBar1.Maximum > 0)
                {
                    iScrollHeight = new int[vScrollBar1.Maximum];
                    int i = 0;
                    if (txt_DIV.Top + txt_DIV.Height > this.Height * (i + 1) && txt_DIV.Visible)
                    {
                        iScrollHeight[i] = txt_DIV.Top - 25;
                        i++;
                    }
                    if (txt_COR.Top + txt_COR.Height > this.Height * (i + 1) && txt_COR.Visible)
                    {
                        iScrollHeight[i] = txt_COR.Top - 25;
                        i++;
                    }
                    if (txt_ADR.Top + txt_ADR.Height > this.Height * (i + 1) && txt_ADR.Visible)
                    {
                        iScrollHeight[i] = txt_ADR.Top - 25;
                        i++;
                    }
                    if (txt_ZIP.Top + txt_ZIP.Height > this.Height * (i + 1) && txt_ZIP.Visible)
                    {
                        iScrollHeight[i] = txt_ZIP.Top - 25;
                        i++;
                    }
                    if (txt_TEL.Top + txt_TEL.Height > this.Height * (i + 1) && txt_TEL.Visible)
                    {
                        iScrollHeight[i] = txt_TEL.Top - 25;
                        i++;
                    }
                    if (txt_M.Top + txt_M.Height > this.Height * (i + 1) && txt_M.Visible)
                    {
                        iScrollHeight[i] = txt_M.Top - 25;
                        i++;
                    }
                    if (txt_FAX.Top + txt_FAX.Height > this.Height * (i + 1) && txt_FAX.Visible)
                    {
                        iScrollHeight[i] = txt_FAX.Top - 25;
                        i++;
                    }
                    if (txt_EM.Top + txt_EM.Height > this.Height * (i + 1) && txt_EM.Visible)
                    {
                        iScrollHeight[i] = txt_EM.Top - 25;
                        i++;
                    }
                    if (txt_URL.Top + txt_URL.Height > this.Height * (i + 1) && txt_URL.Visible)
                    {
                        iScrollHeight[i] = txt_URL.Top - 25;
                        i++;
                    }
                }
            }

            // Sets the initial focus after layout is complete.
            txtN.Focus();
        }

        /// <summary>
        /// Counts characters above 0x7F as two and all others as one. For example "AB" gives 2, and
        /// two characters above 0x7F give 4. Load compares the result with Length to tell whether a
        /// name is entirely 7-bit.
        /// </summary>
        private int StrLength(char[] str)
        {
            int iReturn = 0;
            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] > 0x7f || str[i] < 0)
                    iReturn += 2;
                else
                    iReturn += 1;
            }
            return iReturn;
        }

        /// <summary>
        /// Adds a new Outlook contact. The whole N, comma included, goes into FirstName and FileAs.
        /// TEL, M, FAX and EM are stored as their raw comma-separated strings. Only non-blank
        /// fields are set. Any exception during the add or Update shows the failure message.
        /// </summary>
        private void menuLIST_Click(object sender, EventArgs e)
        {

            try
            {
                Contact cConNew = outlookSession.Contacts.Items.AddNew();
                cConNew.FirstName = code.N;
                cConNew.FileAs = code.N;
                if (code.DIV.Trim().Length != 0)
                {
                    cConNew.Department = code.DIV;
                }
                if (code.TIL.Trim().Length != 0)
                {
                    cConNew.JobTitle = code.TIL;
                }
                if (code.TEL.Trim().Length != 0)
                {
                    cConNew.HomeTelephoneNumber = code.TEL;
                }
                if (code.M.Trim().Length != 0)
                {
                    cConNew.MobileTelephoneNumber = code.M;
                }
                if (code.COR.Trim().Length != 0)
                {
                    cConNew.CompanyName = code.COR;
                }
                if (code.ADR.Trim().Length != 0)
                {
                    cConNew.HomeAddressStreet = code.ADR;
                }
                if (code.FAX.Trim().Length != 0)
                {
                    cConNew.HomeFaxNumber = code.FAX;
                }
                if (code.EM.Trim().Length != 0)
                {
                    cConNew.Email1Address = code.EM;
                }
                if (code.URL.Trim().Length != 0)
                {
                    cConNew.WebPage = code.URL;
                }
                if (code.ZIP.Trim().Length != 0)
                {
                    cConNew.HomeAddressPostalCode = code.ZIP;
                }
                cConNew.Update();

                MessageBox.Show("保存通讯录成功");
            }
            catch
            {
                MessageBox.Show("保存通讯录失败");
            }
        }

        /// <summary>
        /// Records the reason before closing, so ShowCodeIdentify is already set by the time the
        /// form has closed.
        /// </summary>
        private void menuGETQR_Click(object sender, EventArgs e)
        {
            ShowCodeIdentify = true;
            this.Close();
        }

        /// <summary>
        /// Appends the card as one line to the collection file, creating the file if it doesn't
        /// exist. ReplaceValue.conCount gates the write; when it returns false, a limit message is
        /// shown instead. Any exception, including from opening the file, shows the failure
        /// message.
        /// </summary>
        private void menuCOLLECTION_Click(object sender, EventArgs e)
        {
            try
            {
                if (ReplaceValue.conCount())
                {
                    StreamWriter sw;
                    if (System.IO.File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                    {
                        sw = System.IO.File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    else
                    {
                        sw = System.IO.File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    // The line begins with the literal "3", followed by tag/value pairs in a fixed
                    // order: N, TIL, DIV, COR, ADR, ZIP, TEL, M, FAX, EM, URL. Each value goes
                    // through ReplaceValue.replaceValue first.
                    StringBuilder conValue = new StringBuilder("3");
                    conValue.Append("N:").Append(ReplaceValue.replaceValue(code.N));
                    conValue.Append("TIL:").Append(ReplaceValue.replaceValue(code.TIL));
                    conValue.Append("DIV:").Append(ReplaceValue.replaceValue(code.DIV));
                    conValue.Append("COR:").Append(ReplaceValue.replaceValue(code.COR));
                    conValue.Append("ADR:").Append(ReplaceValue.replaceValue(code.ADR));
                    conValue.Append("ZIP:").Append(ReplaceValue.replaceValue(code.ZIP));
                    conValue.Append("TEL:").Append(ReplaceValue.replaceValue(code.TEL));
                    conValue.Append("M:").Append(ReplaceValue.replaceValue(code.M));
                    conValue.Append("FAX:").Append(ReplaceValue.replaceValue(code.FAX));
                    conValue.Append("EM:").Append(ReplaceValue.replaceValue(code.EM));
                    conValue.Append("URL:").Append(ReplaceValue.replaceValue(code.URL));
                    try
                    {
                        sw.WriteLine(conValue.ToString());
                    }
                    finally
                    {
                        // The writer is closed even if WriteLine throws, so the file is not left
                        // open before the outer catch reports the failure.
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

        /// <summary>
        /// Builds semicolon-separated "label:value" text from the displayed name, title,
        /// department, company and address. For phone, mobile, fax and email it uses the raw code
        /// values, so every comma-separated entry is sent, not just the first. The URL is not
        /// included.
        /// </summary>
        private void menuEMAIL_Click(object sender, EventArgs e)
        {
            StringBuilder conMessage = new StringBuilder();
            conMessage.Append("姓名:").Append(txt_N.Text);

            if (txt_TIL.Text.Trim().Length != 0)
            {
                conMessage.Append(";职务:").Append(txt_TIL.Text);
            }
            if (txt_DIV.Text.Trim().Length != 0)
            {
                conMessage.Append(";部门:").Append(txt_DIV.Text);
            }
            if (txt_COR.Text.Trim().Length != 0)
            {
                conMessage.Append(";公司:").Append(txt_COR.Text);
            }
            if (txt_ZIPADR.Text.Trim().Length != 0)
            {
                conMessage.Append(";地址:").Append(txt_ZIPADR.Text);
            }
            if (txt_ZIP.Text.Trim().Length != 0)
            {
                conMessage.Append(";邮政编码:").Append(txt_ZIP.Text);
            }
            if (txt_TEL.Text.Trim().Length != 0)
            {
                conMessage.Append(";固定电话:").Append(code.TEL);
            }
            if (txt_M.Text.Trim().Length != 0)
            {
                conMessage.Append(";移动电话:").Append(code.M);
            }
            if (txt_FAX.Text.Trim().Length != 0)
            {
                conMessage.Append(";传真:").Append(code.FAX);
            }
            if (txt_EM.Text.Trim().Length != 0)
            {
                conMessage.Append(";电子邮箱:").Append(code.EM);
            }
            
            try
            {
                // Passes an empty recipient. An exception from the call is shown as a message.
                SendSMSMsg("", conMessage.ToString());
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message); 
            }
        }

        /// <summary>
        /// Clicking the form or an extra-row icon closes both detail panels and moves focus to the
        /// off-screen box.
        /// </summary>
        private void QRCodeCard_Click(object sender, EventArgs e)
        {
            pan_NAME.Visible = false;
            pan_ADR.Visible = false;
            this.txt_focus.Focus();
        }

        /// <summary>
        /// Ends the whole application after a message, not just this form.
        /// </summary>
        private void menuBREAK_Click(object sender, EventArgs e)
        {
            MessageBox.Show("感谢使用moin！\r\nhttp://www.qrcard.example");
            Application.Exit();
        }

        /// <summary>
        /// Closes only this form and leaves ShowCodeIdentify unchanged.
        /// </summary>
        private void menuRETURN_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Shared focus handler. It first syncs the scroll bar to the focused field, then opens the
        /// matching panel or context menu.
        /// </summary>
        private void txt_N_GotFocus(object sender, EventArgs e)
        {
            try
            {
                if (vScrollBar1.Visible)
                {
                    // Adds back the current offset to get the field's unscrolled position, then
                    // divides by the form height to get the page. An exact multiple belongs to the
                    // previous page. Example: Height 268, Top 100 with an applied offset of 200
                    // gives 300/268 = 1.
                    int iCurrScroll = ((Control)sender).Top;
                    if (iCurrScrollValue > 0)
                    {
                        iCurrScroll += iScrollHeight[iCurrScrollValue - 1];
                    }
                    int iChoScroll = iCurrScroll / this.Height;
                    if (iCurrScroll % this.Height == 0)
                    {
                        iChoScroll--;
                    }
                    // Assigning a different value raises ValueChanged, which moves every control
                    // in myAL.
                    vScrollBar1.Value = iChoScroll;
                }

                // The form itself can arrive here as sender. In that case only the panels are
                // closed.
                if (sender.ToString() == "obdato.QRCodeCard")
                {
                    pan_NAME.Visible = false;
                    pan_ADR.Visible = false;
                    return;
                }

                string sName = ((_TextBox)sender).__Name;
                switch (sName)
                {
                    case "txt_N":
                        pan_NAME.Visible = true;
                        pan_ADR.Visible = false;
                        txtN.Focus();
                        break;
                    case "txt_ZIPADR":
                        pan_NAME.Visible = false;
                        pan_ADR.Visible = true;
                        pan_ADR.Top = 25;
                        txt_ZIP.Focus();
                        break;
                    default:
                        pan_NAME.Visible = false;
                        pan_ADR.Visible = false;
                        // Focusing a phone, mobile, email or URL box opens its context menu at
                        // once, as if Return had been pressed. Extra rows are matched by their
                        // name prefix.
                        if (sName.StartsWith("txt_TEL") || sName.StartsWith("txt_M"))
                        {
                            ClickPhone(sender, new KeyEventArgs(Keys.Return));
                        }
                        else if (sName.StartsWith("txt_EM"))
                        {
                            txt_EM_KeyDown(sender, new KeyEventArgs(Keys.Return));
                        }
                        else if (sName.Equals("txt_URL"))
                        {
                            txt_URL_KeyDown(sender, new KeyEventArgs(Keys.Return));
                        }
                        break;
                }
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Applies the new offset. Leaving 0 subtracts the new value's offset. Returning to 0 adds
        /// the old offset back and restores every control in hideAL. Moving between two non-zero
        /// values applies the difference between their offsets. Controls that end above y=25 are
        /// hidden and remembered, and those moved back to 25 or lower are shown again.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            pan_NAME.Visible = false;
            pan_ADR.Visible = false;
            if (iCurrScrollValue == 0)
            {
                foreach (Control tControl in myAL)
                {
                    tControl.Top -= iScrollHeight[vScrollBar1.Value - 1];
                    if (tControl.Top < 25 && tControl.Visible)
                    {
                        tControl.Visible = false;
                        hideAL.Add(tControl);
                    }
                }
            }
            else if (vScrollBar1.Value == 0)
            {
                foreach (Control tControl in myAL)
                {
                    tControl.Top += iScrollHeight[iCurrScrollValue - 1];
                    if (hideAL.Contains(tControl))
                    {
                        tControl.Visible = true;
                    }
                }
                hideAL.Clear();
            }
            else
            {
                foreach (Control tControl in myAL)
                {
                    tControl.Top -= iScrollHeight[vScrollBar1.Value - 1];
                    tControl.Top += iScrollHeight[iCurrScrollValue - 1];
                    if (tControl.Top < 25 && tControl.Visible)
                    {
                        tControl.Visible = false;
                        hideAL.Add(tControl);
                    }
                    else if (tControl.Top >= 25 && hideAL.Contains(tControl))
                    {
                        tControl.Visible = true;
                        hideAL.Remove(tControl);
                    }
                }
            }
            // Remembers which offset is now applied, so the next change can undo it.
            iCurrScrollValue = vScrollBar1.Value;
        }

        /// <summary>
        /// On Return or F23, captures the trimmed number and shows the dial menu at the centre of
        /// the box. Blank text shows nothing.
        /// </summary>
        private void ClickPhone(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F23)
            {
                TextBox phoneTextBox = (TextBox)sender;
                phoneno = phoneTextBox.Text.Trim();
                if (phoneno.Length > 0)
                {
                    conMenuPhone.Show(phoneTextBox, new Point(phoneTextBox.Width / 2, phoneTextBox.Height / 2));
                }
            }
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            try
            {
                Phone p = new Phone();
                // Upper-cases the number and turns each "P" into a comma before dialling. Example:
                // "123p45" is dialled as "123,45".
                p.Talk(phoneno.ToUpper().Replace("P", ","));
            }
            catch
            {
                MessageBox.Show("拨打电话失败");
            }
        }

        /// <summary>
        /// Same trigger keys as ClickPhone, but it captures the address for the mail menu.
        /// </summary>
        private void txt_EM_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F23)
            {
                TextBox emailTextBox = (TextBox)sender;
                email = emailTextBox.Text.Trim();
                if (email.Length > 0)
                {
                    conMenuEMail.Show(emailTextBox, new Point(emailTextBox.Width / 2, emailTextBox.Height / 2));
                }
            }
        }

        private void menuItemMail_Click(object sender, EventArgs e)
        {
            try
            {
                // With no email account configured, it shows a message and sends nothing.
                // Otherwise it uses the first account's name.
                if(outlookSession.EmailAccounts.Count == 0)
                {
                    MessageBox.Show("没有邮件帐户信息，无法发送", "信息提示");
                    return;
                }
                SendMail(email, "", "", outlookSession.EmailAccounts[0].Name);
            }
            catch
            {
                MessageBox.Show("邮件发送失败");
            }
        }

        /// <summary>
        /// Always uses txt_URL rather than the sender, since only one URL box exists.
        /// </summary>
        private void txt_URL_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.F23)
            {
                if (txt_URL.Text.Trim().Length > 0)
                {
                    conMenuWeb.Show(txt_URL, new Point(txt_URL.Width / 2, txt_URL.Height / 2));
                }
            }
        }

        /// <summary>
        /// Starts the browser with the trimmed URL as its command line. An exception is shown as a
        /// message.
        /// </summary>
        private void menuItemWeb_Click(object sender, EventArgs e)
        {
            try
            {
                string str = this.txt_URL.Text.Trim();
                CreateProcess("iexplore.exe", str, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }

        /// <summary>
        /// Adds a browser favorite through a provisioning document. The favorite is named after the
        /// displayed name and points at the URL.
        /// </summary>
        private void menuItemWBook_Click(object sender, EventArgs e)
        {
            try
            {
                string strUrl = this.txt_URL.Text.Trim();
                // Replaces the five XML special characters (&, ', ", <, >) with entities so the
                // values fit inside single-quoted attributes. "&" is replaced first so the other
                // entities are not escaped twice. Example: "a&b" becomes "a&amp;b".
                strUrl = strUrl.Replace("&", "&amp;");
                strUrl = strUrl.Replace("'", "&apos;");
                strUrl = strUrl.Replace("\"", "&quot;");
                strUrl = strUrl.Replace("<", "&lt;");
                strUrl = strUrl.Replace(">", "&gt;");
                // Escaping never turns a non-empty string into an empty one, so checking after the
                // replacements still catches a blank URL.
                if (strUrl.Equals(""))
                {
                    MessageBox.Show("网址不能为空");
                    return;
                }
                string strName = this.txt_N.Text.Replace("&", "&amp;").Replace("'", "&apos;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
                string str;
                str = "<wap-provisioningdoc><characteristic type='BrowserFavorite'>";
                str = str + "<characteristic type='" + strName + "'>";
                str = str + "<parm name='URL' value='" + strUrl + "'/>";
                str = str + "</characteristic>";
                str = str + "</characteristic>";
                str = str + "</wap-provisioningdoc>";
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(str);
                // Applies the document to the device configuration. A load or processing error
                // falls into the catch and is shown as a message.
                ConfigurationManager.ProcessConfiguration(doc, false);

                MessageBox.Show("保存成功！");
            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message);
            }
        }
        
        /// <summary>
        /// Up/Down focuses the focusAL box whose __TabIndex is one less or one more than the
        /// sender's. A sender that is not a _TextBox counts as 0, so Down from the form goes to
        /// txt_N. At either end no box matches and focus stays put.
        /// </summary>
        private void QRCodeCard_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
                int t = sender is _TextBox ? ((_TextBox)sender).__TabIndex : 0;
                foreach (_TextBox bb in focusAL)
                {
                    if (bb.__TabIndex == (t - 1))
                    {
                        bb.Focus();
                    }
                }
            }
            else if (e.KeyCode == Keys.Down)
            {
                int t = sender is _TextBox ? ((_TextBox)sender).__TabIndex : 0;
                foreach (_TextBox bb in focusAL)
                {
                    if (bb.__TabIndex == (t + 1))
                    {
                        bb.Focus();
                    }
                }
            }
        }
    }
}
