/*
 * Shows a plain-text code's subject and content from a CodeTxt in read-only boxes, and offers
 * saving it to the collection file, barcode recognition, Return and Exit. The constructor stores
 * the code before InitializeComponent, and the Load handler fills the boxes from it. Barcode
 * recognition closes the form with ShowCodeIdentify set to true, while Return closes it with the
 * flag still false.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Text;


namespace obdato
{
    public class QRCodeTxt : System.Windows.Forms.Form
    {

        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu;

        private CodeTxt sCode;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItem = new System.Windows.Forms.MenuItem();
            this.menuGETCODE = new System.Windows.Forms.MenuItem();
            this.menuCOLLECTION = new System.Windows.Forms.MenuItem();
            this.menuBACK = new System.Windows.Forms.MenuItem();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_SUB = new _TextBox();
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
            this.menuItem.MenuItems.Add(this.menuGETCODE);
            this.menuItem.MenuItems.Add(this.menuCOLLECTION);
            this.menuItem.MenuItems.Add(this.menuBACK);
            this.menuItem.Text = "选项";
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
            this.label1.Text = "主　题:";
            // 
            // txt_SUB
            // 
            this.txt_SUB.Location = new System.Drawing.Point(55, 10);
            this.txt_SUB.Name = "txt_SUB";
            this.txt_SUB.ReadOnly = true;
            this.txt_SUB.Size = new System.Drawing.Size(178, 21);
            this.txt_SUB.TabIndex = 0;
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
            // QRCodeTxt
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txt_CONTENT);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_SUB);
            this.Controls.Add(this.label1);
            this.Menu = mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeTxt_Load);
        }
        private System.Windows.Forms.MenuItem menuItem;
        private System.Windows.Forms.MenuItem menuGETCODE;
        private System.Windows.Forms.MenuItem menuCOLLECTION;
        private System.Windows.Forms.MenuItem menuBACK;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.Label label1;
        private _TextBox txt_SUB;
        private System.Windows.Forms.Label label3;
        private _TextBox txt_CONTENT;

        public QRCodeTxt(CodeTxt code)
        {
            this.sCode = code;
            InitializeComponent();
        }
        /// <summary>
        /// This flag has no initializer, so it stays false unless menuGETCODE_Click sets it just
        /// before closing.
        /// </summary>
        public bool ShowCodeIdentify;
        private void QRCodeTxt_Load(object sender, EventArgs e)
        {
            //顯示
            txt_SUB.Text = sCode.SUB;
            txt_CONTENT.Text = sCode.TXT;
        }

        #region 菜单响应事件
        /// <summary>
        /// 控制返回
        /// </summary>
        private void menuRETURN_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 退出程序
        /// </summary>
        private void menuBACK_Click(object sender, System.EventArgs e)
        {
            MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
            Application.Exit();
        }

        /// <summary>
        /// 条码识别
        /// </summary>
        private void menuGETCODE_Click(object sender, EventArgs e)
        {
            this.ShowCodeIdentify = true;
            this.Close();
        }

        /// <summary>
        /// 保存到我的收藏
        /// </summary>
        private void menuCOLLECTION_Click(object sender, EventArgs e)
        {
            try
            {
                // When conCount returns false, nothing is written and the user is told the
                // collection is limited to 50 records.
                if (ReplaceValue.conCount())
                {
                    StreamWriter stream;
                    if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))  //文件存在
                    {
                        stream = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    else  //文件不存在
                    {
                        stream = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    }
                    //写文件
                    StringBuilder temp = new StringBuilder("6");
                    // The record is the tag 6 followed by SUB: and TXT:, with their values passed
                    // through replaceValue, on one line. If replaceValue leaves x and y unchanged,
                    // the line is 6SUB:xTXT:y.
                    temp.Append("SUB:").Append(ReplaceValue.replaceValue(sCode.SUB));
                    temp.Append("TXT:").Append(ReplaceValue.replaceValue(sCode.TXT));
                    try
                    {
                        stream.WriteLine(temp.ToString());
                    }
                    finally
                    {
                        // Closing in finally releases the file even when WriteLine throws.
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
        #endregion
    }
}
