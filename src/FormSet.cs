/*
 * Edits the application settings in AppSet. FormSet_Load copies auto-identify, cartoon, volume and
 * scroll into three check boxes and a track bar. The save item passes them back through
 * AppSet.SaveSet and closes the form, while the return item closes without saving, so on-screen
 * edits are dropped.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace obdato
{
    /// <summary>
    /// 设置窗体：自动识别、搜索卡通、搜索音量、屏幕滚动
    /// </summary>
    public class FormSet : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.MenuItem menuSAVE;
        private _CheckBox chk_AUTO;
        private _CheckBox chk_CARTOON;
        private System.Windows.Forms.Label lbl_VOLUME;
        /// <summary>
        /// trackVOLUME keeps the default Minimum of 0 and has Maximum 4, so AppSet.VolumeValue must
        /// lie in 0 to 4, or setting Value in FormSet_Load throws ArgumentOutOfRangeException.
        /// </summary>
        private System.Windows.Forms.TrackBar trackVOLUME;
        private _CheckBox chk_SCROLL;

        public FormSet()
        {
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
            this.chk_AUTO = new obdato._CheckBox();
            this.chk_CARTOON = new obdato._CheckBox();
            this.lbl_VOLUME = new System.Windows.Forms.Label();
            this.trackVOLUME = new System.Windows.Forms.TrackBar();
            this.chk_SCROLL = new obdato._CheckBox();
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
            // chk_AUTO
            // 
            this.chk_AUTO.__Name = "chk_AUTO";
            this.chk_AUTO.__TabIndex = 0;
            this.chk_AUTO.Location = new System.Drawing.Point(9, 10);
            this.chk_AUTO.Size = new System.Drawing.Size(224, 20);
            this.chk_AUTO.Text = "自动识别";
            // 
            // chk_CARTOON
            // 
            this.chk_CARTOON.__Name = "chk_CARTOON";
            this.chk_CARTOON.__TabIndex = 1;
            this.chk_CARTOON.Location = new System.Drawing.Point(9, 36);
            this.chk_CARTOON.Size = new System.Drawing.Size(224, 20);
            this.chk_CARTOON.Text = "显示搜索卡通";
            // 
            // lbl_VOLUME
            // 
            this.lbl_VOLUME.Location = new System.Drawing.Point(9, 66);
            this.lbl_VOLUME.Size = new System.Drawing.Size(224, 17);
            this.lbl_VOLUME.Text = "搜索音量:";
            // 
            // trackVOLUME
            // 
            this.trackVOLUME.Location = new System.Drawing.Point(9, 84);
            this.trackVOLUME.Maximum = 4;
            this.trackVOLUME.Size = new System.Drawing.Size(224, 45);
            // 
            // chk_SCROLL
            // 
            this.chk_SCROLL.__Name = "chk_SCROLL";
            this.chk_SCROLL.__TabIndex = 2;
            this.chk_SCROLL.Location = new System.Drawing.Point(9, 134);
            this.chk_SCROLL.Size = new System.Drawing.Size(224, 20);
            this.chk_SCROLL.Text = "屏幕滚动";
            // 
            // FormSet
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.chk_SCROLL);
            this.Controls.Add(this.trackVOLUME);
            this.Controls.Add(this.lbl_VOLUME);
            this.Controls.Add(this.chk_CARTOON);
            this.Controls.Add(this.chk_AUTO);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.FormSet_Load);
        }
        #endregion

        private void FormSet_Load(object sender, EventArgs e)
        {
            chk_AUTO.Checked = AppSet.AutoIdentify;
            chk_CARTOON.Checked = AppSet.ShowCartoon;
            trackVOLUME.Value = AppSet.VolumeValue;
            //屏幕滚动，0为滚动，1为不滚动
            chk_SCROLL.Checked = AppSet.ScreenScroll == 0;
        }

        private void menuRETURN_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        private void menuSAVE_Click(object sender, EventArgs e)
        {
            // A checked scroll box is saved as 0 and an unchecked one as 1, the reverse of the
            // test in FormSet_Load, so a save followed by a reload keeps the same tick.
            AppSet.SaveSet(chk_AUTO.Checked, chk_CARTOON.Checked, trackVOLUME.Value, chk_SCROLL.Checked ? 0 : 1);
            this.Close();
        }
    }
}
