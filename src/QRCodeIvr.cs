/*
 * Shows one barcode record (CodeIvr) on a Windows Mobile form and offers actions on it. It can
 * dial the record's access number or service phones, text a summary by SMS, append it to the
 * collection file, or open a web page. The Load handler lays controls out top to bottom, sizing
 * the content label from a character-width estimate, and records the controls it places in myAL.
 * When the content is wider than the form, a horizontal scrollbar appears. Its ValueChanged
 * handler slides all myAL controls by 20 pixels per step.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;

using System.Collections;
using OpenNETCF.Tapi;
using Microsoft.WindowsMobile.PocketOutlook;

namespace obdato
{
	public class QRCodeIvr : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.HScrollBar hScrollBar2;
        /// <summary>
        /// Pixels moved per scrollbar unit; it is set to 20 only when the scrollbar is shown.
        /// </summary>
        private int iStep;
        /// <summary>
        /// Scroll value already applied to the controls, so each change moves them by the
        /// difference only.
        /// </summary>
        private int iCurrScrollValue;
        private _LinkLabel link_COMMEND;
        private _LinkLabel link_VISIT;
        private System.Windows.Forms.Label lbl_PHONE;
        private System.Windows.Forms.Label lbl_CONTENT;
        /// <summary>
        /// Controls that shift together on horizontal scrolling, filled during Load.
        /// </summary>
        private System.Collections.ArrayList myAL = new ArrayList();
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuGETCODE;
        private System.Windows.Forms.MenuItem menuCOLLECTION;
        private System.Windows.Forms.MenuItem menuBACK;
        private System.Windows.Forms.MenuItem menuRETURN;
        private System.Windows.Forms.Label lbl_WEB;
        private _LinkLabel link_WEB;
        private _Panel panel2;
        private System.Windows.Forms.Label lbl_IVR;
        private CodeIvr sCode;
        private OutlookSession outlookSession;

        //是否点击条码识别，默认为false
        public bool ShowCodeIdentify = false;


		public QRCodeIvr()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// The record stored here supplies every text the Load handler shows; the Outlook session
		/// created here is released in Dispose.
		/// </summary>
		public QRCodeIvr(CodeIvr code)
		{
			//
			// Required for Windows Form Designer support
			//
			sCode = code;
			InitializeComponent();
            outlookSession = new OutlookSession();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (outlookSession != null)
				{
					outlookSession.Dispose();
				}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.lbl_PHONE = new System.Windows.Forms.Label();
            this.lbl_CONTENT = new System.Windows.Forms.Label();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuRETURN = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuGETCODE = new System.Windows.Forms.MenuItem();
            this.menuCOLLECTION = new System.Windows.Forms.MenuItem();
            this.menuBACK = new System.Windows.Forms.MenuItem();
            this.lbl_WEB = new System.Windows.Forms.Label();
            this.lbl_IVR = new System.Windows.Forms.Label();
            this.panel2 = new obdato._Panel();
            this.link_WEB = new obdato._LinkLabel();
            this.link_COMMEND = new obdato._LinkLabel();
            this.link_VISIT = new obdato._LinkLabel();
            this.hScrollBar2 = new System.Windows.Forms.HScrollBar();
            // 
            // lbl_PHONE
            // 
            this.lbl_PHONE.Location = new System.Drawing.Point(3, 175);
            this.lbl_PHONE.Size = new System.Drawing.Size(68, 17);
            this.lbl_PHONE.Text = "客服电话:";
            // 
            // lbl_CONTENT
            // 
            this.lbl_CONTENT.Location = new System.Drawing.Point(3, 57);
            this.lbl_CONTENT.Size = new System.Drawing.Size(234, 17);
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
            // lbl_WEB
            // 
            this.lbl_WEB.Location = new System.Drawing.Point(57, 204);
            this.lbl_WEB.Size = new System.Drawing.Size(126, 17);
            this.lbl_WEB.Text = "免费条码生成网站:";
            // 
            // lbl_IVR
            // 
            this.lbl_IVR.Location = new System.Drawing.Point(3, 0);
            this.lbl_IVR.Size = new System.Drawing.Size(234, 22);
            // 
            // panel2
            // 
            this.panel2.__Name = "panel2";
            this.panel2.BackColor = System.Drawing.SystemColors.HotTrack;
            this.panel2.Location = new System.Drawing.Point(0, 23);
            this.panel2.Size = new System.Drawing.Size(240, 1);
            // 
            // link_WEB
            // 
            this.link_WEB.__Name = "link_WEB";
            this.link_WEB.__TabIndex = 102;
            this.link_WEB.Location = new System.Drawing.Point(57, 221);
            this.link_WEB.Size = new System.Drawing.Size(126, 20);
            this.link_WEB.Text = "www.obdato.example";
            this.link_WEB.Click += new System.EventHandler(this.link_WEB_Click);
            // 
            // link_COMMEND
            // 
            this.link_COMMEND.__Name = "link_COMMEND";
            this.link_COMMEND.__TabIndex = 101;
            this.link_COMMEND.Location = new System.Drawing.Point(3, 153);
            this.link_COMMEND.Size = new System.Drawing.Size(87, 22);
            this.link_COMMEND.Text = "我要推荐";
            this.link_COMMEND.Click += new System.EventHandler(this.link_COMMEND_Click);
            // 
            // link_VISIT
            // 
            this.link_VISIT.__Name = "link_VISIT";
            this.link_VISIT.__TabIndex = 0;
            this.link_VISIT.Location = new System.Drawing.Point(3, 26);
            this.link_VISIT.Size = new System.Drawing.Size(234, 15);
            this.link_VISIT.Text = "立即拨通";
            this.link_VISIT.Click += new System.EventHandler(this.link_VISIT_Click);
            // 
            // hScrollBar2
            // 
            this.hScrollBar2.Location = new System.Drawing.Point(3, 255);
            this.hScrollBar2.Size = new System.Drawing.Size(234, 13);
            this.hScrollBar2.ValueChanged += new System.EventHandler(this.hScrollBar2_ValueChanged);
            // 
            // QRCodeIvr
            // 
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.hScrollBar2);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.lbl_IVR);
            this.Controls.Add(this.link_WEB);
            this.Controls.Add(this.link_COMMEND);
            this.Controls.Add(this.link_VISIT);
            this.Controls.Add(this.lbl_WEB);
            this.Controls.Add(this.lbl_PHONE);
            this.Controls.Add(this.lbl_CONTENT);
            this.Menu = this.mainMenu;
            this.Text = pageclass.titleText;
            this.Load += new System.EventHandler(this.QRCodeIvr_Load);

		}
		#endregion

		/// <summary>
		/// Positions run from the top: title, dial link at 25, content, service phones, recommend
		/// link, then web label and link, each later Top derived from the control above it.
		/// </summary>
		private void QRCodeIvr_Load(object sender, System.EventArgs e)
		{
			this.lbl_IVR.Text = sCode.BN;
			Size size = new Size();

			int iMaxChar = 0,iMaxEnter = 1;

            //给link_visit设置首次显示位置
            this.link_VISIT.Top = 25;

			StrLength(sCode.IVR.ToCharArray(),ref iMaxChar,ref iMaxEnter);

			size.Height = iMaxEnter * 17;
			iMaxChar = iMaxChar*8;

			if ( iMaxChar > this.Width)
			{
				size.Width = iMaxChar;
			}
            else
            {
                size.Width = this.Width;
            }

            //设置Label的位置和显示信息
			this.link_VISIT.Text = "立即拨通[" + (sCode.IVR.ToUpper().IndexOf("P") < 0 ? sCode.IVR : sCode.IVR.Substring(0, sCode.IVR.ToUpper().IndexOf("P"))) + "]";
			myAL.Add(this.link_VISIT);
			// StrLength only raises MaxLen and adds to Height, so both counters are reset before
			// measuring the next text.
			iMaxChar = 0;
			iMaxEnter = 1;
            this.lbl_CONTENT.Top = this.link_VISIT.Location.Y + this.link_VISIT.Height;
			StrLength(sCode.INTR.ToCharArray(),ref iMaxChar,ref iMaxEnter);
			// Each unit is taken as 8 pixels wide and each line as 17 high: 40 non-ASCII
			// characters count 80 units, giving 640 pixels, wider than the 240-pixel form, which
			// later brings up the scrollbar.
			iMaxChar = iMaxChar*8;
			if ( iMaxChar > this.Width)
			{
				size.Width = iMaxChar;
			}
            else
            {
                size.Width = this.Width;
            }
			size.Height = iMaxEnter * 17;
			this.lbl_CONTENT.Width = size.Width;
			this.lbl_CONTENT.Height = size.Height;
			this.lbl_CONTENT.Text = sCode.INTR;
			myAL.Add(this.lbl_CONTENT);
			
			int i=0;

			//如过客服号码为空，则不显示
			if (sCode.ST.Trim().Length == 0)
			{
				// With no service numbers i stays 0 and no phone links are created.
				lbl_PHONE.Visible = false;
			}
			else
			{
                //设置客服电话的位置和显示信息
                this.lbl_PHONE.Top = this.lbl_CONTENT.Height + this.lbl_CONTENT.Location.Y + 25;
                myAL.Add(this.lbl_PHONE);
                foreach (string s in sCode.ST.Split(','))
                {
                    _LinkLabel l = new _LinkLabel();
                    // The first number sits 20 pixels below lbl_PHONE and later ones at (i+1)*17,
                    // i.e. 34, 51, 68, so links one and two are 14 pixels apart and the rest 17.
                    if (i == 0)
                    {
                        l.Location = new Point(3, this.lbl_PHONE.Location.Y + (i + 1) * 20);
                    }
                    else
                    {
                        l.Location = new Point(3, this.lbl_PHONE.Location.Y + (i + 1) * 17);
                    }
                    l.__Name = "link" + i;
                    l.__TabIndex = i + 1;
                    l.Size = new Size(223, 17);
                    l.Text = s;
                    l.Click += new EventHandler(ClickPhone);
                    this.Controls.Add(l);
                    myAL.Add(l);
                    i++;
                }
				
			}

			//根据label的高度和位置计算link_commend的位置
			int iLinkTop = this.lbl_CONTENT.Height + this.lbl_CONTENT.Location.Y + 25 + (i+2)*17;

			//如果ivr接入号为空则不显示
			if (sCode.IVR.Trim().Length == 0)
			{
				link_VISIT.Visible = false;
				// iLinkTop leaves two rows beyond the phone links: with two numbers it is content
				// bottom + 25 + 68, with none content bottom + 25 + 34, even while lbl_PHONE is
				// hidden.
				link_COMMEND.Top = iLinkTop;
			}
			else
			{
				link_COMMEND.Top = iLinkTop;
				// link_COMMEND joins myAL, and so scrolls, only when IVR is non-blank.
				myAL.Add(this.link_COMMEND);
			}
			lbl_WEB.Top = link_COMMEND.Location.Y + 30;
			link_WEB.Top = lbl_WEB.Location.Y + 17;
			myAL.Add(this.lbl_WEB);
			myAL.Add(this.link_WEB);
			this.iCurrScrollValue = 0;

			#region 设置滚动条信息
			// The scrollbar appears only when the content label is wider than the form. Maximum is
			// the extra width in 20-pixel steps rounded up: 640-240=400 gives 20, and 650-240=410
			// gives 21. With LargeChange 1 the user can reach Maximum itself.
			this.hScrollBar2.Visible = false;
			if (lbl_CONTENT.Width > this.Width)
			{
				this.hScrollBar2.Left = 0;
				this.hScrollBar2.Height = 10;
				this.hScrollBar2.Top = this.Height - 10;
				this.hScrollBar2.Width = this.Width;
				this.hScrollBar2.Visible = true;
				this.hScrollBar2.Value = 0;
				int iWidth = lbl_CONTENT.Width - this.Width;
				this.hScrollBar2.Maximum = iWidth / 20;
				if (iWidth % 20 != 0)
				{
					this.hScrollBar2.Maximum += 1;
				}

				this.iStep = 20;
				this.hScrollBar2.LargeChange = 1;
				this.hScrollBar2.SmallChange = 1;
			}
			#endregion
		}


		/// <summary>
		/// Counts characters 0–127 as one unit and others as two. MaxLen receives the longest run
		/// of units between '\r' characters, Height gains one per '\r', and the return is the total
		/// units. Example: "abc\r\ndefg" gives MaxLen 5, the '\n' counting as one unit of the
		/// second line, and adds 1 to Height.
		/// </summary>
		private int StrLength(char[] str, ref int MaxLen, ref int Height)
		{
			int Byte = 0;
			int chlen = 0;
			int ki = 0;
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] <= 127 && str[i] >= 0)
					chlen = 1;
				else
					chlen = 2;
					
				Byte += chlen;

				if (str[i] == '\r')
				{
					Height = Height + 1;
					ki = 0;
				}
				else
				{
					ki += chlen;
					if (ki > MaxLen)
						MaxLen = ki;
				}

			}
			return Byte;
		}


		/// <summary>
		/// Shared by every service-phone link created in Load; it dials the clicked link's text
		/// with each P or p turned into a comma.
		/// </summary>
		public void ClickPhone(object sender, EventArgs e)
		{
			try
			{
				Microsoft.WindowsMobile.Telephony.Phone p = new Microsoft.WindowsMobile.Telephony.Phone();
				_LinkLabel linkT = (_LinkLabel)sender;
				string strPhone = linkT.Text.Trim().ToUpper().Replace("P", ",");
				p.Talk(strPhone);
			}
			catch
			{
				MessageBox.Show("拨打电话失败");
			}
		}

		private void link_VISIT_Click(object sender, System.EventArgs e)
		{
			try
			{
				Microsoft.WindowsMobile.Telephony.Phone p = new Microsoft.WindowsMobile.Telephony.Phone();
				p.Talk(sCode.IVR.Trim().ToUpper().Replace("P", ","));
			}
			catch
			{
				MessageBox.Show("拨打电话失败");
			}
		}

		/// <summary>
		/// Fields other than BN are appended only when non-blank, then sent with an empty recipient
		/// through SendSMSMsg; failures show a message instead of propagating.
		/// </summary>
		private void link_COMMEND_Click(object sender, System.EventArgs e)
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				sb.Append("业务名称:").Append(sCode.BN.Trim());
                if (sCode.INTR.Trim().Length != 0)
                {
                    sb.Append(";业务介绍:").Append(sCode.INTR.Trim());
                }
                if (sCode.IVR.Trim().Length != 0)
                {
                    sb.Append(";IVR接入号:").Append(sCode.IVR.Trim());
                }
                if (sCode.ST.Trim().Length != 0)
                {
                    sb.Append(";客服电话:").Append(sCode.ST.Trim());
                }
                sb.Append("。");

                //使用底层发送短信
                try
                {
                    SendSMSMsg("", sb.ToString());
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
			
			this.Close();			
		}

		/// <summary>
		/// Shows a farewell message, then ends the whole application rather than just this form.
		/// </summary>
		private void menuBACK_Click(object sender, EventArgs e)
		{
			MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
			Application.Exit();
		}

        /// <summary>
        /// Closes the form with ShowCodeIdentify true, unlike the Return menu, which leaves it
        /// false.
        /// </summary>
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
				// conCount gates the write; when it returns false the 50-record limit message is
				// shown and nothing is written.
				if (ReplaceValue.conCount())
				{
					StreamWriter stmW;
					//判断我的收藏txt是否存在，如果存在则追加记录，如果
					//不存在，新建一个txt
					if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))
					{
						//打开txt文本追加记录
						stmW = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
					}
					else
					{
						//创建txt文本
						stmW = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
					}

					// Each favourite is one line: a leading "9", then BN:, INTR:, IVR: and ST:
					// tags, each value passed through replaceValue.
					StringBuilder sb = new StringBuilder("9");
					sb.Append("BN:").Append(ReplaceValue.replaceValue(sCode.BN));
					sb.Append("INTR:").Append(ReplaceValue.replaceValue(sCode.INTR));
					sb.Append("IVR:").Append(ReplaceValue.replaceValue(sCode.IVR));
					sb.Append("ST:").Append(ReplaceValue.replaceValue(sCode.ST));

					try
					{
						stmW.WriteLine(sb.ToString());
					}
					finally
					{
						// Closing in finally releases the file even if the write throws; the outer
						// catch then reports the failure.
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

		private void link_WEB_Click(object sender, EventArgs e)
		{
			//跳出系统调用PDA浏览器打开网页
			try
			{
				string url = "http://wap.obdato.example";
				// Starts iexplore.exe with the URL as its command line and returns without waiting
				// for it.
				CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		/// <summary>
		/// Process creation from CoreDll; the attribute, environment, directory and startup
		/// arguments are all passed as zero.
		/// </summary>
		[DllImport("CoreDll.DLL", EntryPoint="CreateProcess", SetLastError=true)]
		private static extern int CreateProcess(string imageName, string cmdLine , IntPtr lpProcessAttributes,IntPtr lpThreadAttributes,int boolInheritHandles ,int dwCreationFlags ,IntPtr lpEnvironment ,IntPtr lpszCurrentDir ,IntPtr si ,IntPtr pi);
		[DllImport("AdLib.dll",EntryPoint= "SendSMSMsg",CharSet = CharSet.Unicode)]
		public static extern int SendSMSMsg(string ToMobile,string Txt);

		private void hScrollBar2_ValueChanged(object sender, EventArgs e)
		{
			if (hScrollBar2.Visible)
			{
				foreach (Control c in myAL)
				{
					// Moves each control by the change in value times iStep: going from 0 to 3
					// shifts everything 60 pixels left, then back to 1 shifts it 40 pixels right.
					c.Left = c.Left - (hScrollBar2.Value - this.iCurrScrollValue)*iStep;
					
				}
				this.iCurrScrollValue = hScrollBar2.Value;
			}
		}
	}
}
