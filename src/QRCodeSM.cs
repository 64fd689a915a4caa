/*
 * Shows a decoded code's recipient and text on a Windows Mobile form, and lets the user send it as
 * SMS, save it to drafts, append it to a collection file, or pick a contact. The constructor that
 * takes a code object also opens an Outlook session, which Dispose releases. The load handler
 * copies the code's SM and TXT values into the two text boxes. The public sub flag, set before
 * loading, decides whether the recipient box is editable and what the second menu entry does.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;


namespace obdato
{
    public class QRCodeSM : System.Windows.Forms.Form
    {
        
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;

        private CodeSM sCode;
        /// <summary>
        /// When true, the recipient box is read-only and the second menu entry closes the form for
        /// code recognition; when false, the user may type a recipient or pick a contact.
        /// </summary>
        public bool sub = true;

        /// <summary>
        /// The handlers below ignore the integer each native call returns, so their catch blocks
        /// see only exceptions, such as a missing library or entry point.
        /// </summary>
        [DllImport("AdLib.dll",EntryPoint="SmsSaveToDraft", CharSet=CharSet.Unicode)]
        public static extern int SmsSaveToDraft(string szReceived, string pTitle, string pContent, int nFlag);

        [DllImport("AdLib.dll", EntryPoint = "SendMMSMsg", CharSet = CharSet.Unicode)]
        public static extern int SendMMSMsg(string ToMobile, string pTitle, string Txt);

        [DllImport("AdLib.dll", EntryPoint = "SendSMSMsg", CharSet = CharSet.Unicode)]
        public static extern int SendSMSMsg(string ToMobile, string Txt);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The session is created only by the constructor that takes a code object, so it
                // is null when the parameterless constructor was used.
                if (this.outlookSession != null)
                    this.outlookSession.Dispose();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem = new System.Windows.Forms.MenuItem();
            this.menuPOST = new System.Windows.Forms.MenuItem();
            this.menuGETCODE = new System.Windows.Forms.MenuItem();
            this.menuCOLLECTION = new System.Windows.Forms.MenuItem();
            this.menuDRAFT = new System.Windows.Forms.MenuItem();
            this.menuBACK = new System.Windows.Forms.MenuItem();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_TITLE = new _TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txt_CONTENT = new _TextBox();
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            this.mainMenu.MenuItems.Add(this.menuItem);
            // 
            // menuItem
            // 
            this.menuItem.MenuItems.Add(this.menuPOST);
            this.menuItem.MenuItems.Add(this.menuGETCODE);
            this.menuItem.MenuItems.Add(this.menuCOLLECTION);
            this.menuItem.MenuItems.Add(this.menuDRAFT);
            this.menuItem.MenuItems.Add(this.menuBACK);
            this.menuItem.Text = "选项";
            // 
            // menuPOST
            // 
            this.menuPOST.Text = "发送";
            this.menuPOST.Click += new System.EventHandler(this.menuPOST_Click);
            // 
            // menuGETCODE
            // 
            this.menuGETCODE.Text = "条码识别";
            this.menuGETCODE.Click += new System.EventHandler(this.menuGETCODE_Click);
            // 
            // menuCOLLECTION
            // 
            this.menuCOLLECTION.Text = "保存至我的收藏";
            this.menuCOLLECTION.Click += new System.EventHandler(this.menuCOLLECTION_Click);
            // 
            // menuDRAFT
            // 
            this.menuDRAFT.Text = "保存至草稿箱";
            this.menuDRAFT.Click += new System.EventHandler(this.menuDRAFT_Click);
            // 
            // menuBACK
            // 
            this.menuBACK.Text = "退出";
            this.menuBACK.Click += new System.EventHandler(this.menuBACK_Click);
            // 
            // menuRETURN
            // 
            this.menuRETURN.Text = "返回";
            this.menuRETURN.Click += new System.EventHandler(this.menuRETURN_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 14);
            this.label1.Size = new System.Drawing.Size(50, 17);
            this.label1.Text = "收件人:";
            // 
            // txt_TITLE
            // 
            this.txt_TITLE.Location = new System.Drawing.Point(55, 10);
            this.txt_TITLE.Name = "txt_TITLE";
            this.txt_TITLE.ReadOnly = true;
            this.txt_TITLE.Size = new System.Drawing.Size(178, 21);
            this.txt_TITLE.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(9, 31);
            this.label3.Size = new System.Drawing.Size(50, 17);
            this.label3.Text = "内　容:";
            // 
            // txt_CONTENT
            // 
            this.txt_CONTENT.Location = new System.Drawing.Point(9, 51);
            this.txt_CONTENT.Multiline = true;
            this.txt_CONTENT.Name = "txt_CONTENT";
            this.txt_CONTENT.ReadOnly = true;
            this.txt_CONTENT.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txt_CONTENT.Size = new System.Drawing.Size(224, 201);
            this.txt_CONTENT.TabIndex = 1;
            // 
            // QRCodeSM
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txt_CONTENT);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_TITLE);
            this.Controls.Add(this.label1);
            this.Menu = mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeSM_Load);
        }
        private System.Windows.Forms.MenuItem menuItem;
        private System.Windows.Forms.MenuItem menuPOST;
        private System.Windows.Forms.MenuItem menuGETCODE;
        private System.Windows.Forms.MenuItem menuCOLLECTION;
        private System.Windows.Forms.MenuItem menuDRAFT;
        private System.Windows.Forms.MenuItem menuBACK;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.Label label1;
        private _TextBox txt_TITLE;
        private System.Windows.Forms.Label label3;
        private _TextBox txt_CONTENT;
        private Microsoft.WindowsMobile.PocketOutlook.OutlookSession outlookSession;

        public QRCodeSM()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The code is stored before the controls are built, and the load handler later reads its
        /// SM and TXT values.
        /// </summary>
        public QRCodeSM(CodeSM code)
        {
            this.sCode = code;
            InitializeComponent();
            outlookSession = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();
        }
        /// <summary>
        /// Only the recognition menu entry sets this to true, just before closing, which separates
        /// that close from the return and exit entries.
        /// </summary>
        public bool ShowCodeIdentify;
        private void QRCodeSM_Load(object sender, EventArgs e)
        {
            //顯示
                txt_TITLE.ReadOnly=this.sub;
                // In contact mode the entry is relabelled to choosing a contact, which matches
                // what its click handler does when sub is false.
                if (!sub) 
                {
                    menuGETCODE.Text = "选择联系人";
                }
                txt_TITLE.Text = sCode.SM;
                txt_CONTENT.Text = sCode.TXT;
                return;
        }

        #region 菜单响应事件
        /// <summary>
        /// 控制返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuRETURN_Click(object sender, EventArgs e)
        {
                this.Close();
        }
        /// <summary>
        /// 退出程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuBACK_Click(object sender, System.EventArgs e)
        {
                MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
                Application.Exit();
        }

        /// <summary>
        /// 使用短信发送信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuPOST_Click(object sender, EventArgs e)
        {
            try
            {
                // Sends whatever the recipient box currently holds, which may be a typed or picked
                // number rather than the code's original SM value.
                SendSMSMsg(this.txt_TITLE.Text,this.txt_CONTENT.Text);
            }
            catch
            {
                MessageBox.Show("信息发送失败");  
            }
        }

        /// <summary>
        /// 条码识别
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuGETCODE_Click(object sender, EventArgs e)
        {
            if (sub)
            {
                this.ShowCodeIdentify = true;
                this.Close();
            }
            else 
            {
                Microsoft.WindowsMobile.Forms.ChooseContactDialog myDialog = new Microsoft.WindowsMobile.Forms.ChooseContactDialog();
                myDialog.Title = "选择联系人";
                if (myDialog.ShowDialog() == DialogResult.OK)
                {
                    // The picked contact's mobile number is trimmed and replaces the recipient
                    // text; cancelling the dialog leaves the box unchanged.
                    string phoneNum = myDialog.SelectedContact.MobileTelephoneNumber.Trim();
                    txt_TITLE.Text = phoneNum;    
                }
                

            }
        }

        /// <summary>
        /// 保存到我的收藏
        /// </summary>
        private void menuCOLLECTION_Click(object sender, EventArgs e)
        {
            try
            {
                // When ReplaceValue.conCount returns false, nothing is written and the user is
                // told the collection is full.
                if (ReplaceValue.conCount())
                {
                    StreamWriter stream;
                    // Appending keeps earlier records, and the file is created on the first save.
                    if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))  //文件存在
                    {
                        stream = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    else  //文件不存在
                    {
                        stream = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    //写文件
                    StringBuilder temp = new StringBuilder("4");
                    // Each record is one line: the leading marker, then an SM: tag and a TXT: tag,
                    // each followed by its box text passed through ReplaceValue.replaceValue.
                    temp.Append("SM:").Append(ReplaceValue.replaceValue(this.txt_TITLE.Text));
                    temp.Append("TXT:").Append(ReplaceValue.replaceValue(this.txt_CONTENT.Text));
                    // The finally block closes the writer even if the write throws, and the outer
                    // catch then reports the failure.
                    try
                    {
                        stream.WriteLine(temp.ToString());
                    }
                    finally
                    {
                        stream.Close();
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
        /// 添加到草稿箱
        /// </summary>
        private void menuDRAFT_Click(object sender,EventArgs e)
        {
            try
            {
                // Unlike sending, the draft body comes from the code's original TXT rather than
                // the content box, and the title is passed as an empty string.
                SmsSaveToDraft(this.txt_TITLE.Text, "", this.sCode.TXT, 1);
                MessageBox.Show("成功保存至草稿箱");
            }
            catch 
            {
                MessageBox.Show("保存至草稿箱失败"); 
            }
        }

        private void menuItemMMS_Click(object sender, EventArgs e)
        {
            // Sends an MMS to the recipient box's number with an empty title and the code's
            // original text.
            SendMMSMsg(this.txt_TITLE.Text,"",this.sCode.TXT);
        }
        #endregion
    }
}
