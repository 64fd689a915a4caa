/*
 * Shows an about screen with a bold title and a version line under a single menu item that closes
 * the form. Both texts are read from pageclass.titleText and pageclass.CurrVersion once, while
 * InitializeComponent builds the form, so later changes to those values are not shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace obdato
{
    /// <summary>
    /// 关于窗体：程序名称和版本
    /// </summary>
    public class FormAbout : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.Label lbl_TITLE;
        private System.Windows.Forms.Label lbl_VERSION;

        public FormAbout()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only
            // base.Dispose runs, which also disposes the labels held in Controls.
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
            this.lbl_TITLE = new System.Windows.Forms.Label();
            this.lbl_VERSION = new System.Windows.Forms.Label();
            //
            // mainMenu
            //
            this.mainMenu.MenuItems.Add(this.menuRETURN);
            // 
            // menuRETURN
            // 
            this.menuRETURN.Text = "返回";
            this.menuRETURN.Click += new System.EventHandler(this.menuRETURN_Click);
            // 
            // lbl_TITLE
            // 
            this.lbl_TITLE.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.lbl_TITLE.Location = new System.Drawing.Point(3, 80);
            this.lbl_TITLE.Size = new System.Drawing.Size(234, 26);
            this.lbl_TITLE.Text = pageclass.titleText;
            this.lbl_TITLE.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lbl_VERSION
            // 
            this.lbl_VERSION.Location = new System.Drawing.Point(3, 112);
            this.lbl_VERSION.Size = new System.Drawing.Size(234, 20);
            this.lbl_VERSION.Text = "版本: " + pageclass.CurrVersion;
            this.lbl_VERSION.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FormAbout
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.lbl_VERSION);
            this.Controls.Add(this.lbl_TITLE);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
        }
        #endregion

        private void menuRETURN_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
