/*
 * Shows a small bookmark form for a CodeWap. On Load it fills the editable name box from BN and
 * the read-only multi-line box from COD. Save passes the trimmed name and COD to CActions.KeepURL,
 * confirms and closes. If saving throws, it shows the message and leaves the form open. Return
 * closes without saving.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace obdato
{
    //把业务网址加入书签，名称可修改（默认为业务名称）
    public class QRCodeWapSave : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuSAVE;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.Label label1;
        private _TextBox txt_NAME;
        private System.Windows.Forms.Label label2;
        private _TextBox txt_URL;
        /// <summary>
        /// Set in the constructor and read by Load and Save; the constructor does not check it, so
        /// a null code only fails once the form loads.
        /// </summary>
        private CodeWap sCode;

        public QRCodeWapSave(CodeWap code)
        {
            sCode = code;
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.menuSAVE = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_NAME = new obdato._TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_URL = new obdato._TextBox();
            //
            // mainMenu
            //
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            this.mainMenu.MenuItems.Add(this.menuSAVE);
            // 
            // menuRETURN
            // 
            this.menuRETURN.Text = "返回";
            this.menuRETURN.Click += new System.EventHandler(this.menuRETURN_Click);
            // 
            // menuSAVE
            // 
            this.menuSAVE.Text = "保存";
            this.menuSAVE.Click += new System.EventHandler(this.menuSAVE_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 14);
            this.label1.Size = new System.Drawing.Size(50, 17);
            this.label1.Text = "名　称:";
            // 
            // txt_NAME
            // 
            this.txt_NAME.__Name = "txt_NAME";
            this.txt_NAME.__TabIndex = 0;
            this.txt_NAME.Location = new System.Drawing.Point(55, 10);
            this.txt_NAME.Size = new System.Drawing.Size(178, 21);
            this.txt_NAME.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(9, 39);
            this.label2.Size = new System.Drawing.Size(50, 17);
            this.label2.Text = "网　址:";
            // 
            // txt_URL
            // 
            this.txt_URL.__Name = "txt_URL";
            this.txt_URL.__TabIndex = 1;
            this.txt_URL.Location = new System.Drawing.Point(9, 58);
            this.txt_URL.Multiline = true;
            this.txt_URL.ReadOnly = true;
            this.txt_URL.Size = new System.Drawing.Size(224, 60);
            this.txt_URL.TabIndex = 1;
            // 
            // QRCodeWapSave
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.txt_URL);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txt_NAME);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeWapSave_Load);
        }
        #endregion

        private void QRCodeWapSave_Load(object sender, System.EventArgs e)
        {
            this.txt_NAME.Text = sCode.BN;
            this.txt_URL.Text = sCode.COD;
        }

        private void menuRETURN_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 加入书签
        /// </summary>
        private void menuSAVE_Click(object sender, System.EventArgs e)
        {
            try
            {
                // The URL comes from sCode.COD, not from the read-only box, and trimming keeps
                // surrounding spaces out of the stored name.
                CActions.KeepURL(this.txt_NAME.Text.Trim(), sCode.COD);
                MessageBox.Show("保存成功！");
                Close();
            }
            catch (Exception er)
            {
                // Any failure from KeepURL keeps the form open, so the user can change the name
                // and try again.
                MessageBox.Show(er.Message);
            }
        }
    }
}
