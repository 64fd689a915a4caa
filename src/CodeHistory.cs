/*
 * Shows two tabs over one list view: a scan log and a favourites list, each read from its own text
 * file and shown newest first. GetCodeLog and GetCollection turn each line into a label and an
 * icon based on its first character. They keep the raw lines in logs or codes at the same index as
 * the list items, so the menu handlers can find the selected line through FocusedItem.Index.
 * ChangePage reopens a stored line according to its type: it starts the browser with a built URL,
 * sends a validation request, or shows a modal detail dialog. Those dialogs can open
 * FormCodeIdentify through ShowIdenFrm, whose result goes to ShowInfo, which appends a log line in
 * the layout GetCodeLog parses and then acts on the code.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Text;

using System.Runtime.InteropServices;

namespace obdato
{
    /// <summary>
    /// The form keeps all its state in instance fields and reads and rewrites the two history files
    /// directly through the GetFilePath paths.
    /// </summary>
    public class CodeHistory : System.Windows.Forms.Form
    {

        /// <summary>
        /// 创建界面.
        /// </summary>
        /// 

        #region 添加窗体控件
        private System.Windows.Forms.ImageList buttonList;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Return closes only this form, while the Exit entry in the options submenu ends the whole
        /// application.
        /// </summary>
        private System.Windows.Forms.MenuItem menuRETURN;
        #endregion

        //处理图形的对象
        private System.Windows.Forms.ImageList imageList;
        //扫码日志和收藏分页面标题栏的对象
        private System.Windows.Forms.ColumnHeader columnHeader;

        //扫码日志和收藏分页面的对象
        private System.Windows.Forms.ListView pan_CODELOG;

        //扫码日志和收藏分页表头
        private System.Windows.Forms.PictureBox btn_COLLECTION;
        /// <summary>
        /// These two picture boxes work as tab buttons: their Click handlers set tabType, reload
        /// the list and swap images from buttonList to mark the active tab.
        /// </summary>
        private System.Windows.Forms.PictureBox btn_CODELOG;

        //判断扫码日志或收藏列表是否点击
        private Boolean stype = false;
        /// <summary>
        /// stype guards actions on the log tab and ltype guards actions on the favourites tab. The
        /// list's SelectedIndexChanged sets both to true. GetCodeLog clears only stype and
        /// GetCollection clears only ltype, so after every reload the user must select an item
        /// again before open, add or delete will act.
        /// </summary>
        private Boolean ltype = false;

        //标示扫码日志和收藏.   日志:0 收藏:1
        private int tabType = 0;

        /// <summary>
        /// Entries of the options submenu, in order Open, Add to favourites, Delete, Delete all,
        /// Exit; each Click handler forwards to a menuXXX_Click method.
        /// </summary>
        private System.Windows.Forms.MenuItem menuItemOpen;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;

        //这是在处理调用菜单事件时，回终点击菜单两次
        private Boolean menuclick = false;

        /// <summary>
        /// Raw lines of the favourites file, newest first; while the favourites tab is shown, entry
        /// i is the line behind list item i.
        /// </summary>
        private ArrayList codes = new ArrayList();
        /// <summary>
        /// Raw lines of the scan log, newest first and at most 20; while the log tab is shown,
        /// entry i is the line behind list item i.
        /// </summary>
        private ArrayList logs = new ArrayList();


        /// <summary>
        /// Passed unchanged to every FormCodeIdentify that ShowIdenFrm opens.
        /// </summary>
        string intfaceid = "";
        public CodeHistory(string intfaceid)
        {
            // The id is stored before InitializeComponent runs; the list is filled later by the
            // Load handler, not by the constructor.
            this.intfaceid = intfaceid;
            InitializeComponent();
        }

        //应用程序播放
        [System.Runtime.InteropServices.DllImport("CoreDll.DLL", EntryPoint = "CreateProcess", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine
          , IntPtr lpProcessAttributes, IntPtr lpThreadAttributes
          , int boolInheritHandles, int dwCreationFlags
          , IntPtr lpEnvironment, IntPtr lpszCurrentDir
          , IntPtr si, IntPtr pi);

        //发送短信 (AdLib.dll)
        [System.Runtime.InteropServices.DllImport("AdLib.dll", EntryPoint = "SendSMSMsg", CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        public static extern int SendSMSMsg(string ToMobile, string Txt);


        /// <summary>
        /// 释放被窗体使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //释放资源
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码
        /// <summary>
        /// Builds every control from embedded resources. Both the form and the list view send
        /// KeyDown to CodeHistory_KeyDown, so Left and Right switch tabs whether or not the list
        /// has focus. imageList holds twelve icons indexed by record type, and buttonList holds the
        /// four tab-button images used by the two tab handlers. The title comes from
        /// pageclass.titleText.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CodeHistory));
            this.buttonList = new System.Windows.Forms.ImageList();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.imageList = new System.Windows.Forms.ImageList();
            this.columnHeader = new System.Windows.Forms.ColumnHeader();
            this.pan_CODELOG = new System.Windows.Forms.ListView();
            this.btn_COLLECTION = new System.Windows.Forms.PictureBox();
            this.btn_CODELOG = new System.Windows.Forms.PictureBox();
            this.menuItemOpen = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            //
            // buttonList
            //
            this.buttonList.ImageSize = new System.Drawing.Size(65, 22);
            this.buttonList.Images.Clear();
            this.buttonList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.buttonList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.buttonList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.buttonList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            //
            // mainMenu
            //
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            this.mainMenu.MenuItems.Add(this.menuItem1);
            //
            // menuItem1
            //
            this.menuItem1.MenuItems.Add(this.menuItemOpen);
            this.menuItem1.MenuItems.Add(this.menuItem2);
            this.menuItem1.MenuItems.Add(this.menuItem3);
            this.menuItem1.MenuItems.Add(this.menuItem4);
            this.menuItem1.MenuItems.Add(this.menuItem5);
            this.menuItem1.Text = "选项";
            //
            // menuRETURN
            //
            this.menuRETURN.Text = "返回";
            this.menuRETURN.Click += new System.EventHandler(this.menuRETURN_Click);
            //
            // imageList
            //
            this.imageList.Images.Clear();
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource13"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource14"))));
            this.imageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource15"))));
            //
            // columnHeader
            //
            this.columnHeader.Text = "扫码日志列表";
            this.columnHeader.Width = 100;
            //
            // pan_CODELOG
            //
            this.pan_CODELOG.Columns.Add(this.columnHeader);
            this.pan_CODELOG.FullRowSelect = true;
            this.pan_CODELOG.Location = new System.Drawing.Point(0, 6);
            this.pan_CODELOG.Size = new System.Drawing.Size(240, 228);
            this.pan_CODELOG.SmallImageList = this.imageList;
            this.pan_CODELOG.View = System.Windows.Forms.View.Details;
            this.pan_CODELOG.SelectedIndexChanged += new System.EventHandler(this.pan_CODELOG_SelectedIndexChanged);
            this.pan_CODELOG.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CodeHistory_KeyDown);
            //
            // btn_COLLECTION
            //
            this.btn_COLLECTION.Image = ((System.Drawing.Image)(resources.GetObject("btn_COLLECTION.Image")));
            this.btn_COLLECTION.Location = new System.Drawing.Point(65, 240);
            this.btn_COLLECTION.Size = new System.Drawing.Size(65, 22);
            this.btn_COLLECTION.Click += new System.EventHandler(this.btn_COLLECTION_Click);
            //
            // btn_CODELOG
            //
            this.btn_CODELOG.Image = ((System.Drawing.Image)(resources.GetObject("btn_CODELOG.Image")));
            this.btn_CODELOG.Location = new System.Drawing.Point(0, 240);
            this.btn_CODELOG.Size = new System.Drawing.Size(65, 22);
            this.btn_CODELOG.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.btn_CODELOG.Click += new System.EventHandler(this.btn_CODELOG_Click);
            //
            // menuItemOpen
            //
            this.menuItemOpen.Text = "打开";
            this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
            //
            // menuItem2
            //
            this.menuItem2.Text = "加入收藏";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            //
            // menuItem3
            //
            this.menuItem3.Text = "删除";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            //
            // menuItem4
            //
            this.menuItem4.Text = "全部删除";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            //
            // menuItem5
            //
            this.menuItem5.Text = "退出";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            //
            // CodeHistory
            //
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.pan_CODELOG);
            this.Controls.Add(this.btn_COLLECTION);
            this.Controls.Add(this.btn_CODELOG);
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Text = pageclass.titleText;
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CodeHistory_KeyDown);
            this.Load += new System.EventHandler(this.CodeHistory_Load);
        }
        #endregion

        //返回
        private void menuRETURN_Click(object sender, System.EventArgs e)
        {
            // Closes this history form only; the rest of the application keeps running.
            this.Close();
        }

        //退出
        private void menuBACK_Click(object sender, System.EventArgs e)
        {
            // Exit entry: after the message the whole application ends, not just this form.
            MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
            Application.Exit();
        }

        //初始化加载页面
        private void CodeHistory_Load(object sender, System.EventArgs e)
        {
            // Layout is computed from the actual form size. The list fills everything above a
            // 38-pixel strip, and the two 65-pixel tab buttons sit side by side in that strip. For
            // example, a Height of 300 gives a 262-pixel list and puts both buttons at Top 262.
            this.pan_CODELOG.Height = this.Height - 38;
            this.pan_CODELOG.Width = this.Width;
            this.pan_CODELOG.Top = 0;
            this.btn_CODELOG.Width = 65;
            this.btn_CODELOG.Height = 22;
            this.btn_COLLECTION.Left = 65;

            this.btn_CODELOG.Top = this.Height - 38;
            this.btn_COLLECTION.Top = this.Height - 38;

            // The single column is made 10 pixels narrower than the form.
            columnHeader.Width = this.Width - 10;
            // The result of ReplaceValue.conCount is not used here; the call runs once before the
            // log tab is first filled.
            ReplaceValue.conCount();
            // The log tab is loaded first, which matches the initial tabType of 0.
            GetCodeLog();

            // Focus moves to the list so that arrow keys reach CodeHistory_KeyDown through the
            // list's KeyDown event.
            pan_CODELOG.Focus();
        }

        //取字符长度
        private int StrLength(char[] str)
        {
            // Computes a weighted length: characters from 0x00 to 0x7F count 1 and all others
            // count 2. GetCodeLog and GetCollection compare this with Length to tell whether a
            // name is pure ASCII. For example, "AB,CD" gives 5 both ways, while a three-character
            // string with two non-ASCII characters has Length 3 but gives 5 here.
            int length = 0;
            for (int i = 0; i < str.Length; ++i)
            {
                if (str[i] <= '\x007f' && str[i] >= '\x0000')
                {
                    ++length;
                }
                else
                {
                    length += 2;
                }
            }
            return length;
        }

        //获取扫码日志记录
        private void GetCodeLog()
        {
            // Both the raw-line list and the view are cleared first, so logs and the list items
            // start out aligned at index 0.
            string lineTxt = "";
            logs.Clear();
            this.pan_CODELOG.Items.Clear();

            // If the log file does not exist, the list stays empty; the header text and the stype
            // flag are still reset below.
            if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
            {
                System.IO.StreamReader sr = new System.IO.StreamReader(GetFilePath.CODELOG_FILE_NAME);
                // CRLF is replaced by LF before splitting, so Windows line endings leave no
                // trailing '\r' in any entry.
                string temp = sr.ReadToEnd().Replace("\r\n", "\n");
                string[] codeLogs = temp.Split('\n');
                sr.Close();

                int i = 0;
                string typeName = "";
                string typeValue = "";
                while (i < codeLogs.Length)
                {
                    // At most 20 entries are shown. Older lines are neither displayed nor kept in
                    // logs.
                    if (this.pan_CODELOG.Items.Count >= 20)
                    {
                        break;
                    }
                    // The array is read from its end because new scans are appended, which puts
                    // the list in newest-first order. For a file "A\nB\n" the split gives
                    // ["A","B",""], and i = 0, 1, 2 visits "", "B", "A".
                    lineTxt = codeLogs[codeLogs.Length - 1 - i];
                    System.Windows.Forms.ListViewItem my_item = new System.Windows.Forms.ListViewItem();
                    // i is advanced before the blank check, so the walk still moves on when a line
                    // is skipped.
                    i++;
                    // Blank lines, including the empty element after a final newline, get neither
                    // a list item nor an entry in logs.
                    if (lineTxt.Trim().Length == 0)
                    {
                        continue;
                    }

                    // The first character is the record type: a digit 0-9 written by ShowInfo, or
                    // one of the letters U, F, S. It also becomes the icon index below.
                    string code = lineTxt.Substring(0, 1);
                    if (code.Equals("0"))        //处理比价
                    {
                        typeName = "比价_";
                        // "0EANCODE:" is nine characters long, so the value is the barcode that
                        // follows it, up to the first ';'.
                        typeValue = lineTxt.Substring(9, lineTxt.IndexOf(";") - 9);
                    }
                    else if (code.Equals("1"))   //处理网址
                    {
                        typeName = "网址_";
                        // Web-address lines show everything after the type digit. For example,
                        // "1DW:U:abc" is displayed as "DW:U:abc" before truncation.
                        typeValue = lineTxt.Substring(1, lineTxt.Length - 1);
                    }
                    else if (code.Equals("2"))   //处理预置
                    {
                        typeName = "预置_";
                        typeValue = lineTxt.Substring(1, lineTxt.Length - 1);
                    }
                    else if (code.Equals("3"))   //处理名片
                    {
                        // Card lines start with "3N:", so the name is read from index 3 up to the
                        // first ';'.
                        typeName = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);

                        // A comma splits the name, and only its first two parts are used. A pure
                        // ASCII name is shown swapped with a space, so "Smith,John" becomes "John
                        // Smith". If the name has any non-ASCII character, the original order is
                        // kept and the parts are joined with no separator.
                        if (typeName.IndexOf(",") != -1)
                        {
                            string[] nstr = typeName.Split(','); //把字符串string 通过分隔符转换成 字符串数组string[] 

                            if (typeName.Length == StrLength(typeName.ToCharArray()))
                            {
                                typeName = "名片_";
                                typeValue = nstr[1] + " " + nstr[0];
                            }
                            else
                            {
                                typeName = "名片_";
                                typeValue = nstr[0] + nstr[1];
                            }
                        }
                        else
                        {
                            // Without a comma, the whole name is the shown value.
                            typeValue = typeName;
                            typeName = "名片_";
                        }

                    }
                    else if (code.Equals("4"))   //处理短信
                    {
                        typeName = "短信_";
                        // "4SM:" is four characters long, so the value starts at index 4. The same
                        // offset holds for the "5TO:", "7BN:", "8BN:" and "9BN:" lines that
                        // ShowInfo writes.
                        typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                    }
                    else if (code.Equals("5"))   //处理邮件
                    {
                        typeName = "邮件_";
                        typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                    }
                    else if (code.Equals("6"))   //处理文本
                    {
                        typeName = "文本_";
                        // "6SUB:" is five characters long, hence the offset of 5.
                        typeValue = lineTxt.Substring(5, lineTxt.IndexOf(";") - 5);
                    }
                    else if (code.Equals("7"))   //处理业务
                    {
                        typeName = "业务_";
                        typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                    }
                    else if (code.Equals("8"))   //处理短信业务
                    {
                        typeName = "短信业务_";
                        typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                    }
                    else if (code.Equals("9"))   //处理电话
                    {
                        typeName = "电话_";
                        typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                    }
                    else if (code.Equals("U"))   //处理URL
                    {
                        // For U lines, the label is the text between the type letter and the first
                        // ':', and no value is shown. code is remapped to "1" so the web-address
                        // icon is used.
                        typeName = lineTxt.Substring(1, lineTxt.IndexOf(":") - 1);
                        typeValue = "";
                        code = "1";
                    }
                    else if (code.Equals("F"))   //处理防伪
                    {
                        typeName = "防伪_";
                        typeValue = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);
                        // F and S are letters, so code is rewritten to an icon index (10 and 11)
                        // before int.Parse below. Both types skip a three-character prefix.
                        code = "10";
                    }
                    else if (code.Equals("S"))   //处理食安
                    {
                        typeName = "食品安全_";
                        typeValue = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);
                        code = "11";
                    }

                    // The raw line is stored alongside its item, so logs[i] is the line behind
                    // item i. menuOPEN_Click, menuCOLLECTION_Click and menuDELETE_Click rely on
                    // this.
                    logs.Add(lineTxt);
                    // Values longer than 11 characters are cut to 11 characters plus "...". For
                    // example, a 14-character value shows its first 11 characters followed by
                    // "...".
                    if (typeValue.Length > 11)
                    {
                        typeValue = typeValue.Substring(0, 11) + "...";
                    }
                    my_item.Text = typeName + typeValue;
                    // The icon index equals the numeric type code, which covers imageList's twelve
                    // images 0-11.
                    my_item.ImageIndex = int.Parse(code);
                    this.pan_CODELOG.Items.Add(my_item);
                }
            }

            // The header is reset here because CodeHistory_KeyDown may have written other text
            // into the same column.
            columnHeader.Text = "扫码日志列表";
            // Any earlier selection referred to items that were just replaced, so the log tab
            // needs a new selection.
            stype = false;
            return;
        }

        //获取收藏记录
        private void GetCollection()
        {
            // Uses the same parsing as GetCodeLog, but reads the favourites file, keeps raw lines
            // in codes and stops at 50 items. Unlike GetCodeLog, any exception is caught and its
            // message shown, which leaves the list only partly filled.
            try
            {
                string lineTxt = "";
                codes.Clear();
                this.pan_CODELOG.Items.Clear();
                if (System.IO.File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                {

                    System.IO.StreamReader sr = new System.IO.StreamReader(GetFilePath.COLLECTION_FILE_NAME);
                    string temp = sr.ReadToEnd().Replace("\r\n", "\n");
                    string[] codeLogs = temp.Split('\n');

                    sr.Close();

                    int i = 0;
                    string typeName = "";
                    string typeValue = "";
                    while (i < codeLogs.Length)
                    {
                        // Favourites show up to 50 entries, the same limit stated in the
                        // add-to-favourites message.
                        if (pan_CODELOG.Items.Count >= 50)
                        {
                            break;
                        }

                        // The walk goes backward, so the most recently added favourite appears
                        // first.
                        lineTxt = codeLogs[codeLogs.Length - 1 - i];
                        System.Windows.Forms.ListViewItem my_item = new System.Windows.Forms.ListViewItem();
                        i++;
                        if (lineTxt.Trim().Length == 0)
                        {
                            continue;
                        }

                        string code = lineTxt.Substring(0, 1);
                        if (code.Equals("0"))        //处理比价
                        {
                            typeName = "比价_";
                            typeValue = lineTxt.Substring(9, lineTxt.IndexOf(";") - 9);
                        }
                        else if (code.Equals("1"))   //处理网址
                        {
                            typeName = "网址_";
                            typeValue = lineTxt.Substring(1, lineTxt.Length - 1);
                        }
                        else if (code.Equals("2"))   //处理预置
                        {
                            typeName = "预置_";
                            typeValue = lineTxt.Substring(1, lineTxt.Length - 1);
                        }
                        else if (code.Equals("3"))   //处理名片
                        {
                            typeName = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);

                            if (typeName.IndexOf(",") != -1)
                            {
                                string[] nstr = typeName.Split(','); //把字符串string 通过分隔符转换成 字符串数组string[] 

                                if (typeName.Length == StrLength(typeName.ToCharArray()))
                                {
                                    typeName = "名片_";
                                    typeValue = nstr[1] + " " + nstr[0];
                                }
                                else
                                {
                                    typeName = "名片_";
                                    typeValue = nstr[0] + nstr[1];
                                }
                            }
                            else
                            {
                                typeValue = typeName;
                                typeName = "名片_";
                            }

                        }
                        else if (code.Equals("4"))   //处理短信
                        {
                            typeName = "短信_";
                            typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                        }
                        else if (code.Equals("5"))   //处理邮件
                        {
                            typeName = "邮件_";
                            typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                        }
                        else if (code.Equals("6"))   //处理文本
                        {
                            typeName = "文本_";
                            typeValue = lineTxt.Substring(5, lineTxt.IndexOf(";") - 5);
                        }
                        else if (code.Equals("7"))   //处理业务
                        {
                            typeName = "业务_";
                            typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                        }
                        else if (code.Equals("8"))   //处理短信业务
                        {
                            typeName = "短信业务_";
                            typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                        }
                        else if (code.Equals("9"))   //处理电话
                        {
                            typeName = "电话_";
                            typeValue = lineTxt.Substring(4, lineTxt.IndexOf(";") - 4);
                        }
                        else if (code.Equals("U"))   //处理URL
                        {
                            typeName = lineTxt.Substring(1, lineTxt.IndexOf(":") - 1);
                            typeValue = "";
                            code = "1";
                        }
                        else if (code.Equals("F"))   //处理防伪
                        {
                            typeName = "防伪_";
                            typeValue = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);
                            code = "10";
                        }
                        else if (code.Equals("S"))   //处理食安
                        {
                            typeName = "食品安全_";
                            typeValue = lineTxt.Substring(3, lineTxt.IndexOf(";") - 3);
                            code = "11";
                        }

                        // codes[i] holds the raw line behind item i; open and delete on this tab
                        // use it.
                        codes.Add(lineTxt);
                        if (typeValue.Length > 11)
                        {
                            typeValue = typeValue.Substring(0, 11) + "...";
                        }
                        my_item.Text = typeName + typeValue;
                        my_item.ImageIndex = int.Parse(code);
                        this.pan_CODELOG.Items.Add(my_item);
                    }
                }
                // The title is set only after loading succeeds; if an exception occurs, this line
                // is skipped and the header keeps its previous text.
                columnHeader.Text = "我的收藏列表";
                // ltype is cleared so that open and delete on this tab wait for a new selection.
                ltype = false;
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        //处理扫码日志和我的收藏纪录，调用指定类型的播放器
        private void ChangePage(string code)
        {
            // The first character chooses the branch, and the rest is passed on without it. For
            // "4SM:123;TXT:hi;" the type is "4" and code becomes "SM:123;TXT:hi;".
            string type = code.Substring(0, 1);
            code = code.Substring(1);
            string urlway = "";

            if (type.Equals("0"))            //比价
            {
                try
                {
                    urlway = "http://www.cmcode.cn/compare/wapsearch/server.jsp";
                    urlway += "?code=";
                    // code starts with "EANCODE:" (8 characters), so this takes the barcode up to
                    // the first ';'. If there is no ';', Substring throws, and the catch reports
                    // it as a network failure.
                    urlway += code.Substring(8, code.IndexOf(";") - 8);
                    urlway += "&type=1&ver=";
                    // The device IMEI from GetIMEI is sent as the ver parameter.
                    urlway += GetIMEI.GetIMEINumber();

                    // Starts the browser with the URL as its command line. The int result is not
                    // checked, so only exceptions from building the URL reach the catch.
                    CreateProcess("iexplore.exe", urlway, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
                catch
                {
                    MessageBox.Show("连接网络失败");
                }
            }
            else if (type.Equals("1"))       //网址
            {
                try
                {
                    urlway = "http://wap.qr2net.com/d/";
                    urlway += "?dw=";
                    // Skips the five-character "DW:U:" prefix that ShowInfo writes for web-address
                    // codes.
                    urlway += code.Substring(5, code.IndexOf(";") - 5);
                    urlway += "&ver=";
                    urlway += GetIMEI.GetIMEINumber();

                    CreateProcess("iexplore.exe", urlway, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
                catch
                {
                    MessageBox.Show("连接网络失败");
                }
            }
            else if (type.Equals("2"))      //预置
            {
                try
                {
                    // Strips the "DX:" prefix and compares the rest with a fixed preset id. Only
                    // that preset does anything: it sends a fixed SMS through AdLib.dll. Errors
                    // are ignored.
                    if (code.Substring(3).StartsWith("SS.VOTE.A.20070115"))
                    {
                        SendSMSMsg("6655304", "Sy");
                    }
                }
                catch
                {
                }
            }
            else if (type.Equals("3"))      //名片
            {
                try
                {
                    // Card fields are filled from the key/value pairs that CodeParse.getCodeInfo
                    // extracts from the stored text; keys not listed in the switch are ignored.
                    CodeCard myCodeCard = new CodeCard();

                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "N":
                                myCodeCard.N = arrvalue[i].ToString();
                                break;
                            case "TIL":
                                myCodeCard.TIL = arrvalue[i].ToString();
                                break;
                            case "DIV":
                                myCodeCard.DIV = arrvalue[i].ToString();
                                break;
                            case "COR":
                                myCodeCard.COR = arrvalue[i].ToString();
                                break;
                            case "ADR":
                                myCodeCard.ADR = arrvalue[i].ToString();
                                break;
                            case "ZIP":
                                myCodeCard.ZIP = arrvalue[i].ToString();
                                break;
                            case "TEL":
                                myCodeCard.TEL = arrvalue[i].ToString();
                                break;
                            case "M":
                                myCodeCard.M = arrvalue[i].ToString();
                                break;
                            case "FAX":
                                myCodeCard.FAX = arrvalue[i].ToString();
                                break;
                            case "EM":
                                myCodeCard.EM = arrvalue[i].ToString();
                                break;
                            case "URL":
                                myCodeCard.URL = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    // The dialog is modal. After it closes, ShowCodeIdentify decides whether to go
                    // on to identification through ShowIdenFrm.
                    QRCodeCard frmCard = new QRCodeCard(myCodeCard);
                    frmCard.ShowDialog();

                    if (frmCard.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmCard.Dispose();
                    }
                    else
                    {
                        frmCard.Dispose();
                    }

                }
                catch
                {
                    // Only this card branch reports failures; the dialog branches below catch
                    // exceptions and show nothing.
                    MessageBox.Show("文件加载失败");
                }

            }
            else if (type.Equals("4"))      //短信
            {
                try
                {
                    // Follows the card pattern: parse key/value pairs, copy the known keys (SM,
                    // TXT), show the dialog modally, then go to identification if requested.
                    CodeSM myCodeSM = new CodeSM();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "SM":
                                myCodeSM.SM = arrvalue[i].ToString();
                                break;
                            case "TXT":
                                myCodeSM.TXT = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeSM frmSM = new QRCodeSM(myCodeSM);
                    frmSM.ShowDialog();

                    if (frmSM.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmSM.Dispose();
                    }
                    else
                    {
                        frmSM.Dispose();
                    }

                }
                catch
                {
                }
            }
            else if (type.Equals("5"))      //邮件
            {
                try
                {
                    // Mail records use the keys TO, SUB and TXT; any other key is ignored.
                    CodeMail myCodeMail = new CodeMail();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "TO":
                                myCodeMail.TO = arrvalue[i].ToString();
                                break;
                            case "SUB":
                                myCodeMail.SUB = arrvalue[i].ToString();
                                break;
                            case "TXT":
                                myCodeMail.TXT = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeMail frmMail = new QRCodeMail(myCodeMail);
                    frmMail.ShowDialog();

                    if (frmMail.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmMail.Dispose();
                    }
                    else
                    {
                        frmMail.Dispose();
                    }

                }
                catch
                {
                }
            }
            else if (type.Equals("6"))      //文本
            {
                try
                {
                    // Text records use the keys SUB and TXT.
                    CodeTxt myCodeTxt = new CodeTxt();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "SUB":
                                myCodeTxt.SUB = arrvalue[i].ToString();
                                break;
                            case "TXT":
                                myCodeTxt.TXT = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeTxt frmTxt = new QRCodeTxt(myCodeTxt);
                    frmTxt.ShowDialog();

                    if (frmTxt.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmTxt.Dispose();
                    }
                    else
                    {
                        frmTxt.Dispose();
                    }

                }
                catch
                {
                }


            }
            else if (type.Equals("7"))      //业务
            {
                try
                {
                    // Service records use the keys BN, INTR, COD and ST.
                    CodeWap myCodeWap = new CodeWap();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "BN":
                                myCodeWap.BN = arrvalue[i].ToString();
                                break;
                            case "INTR":
                                myCodeWap.INTR = arrvalue[i].ToString();
                                break;
                            case "COD":
                                myCodeWap.COD = arrvalue[i].ToString();
                                break;
                            case "ST":
                                myCodeWap.ST = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeWap frmWap = new QRCodeWap(myCodeWap);
                    frmWap.ShowDialog();

                    if (frmWap.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmWap.Dispose();
                    }
                    else
                    {
                        frmWap.Dispose();
                    }

                }
                catch
                {
                }
            }
            else if (type.Equals("8"))      //短信业务
            {
                try
                {
                    // SMS-service records use the keys BN, INTR, DG, SID and ST.
                    CodeSms myCodeSms = new CodeSms();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "BN":
                                myCodeSms.BN = arrvalue[i].ToString();
                                break;
                            case "INTR":
                                myCodeSms.INTR = arrvalue[i].ToString();
                                break;
                            case "DG":
                                myCodeSms.DG = arrvalue[i].ToString();
                                break;
                            case "SID":
                                myCodeSms.SID = arrvalue[i].ToString();
                                break;
                            case "ST":
                                myCodeSms.ST = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeSms frmSms = new QRCodeSms(myCodeSms);
                    frmSms.ShowDialog();

                    if (frmSms.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmSms.Dispose();
                    }
                    else
                    {
                        frmSms.Dispose();
                    }

                }
                catch
                {
                }
            }
            else if (type.Equals("9"))      //电话
            {
                try
                {
                    // Phone records use the keys BN, INTR, IVR and ST.
                    CodeIvr myCodeIvr = new CodeIvr();
                    ArrayList arrkey, arrvalue;
                    CodeParse.getCodeInfo(code, out arrkey, out arrvalue);
                    for (int i = 0; i < arrkey.Count; i++)
                    {
                        switch (arrkey[i].ToString())
                        {
                            case "BN":
                                myCodeIvr.BN = arrvalue[i].ToString();
                                break;
                            case "INTR":
                                myCodeIvr.INTR = arrvalue[i].ToString();
                                break;
                            case "IVR":
                                myCodeIvr.IVR = arrvalue[i].ToString();
                                break;
                            case "ST":
                                myCodeIvr.ST = arrvalue[i].ToString();
                                break;
                            default:
                                break;
                        }
                    }

                    QRCodeIvr frmIvr = new QRCodeIvr(myCodeIvr);
                    frmIvr.ShowDialog();

                    if (frmIvr.ShowCodeIdentify)
                    {
                        ShowIdenFrm();
                        frmIvr.Dispose();
                    }
                    else
                    {
                        frmIvr.Dispose();
                    }

                }
                catch
                {
                }

            }
            else if (type.Equals("U"))     //URL
            {
                try
                {

                    // The URL is the text between the first ':' and the first ';' of the remaining
                    // code.
                    string str = code.Substring(code.IndexOf(":") + 1, (code.IndexOf(";") - code.IndexOf(":") - 1));
                    CreateProcess("iexplore.exe", str, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                }
                catch
                {
                    MessageBox.Show("连接网络失败");
                }

            }
            else if (type.Equals("F"))     //防伪
            {
                try
                {
                    string retXML = "";


                    // The whole stored line, type letter included, is XML-escaped by
                    // FormCodeIdentify.XmlText and sent with the IMEI in a ValidateCode request;
                    // operid is left empty.
                    string Body = "<Table><ControlData><control><action>ValidateCode</action><barcode>" + FormCodeIdentify.XmlText(type + code) + "</barcode><ver>" + GetIMEI.GetIMEINumber() + "</ver><operid></operid></control></ControlData></Table>";

                    // When the result is true, the text that SendMsg.xmlPath returns for the reply
                    // is shown. When it is false, nothing is displayed.
                    bool bl = SendMsg.CheckUpdate(Body, out retXML);
                    if (bl)
                    {
                        MessageBox.Show(SendMsg.xmlPath(retXML));
                    }
                }
                catch
                {
                    MessageBox.Show("连接网络失败");
                }
            }
            else if (type.Equals("S"))     //食安
            {
                try
                {
                    urlway = "http://www.cmcode.cn/safefood/SafeFoodConctrol/MainConctrol_Service.jsp";
                    urlway += "?fc=";
                    // Skips a two-character prefix after the type letter and sends the rest, up to
                    // ';', as the fc parameter.
                    urlway += code.Substring(2, code.IndexOf(";") - 2);
                    urlway += "&tp=i&ver=";
                    urlway += GetIMEI.GetIMEINumber();

                    CreateProcess("iexplore.exe", urlway, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

                }
                catch
                {
                    MessageBox.Show("连接网络失败");
                }
            }
        }

        //打开指定记录
        private void menuOPEN_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                // tabType chooses which raw list is indexed. The item index maps straight into
                // logs or codes because both were filled in display order.
                if (tabType == 0)
                {
                    if (stype == false)
                    {
                        MessageBox.Show("请选择一条日志记录");
                    }
                    else
                    {
                        // FocusedItem can be null when no item has focus; the resulting exception
                        // ends in the catch's load-failed message.
                        ChangePage(logs[this.pan_CODELOG.FocusedItem.Index].ToString());
                    }

                }
                else if (tabType == 1)
                {
                    if (ltype == false)
                    {
                        MessageBox.Show("请选择一条收藏记录");
                    }
                    else
                    {
                        ChangePage(codes[this.pan_CODELOG.FocusedItem.Index].ToString());
                    }
                }
                // Focus returns to the list so the arrow keys keep switching tabs.
                pan_CODELOG.Focus();
            }
            catch
            {
                MessageBox.Show("文件加载失败");
            }
        }

        //加入收藏
        private void menuCOLLECTION_Click(System.Object sender, System.EventArgs e)
        {
            // This handler is only reachable from the log tab, because menuItem2 is disabled while
            // favourites are shown. stype confirms that a log item was selected since the last
            // reload.
            if (stype == true)
            {
                try
                {
                    // When ReplaceValue.conCount returns false, nothing is written and the
                    // 50-record limit message is shown instead.
                    if (ReplaceValue.conCount())
                    {
                        // The raw log line is copied unchanged, so favourites keep the same layout
                        // that GetCollection parses.
                        StringBuilder sb = new StringBuilder(logs[pan_CODELOG.FocusedItem.Index].ToString());
                        StreamWriter sw = null;
                        // Appends to the existing file, or creates it on first use. Either way the
                        // new entry lands last, which GetCollection shows first.
                        if (System.IO.File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                        {
                            sw = System.IO.File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                        }
                        else
                        {
                            sw = System.IO.File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                        }

                        sw.WriteLine(sb.ToString());
                        MessageBox.Show("保存收藏成功！");
                        sw.Close();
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
            else
            {
                MessageBox.Show("请选择一条日志记录");
            }

        }

        //删除
        private void menuDELETE_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                string fileName = "";
                if (tabType == 0)
                {
                    if (stype == true)
                    {
                        fileName = GetFilePath.CODELOG_FILE_NAME;
                        // The focused item's index is also its index in logs.
                        int selectIndex = this.pan_CODELOG.FocusedItem.Index;
                        // CreateText empties the log file; it is then rebuilt only from what logs
                        // holds.
                        StreamWriter sw = System.IO.File.CreateText(fileName);
                        pan_CODELOG.Controls.Clear();

                        // logs is newest first, so writing from the last index down restores file
                        // order (oldest first), and the next load still shows the newest entry on
                        // top. For example, with logs [C,B,A] and C selected, A is written first,
                        // then B.
                        for (int i = logs.Count - 1; i >= 0; i--)
                        {
                            if (i != selectIndex)
                            {
                                sw.WriteLine(logs[i]);
                            }
                        }


                        sw.Close();
                        // Reloading re-parses the rewritten file, realigns logs with the list and
                        // clears stype.
                        GetCodeLog();
                        MessageBox.Show("删除数据成功！");
                    }
                    else
                    {
                        MessageBox.Show("请选择一条日志记录");
                    }
                }
                else
                {
                    if (ltype == true)
                    {
                        fileName = GetFilePath.COLLECTION_FILE_NAME;
                        // The focused item's index is also its index in codes.
                        int selectIndex = this.pan_CODELOG.FocusedItem.Index;
                        StreamWriter sw = System.IO.File.CreateText(fileName);
                        pan_CODELOG.Controls.Clear();

                        // Same reverse walk as for the log, so the favourites file stays oldest
                        // first.
                        for (int i = codes.Count - 1; i >= 0; i--)
                        {
                            if (i != selectIndex)
                            {
                                sw.WriteLine(codes[i]);
                            }
                        }

                        sw.Close();
                        // Reloading realigns codes with the list and clears ltype.
                        GetCollection();
                        MessageBox.Show("删除数据成功！");
                    }
                    else
                    {
                        MessageBox.Show("请选择一条收藏记录");
                    }
                }
            }
            catch
            {
                MessageBox.Show("删除数据失败！");
            }
        }

        //全部删除
        private void menuDELETEALL_Click(System.Object sender, System.EventArgs e)
        {
            try
            {
                StreamWriter sw = null;
                if (tabType == 0)
                {
                    // CreateText leaves an empty file for the current tab; no confirmation is
                    // asked before this.
                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                    logs.Clear();
                    // The flag is reset so later actions ask for a new selection.
                    stype = false;
                }
                else
                {
                    sw = System.IO.File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    codes.Clear();
                    ltype = false;
                }

                // The view is cleared directly instead of reloaded, since the file is now empty.
                pan_CODELOG.Items.Clear();

                sw.Close();
                MessageBox.Show("全部删除数据成功！");
            }
            catch
            {
                MessageBox.Show("全部删除数据失败！");
            }
        }

        //点击扫码日志按钮处理事件
        private void btn_CODELOG_Click(object sender, System.EventArgs e)
        {
            this.tabType = 0;
            // Images 0 and 3 mark the log tab as active; the favourites handler uses images 1 and
            // 2.
            this.btn_CODELOG.Image = buttonList.Images[0];
            this.btn_COLLECTION.Image = buttonList.Images[3];
            GetCodeLog();
            // Adding to favourites works only from the log tab, so the entry is enabled here and
            // disabled in the favourites handler.
            menuItem2.Enabled = true;
        }

        //点击我的收藏按钮处理事件
        private void btn_COLLECTION_Click(object sender, System.EventArgs e)
        {
            this.tabType = 1;
            this.btn_CODELOG.Image = buttonList.Images[1];
            this.btn_COLLECTION.Image = buttonList.Images[2];
            GetCollection();
            menuItem2.Enabled = false;
        }

        //点击键盘处理事件
        private void CodeHistory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //如果悬浮标签是收藏，则往左侧移动按钮改变样式
            if (e.KeyCode == System.Windows.Forms.Keys.Left)
            {
                // Left only acts while favourites are shown, so pressing it on the log tab changes
                // nothing.
                if (tabType == 1)
                {
                    pan_CODELOG.Columns[0].Text = "扫码日志列表";
                    btn_CODELOG_Click(sender, e);
                }
            }

            //如果悬浮标签是日志，则往右侧移动按钮改变样式
            if (e.KeyCode == System.Windows.Forms.Keys.Right)
            {
                if (tabType == 0)
                {
                    // GetCollection replaces this header with its own title once loading succeeds.
                    pan_CODELOG.Columns[0].Text = "扫码收藏列表";
                    btn_COLLECTION_Click(sender, e);
                }
            }
        }

        /*临时处理激活窗体,列表已经滚动到上次记录,需要进行刷新    ------!!*/
        private void CodeHistory_GotFocus(object sender, EventArgs e)
        {
            // Reloads whichever tab is current, rebuilding the list and clearing that tab's
            // selection flag.
            if (tabType == 1)
            {
                GetCollection();
            }
            else
            {
                GetCodeLog();
            }
        }


        private void ShowIdenFrm()
        {
            try
            {
                // Opens the identification form modally with intfaceid and a true flag.
                FormCodeIdentify frmCIden = new FormCodeIdentify(intfaceid, true);
                frmCIden.ShowDialog();

                // When isRealy is false, the form is disposed and shown again by a recursive call,
                // so the user stays in identification until it returns with isRealy true.
                if (frmCIden.isRealy == false)
                {
                    frmCIden.Dispose();

                    ShowIdenFrm();
                }
                else
                {
                    // A non-null myQRCode is passed to ShowInfo, which logs and opens it. ShowInfo
                    // may call back into this method, nesting further dialogs.
                    if (frmCIden.myQRCode != null)
                    {
                        ShowInfo(frmCIden.myQRCode);
                    }
                }

                frmCIden.Dispose();
            }
            catch (Exception ex)
            {
                // Any exception from the identification chain is shown as its message text.
                MessageBox.Show(ex.Message);
            }
        }
        //每个条码实际信息的描述区
        private void ShowInfo(QRCode qrCode)
        {
            // A null code does nothing.
            if (qrCode != null)
            {
                object CodeContent = qrCode.CodeContent;
                string urlway = "";
                // Each case first tries to append a log line and then, in finally, acts on the
                // code. The action therefore happens even when the log write fails or is skipped.
                switch (qrCode.CodeType)
                {
                    case QRCodeType.CodeParity:
                        #region addcode
                        CodeParity CodePar = (CodeParity)CodeContent;

                        try
                        {
                            // ReplaceValue.logCount gates the write. When it returns false, the
                            // scan is not logged but is still handled.
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                // The line is "0" + "EANCODE:" + value: GetCodeLog reads the value
                                // from index 9, and ChangePage reads it from index 8 after
                                // removing the type.
                                StringBuilder sb = new StringBuilder("0");

                                sb.Append("EANCODE:").Append(ReplaceValue.replaceValue(CodePar.EANCODE));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                urlway = "http://www.cmcode.cn/compare/wapsearch/server.jsp";
                                urlway += "?code=";
                                // The URL uses the raw EANCODE, not the replaceValue form written
                                // to the log.
                                urlway += CodePar.EANCODE;
                                urlway += "&type=1&ver=";
                                urlway += GetIMEI.GetIMEINumber();

                                CreateProcess("iexplore.exe", urlway, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);

                            }
                            catch
                            {
                                MessageBox.Show("连接网络失败");
                            }
                        }
                        #endregion
                        break;

                    case QRCodeType.CodeDW:
                        #region add code
                        CodeDW CodeDw = (CodeDW)CodeContent;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                StringBuilder sb = new StringBuilder("1");

                                // Written as "1DW:U:" + value, the layout ChangePage reads by
                                // skipping "DW:U:".
                                sb.Append("DW:U:" + ReplaceValue.replaceValue(CodeDw.DWCODE));
                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                urlway = "http://wap.qr2net.com/d/";
                                urlway += "?dw=";
                                urlway += CodeDw.DWCODE;
                                urlway += "&ver=";
                                urlway += GetIMEI.GetIMEINumber();

                                CreateProcess("iexplore.exe", urlway, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                            }
                            catch
                            {
                                MessageBox.Show("连接网络失败");
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeDX:
                        #region add code
                        CodeDX CodeDx = (CodeDX)CodeContent;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                StringBuilder sb = new StringBuilder("2");

                                // Written as "2DX:" + value; ChangePage later strips "DX:" for the
                                // preset check.
                                sb.Append("DX:" + ReplaceValue.replaceValue(CodeDx.DXCODE));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {
                                // The live scan compares the whole DXCODE for equality, while
                                // ChangePage tests the stored text with StartsWith.
                                if (CodeDx.DXCODE.Equals("SS.VOTE.A.20070115"))
                                {
                                    SendSMSMsg("6655304", "Sy");
                                }
                            }
                            catch
                            {
                            }

                        }
                        #endregion
                        break;
                    case QRCodeType.CodeCard:
                        #region add code

                        CodeCard CodeC = (CodeCard)CodeContent;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("3");

                                // Fields are appended back to back as label:value, with no
                                // separator added here. GetCodeLog reads the name from index 3 up
                                // to the first ';'.
                                sb.Append("N:").Append(ReplaceValue.replaceValue(CodeC.N));
                                sb.Append("TIL:").Append(ReplaceValue.replaceValue(CodeC.TIL));
                                sb.Append("DIV:").Append(ReplaceValue.replaceValue(CodeC.DIV));
                                sb.Append("COR:").Append(ReplaceValue.replaceValue(CodeC.COR));
                                sb.Append("ADR:").Append(ReplaceValue.replaceValue(CodeC.ADR));
                                sb.Append("ZIP:").Append(ReplaceValue.replaceValue(CodeC.ZIP));
                                sb.Append("TEL:").Append(ReplaceValue.replaceValue(CodeC.TEL));
                                sb.Append("M:").Append(ReplaceValue.replaceValue(CodeC.M));
                                sb.Append("FAX:").Append(ReplaceValue.replaceValue(CodeC.FAX));
                                sb.Append("EM:").Append(ReplaceValue.replaceValue(CodeC.EM));
                                sb.Append("URL:").Append(ReplaceValue.replaceValue(CodeC.URL));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeCard frmCard = new QRCodeCard(CodeC);
                                // ShowCodeIdentify is preset to true, so unless the dialog clears
                                // it, closing the dialog leads back to identification.
                                frmCard.ShowCodeIdentify = true;
                                frmCard.ShowDialog();

                                if (frmCard.ShowCodeIdentify)
                                {
                                    frmCard.Dispose();

                                    // The card dialog is disposed before ShowIdenFrm, so it is
                                    // gone before the next identification form opens.
                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmCard.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }

                        #endregion
                        break;
                    case QRCodeType.CodeSM:
                        #region add code
                        CodeSM sCodeC = (CodeSM)CodeContent;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("4");

                                // The "4SM:" prefix gives the four-character offset used when
                                // listing.
                                sb.Append("SM:").Append(ReplaceValue.replaceValue(sCodeC.SM));
                                sb.Append("TXT:").Append(ReplaceValue.replaceValue(sCodeC.TXT));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeSM frmSM = new QRCodeSM(sCodeC);
                                frmSM.ShowCodeIdentify = true;
                                frmSM.ShowDialog();

                                if (frmSM.ShowCodeIdentify)
                                {
                                    frmSM.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmSM.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeMail:
                        #region add code
                        CodeMail mCodeC = (CodeMail)CodeContent;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("5");

                                // The "5TO:" prefix matches the four-character offset GetCodeLog
                                // uses for mail lines.
                                sb.Append("TO:").Append(ReplaceValue.replaceValue(mCodeC.TO));
                                sb.Append("SUB:").Append(ReplaceValue.replaceValue(mCodeC.SUB));
                                sb.Append("TXT:").Append(ReplaceValue.replaceValue(mCodeC.TXT));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeMail frmMail = new QRCodeMail(mCodeC);
                                frmMail.ShowCodeIdentify = true;
                                frmMail.ShowDialog();

                                if (frmMail.ShowCodeIdentify)
                                {
                                    frmMail.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmMail.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeTxt:
                        #region add code
                        CodeTxt tCodeC = (CodeTxt)CodeContent;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("6");

                                // The "6SUB:" layout matches the five-character offset used for
                                // text lines in the list.
                                sb.Append("SUB:").Append(ReplaceValue.replaceValue(tCodeC.SUB));
                                sb.Append("TXT:").Append(ReplaceValue.replaceValue(tCodeC.TXT));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeTxt frmTxt = new QRCodeTxt(tCodeC);
                                frmTxt.ShowCodeIdentify = true;
                                frmTxt.ShowDialog();

                                if (frmTxt.ShowCodeIdentify)
                                {
                                    frmTxt.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmTxt.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeWap:
                        #region add code
                        CodeWap wCodeC = (CodeWap)CodeContent;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("7");

                                // The "7BN:" layout matches the four-character offset used when
                                // listing.
                                sb.Append("BN:").Append(ReplaceValue.replaceValue(wCodeC.BN));
                                sb.Append("INTR:").Append(ReplaceValue.replaceValue(wCodeC.INTR));
                                sb.Append("COD:").Append(ReplaceValue.replaceValue(wCodeC.COD));
                                sb.Append("ST:").Append(ReplaceValue.replaceValue(wCodeC.ST));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeWap frmWap = new QRCodeWap(wCodeC);
                                frmWap.ShowCodeIdentify = true;
                                frmWap.ShowDialog();

                                if (frmWap.ShowCodeIdentify)
                                {
                                    frmWap.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmWap.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeSms:
                        #region add code
                        CodeSms SmsCodeC = (CodeSms)CodeContent;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("8");

                                // The "8BN:" layout matches the four-character offset used when
                                // listing.
                                sb.Append("BN:").Append(ReplaceValue.replaceValue(SmsCodeC.BN));
                                sb.Append("INTR:").Append(ReplaceValue.replaceValue(SmsCodeC.INTR));
                                sb.Append("DG:").Append(ReplaceValue.replaceValue(SmsCodeC.DG));
                                sb.Append("SID:").Append(ReplaceValue.replaceValue(SmsCodeC.SID));
                                sb.Append("ST:").Append(ReplaceValue.replaceValue(SmsCodeC.ST));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeSms frmSms = new QRCodeSms(SmsCodeC);
                                frmSms.ShowCodeIdentify = true;
                                frmSms.ShowDialog();

                                if (frmSms.ShowCodeIdentify)
                                {
                                    frmSms.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmSms.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    case QRCodeType.CodeIvr:
                        #region add code
                        CodeIvr ivrCodeC = (CodeIvr)CodeContent;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw = null;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                }
                                else
                                {
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder sb = new StringBuilder("9");

                                // The "9BN:" layout matches the four-character offset used when
                                // listing.
                                sb.Append("BN:").Append(ReplaceValue.replaceValue(ivrCodeC.BN));
                                sb.Append("INTR:").Append(ReplaceValue.replaceValue(ivrCodeC.INTR));
                                sb.Append("IVR:").Append(ReplaceValue.replaceValue(ivrCodeC.IVR));
                                sb.Append("ST:").Append(ReplaceValue.replaceValue(ivrCodeC.ST));

                                sw.WriteLine(sb.ToString());
                                sw.Close();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            try
                            {

                                QRCodeIvr frmIvr = new QRCodeIvr(ivrCodeC);
                                frmIvr.ShowCodeIdentify = true;
                                frmIvr.ShowDialog();

                                if (frmIvr.ShowCodeIdentify)
                                {
                                    frmIvr.Dispose();

                                    ShowIdenFrm();
                                }
                                else
                                {
                                    frmIvr.Dispose();
                                }

                            }
                            catch
                            {
                            }
                        }
                        #endregion
                        break;
                    default:
                        // Unrecognised code types only show a message; nothing is logged.
                        MessageBox.Show("此条码无法解析\n可能是非正常的条码");
                        break;
                }

            }
        }

        //点击某个日志列表记录触发事件
        private void pan_CODELOG_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Any selection change marks both tabs as selected; each reload routine clears only
            // its own flag.
            this.stype = true;
            this.ltype = true;
        }

        private void menuView_KeyDown(object sender, KeyEventArgs e)
        {

        }

        #region "菜单"
        private void menuItemOpen_Click(object sender, EventArgs e)
        {
            // The handlers in this region only forward menu clicks to the menuXXX_Click methods
            // above.
            this.menuOPEN_Click(sender, e);
        }

        private void menuItem2_Click(object sender, EventArgs e)
        {
            this.menuCOLLECTION_Click(sender, e);
        }

        private void menuItem3_Click(object sender, EventArgs e)
        {
            this.menuDELETE_Click(sender, e);
        }

        private void menuItem4_Click(object sender, EventArgs e)
        {
            this.menuDELETEALL_Click(sender, e);
        }

        private void menuItem5_Click(object sender, EventArgs e)
        {
            // The Exit entry forwards to menuBACK_Click, which ends the application.
            this.menuBACK_Click(sender, e);
        }
        #endregion
    }

}
