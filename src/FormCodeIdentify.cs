/*
 * Drives a native camera barcode decoder from a Windows CE form and hands the decoded result back
 * to the caller through public fields. On load it reads the interface's code-type list and menu
 * definition, starts the camera preview on the panel's window handle, restores the saved zoom
 * step, and either starts or pauses decoding. A 200 ms timer polls the decoder for a result
 * string. In the IsChinaMobile mode the string is parsed into a QRCode by CreateCodeObj or sent to
 * a validation service. Otherwise it is matched against the application's configured rules. Both
 * paths close the form for the caller to read myQRCode, returnACtion, returnRule, ResultList or
 * bMenuReturn.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using System.Runtime .CompilerServices ;
using System.Xml;


namespace obdato
{
	/// <summary>
	/// 条码识别窗体。
	/// </summary>
	public class FormCodeIdentify : System.Windows.Forms.Form
	{
        /// <summary>
        /// Holds the trimmed text last copied from the native decoder in timer_Tick; an empty
        /// string after trimming means nothing was decoded on that tick.
        /// </summary>
        public string sCodeInfo="";
        /// <summary>
        /// setmenucontrol replaces this with a built right-hand menu whose Text is "选项"; Load swaps
        /// it into the main menu only when that Text matches, and SetReturnAction looks up the
        /// clicked child by its index here.
        /// </summary>
        public System.Windows.Forms.MenuItem menuItemLeft=new System.Windows.Forms.MenuItem();
        public System.Windows.Forms.MenuItem menuItemRight = new System.Windows.Forms.MenuItem();
        /// <summary>
        /// Maps a child's index as a string ("0", "1", ...) to its menubutton; getMenuItem fills it
        /// with Hashtable.Add, which throws on an existing key, so one form instance can build the
        /// menu only once.
        /// </summary>
        public System.Collections.Hashtable hashmenu = new System.Collections.Hashtable();
        /// <summary>
        /// Every return path of CreateCodeObj sets this to true.
        /// </summary>
        public bool isRealy=true; 
         /// <summary>
         /// Bit values for PlaySound; PlayWav ORs SND_FILENAME with SND_ASYNC so the sound argument
         /// is read as a file path and the call returns while the sound plays.
         /// </summary>
         private enum Flags : int
        {  
            SND_SYNC      = 0x0000,  
            SND_ASYNC     = 0x0001,  
            SND_NODEFAULT = 0x0002,  
            SND_MEMORY    = 0x0004,  
            SND_LOOP      = 0x0008,  
            SND_NOSTOP    = 0x0010,  
            SND_NOWAIT = 0x00002000,  
            SND_ALIAS = 0x00010000,  
            SND_ALIAS_ID = 0x00110000,  
            SND_FILENAME = 0x00020000,  
            SND_RESOURCE = 0x00040004,  
        }  
        //此结构包含了被创建的新进程及其主线程的信息  
		[StructLayout( LayoutKind.Sequential,Pack=4)]
		public			struct ProcessInfo
		{
			public			int hProcess;
			public			int hThread;
			public			int ProcessID;
			public			int ThreadID;        }

		/// <summary>
		/// This overload takes ProcessInfo by value as the last argument; CreateCodeObj uses it to
		/// open the browser for MR*FT: codes.
		/// </summary>
		[DllImport("coredll.Dll", EntryPoint = "CreateProcess", SetLastError = true)]
        private static extern int CreateProcess(string strImageName,string strCmdLine,IntPtr pProcessAttributes,
            IntPtr pThreadAttributes,int bInheritsHandle ,int dwCreationFlags ,IntPtr pEnvironment ,IntPtr pCurrentDir ,IntPtr bArray,
            ProcessInfo oProc);

        /// <summary>
        /// Imported under a different managed name; szSound is treated as a file path because
        /// PlayWav passes SND_FILENAME.
        /// </summary>
        [DllImport("coredll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
        private static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

        [DllImport("coredll.dll")]
        public static extern IntPtr FindWindow(string className,string WindowsName);
        
        /// <summary>
        /// StartIdentify and StartDecodeInfo set panelCamera.Capture to true, read the capturing
        /// window's handle with this call, then release capture; this is how the panel's native
        /// handle reaches StartPreviewCamera.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr GetCapture();

        #region 获取及设置播放器音量

        /// <summary>
        /// PlayWav reads the current wave-out volume before playing and writes the same value back
        /// afterwards.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int waveOutSetVolume(int deviceID,uint pdwVolume);
        [DllImport("coredll.dll")]
        public static extern uint waveOutGetVolume(int deviceID,out uint pdwVolume);
        #endregion

        [DllImport("coredll.dll")]
        public static extern IntPtr GetFocus();
        [DllImport("coredll.dll")]
        public static extern int SendMessage(IntPtr hWnd,uint Message,uint wParam,uint lParam);

        /// <summary>
        /// This overload takes IntPtr for the last two arguments; timer_Tick passes IntPtr.Zero for
        /// both, so no process information is returned to the form.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, IntPtr lpszCurrentDir, IntPtr si, IntPtr pi); 
		
		/// <summary>
		/// The preview draws into the window handle it is given; ReleasePreviewCamera is called
		/// from FormCodeIdentify_Closing.
		/// </summary>
		[DllImport("DXCamera2.dll")]
		public static extern bool StartPreviewCamera(IntPtr hWnd,IntPtr wWnd);
		[DllImport("DXCamera2.dll")]
		public static extern bool ReleasePreviewCamera();
		/// <summary>
		/// Commands as sent in this form: StartDecodeInfo sends (1,0,0) and StopDecodeInfo sends
		/// (2,0,0). StartIdentify stores the results of (3,2,0) and (3,1,0) as the minimum and
		/// maximum zoom. ChangeZoom sends 4 with Param1 1 and a value from 10 to 600.
		/// </summary>
		[DllImport("DXCamera2.dll")]
		public static extern int  HandleCommandEx(int nCommand,int Param1,int Param2);
		/// <summary>
		/// Returns a pointer to a null-terminated UTF-16 string owned by the native side;
		/// timer_Tick copies it at once with new string(char*) and never frees or keeps the
		/// pointer.
		/// </summary>
		[DllImport("DXCamera2.dll", CharSet = CharSet.Unicode)]
        public static unsafe extern char* GetDecodeResultStr();
		/// <summary>
		/// Shows status text such as "正在识别" or "暂停识别"; StartDecodeInfo, StopDecodeInfo,
		/// timerMain_Tick and the MR*AC: branch of timer_Tick update it.
		/// </summary>
		[DllImport("DXCamera2.dll")]
		public static extern int SetTipsText(string szTips);
		[DllImport("DXCamera2.dll")]
		public static extern bool ThisIsSamsungi718();
		[DllImport("DXCamera2.dll")]
		public static extern bool ThisIsSamsungi728();
		[DllImport("DXCamera2.dll")]
		public static extern bool ThisIsSamsungi908E();
		[DllImport("DXCamera2.dll")]
        public static extern bool ThisIsDopodD830();

        /// <summary>
        /// Called with AppSet.ScreenScroll before each StartPreviewCamera call.
        /// </summary>
        [DllImport("DXCamera2.dll")]
        public static extern void SetRotateDegree(int iScroll);

        /// <summary>
        /// StartIdentify fills these four switches from the bSelect flags, or in IsChinaMobile mode
        /// turns HX and EAN-13 off.
        /// </summary>
        [DllImport("DXCamera2.dll")]
        public static extern void SetDecodeCoder(bool bQR, bool bHX, bool bDM, bool bEan13); 

		public delegate void MyCallback(int nFlag,string strCodeInfo,int nLength);

        #region 窗体变量

        int SPI_GETOEMINFO = 0x0102;
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Polls the decoder every 200 ms while decoding runs; timerMain ticks every second to
        /// rotate tip text.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        
        /// <summary>
        /// Resolved once in SetDefValue from the static pageclass tables and read throughout Load,
        /// StartIdentify and timer_Tick.
        /// </summary>
        private appinfo ThisApp;
        private interfaceinfo ThisInterface;
        
        /// <summary>
        /// Set to false in StartIdentify when the camera reports a zoom range out of bounds; the
        /// arrow-key handler changes zoom only while this is true.
        /// </summary>
        private bool bZoomEnable=true;

		/// <summary>
		/// True while the decoder runs; the Return key and menuItem1 use it to toggle between
		/// StartDecodeInfo and StopDecodeInfo.
		/// </summary>
		private bool bDecodeState=false;
		/// <summary>
		/// SelectDecodeCode sets these flags and nothing in this class clears them, so repeated
		/// calls only add code types.
		/// </summary>
		private bool bSelectQR=false;
		private bool bSelectDM=false;
		private bool bSelectHX=false ;
        private bool bSelectEan13 = false;
        private bool bSelectCode128 = false;
        /// <summary>
        /// StartDecodeInfo chooses the rebuilt panel's placement from these flags; all of them
        /// start false.
        /// </summary>
        private bool bSamsungI718=false;
		private bool bSamsungI728=false;
		private bool bSamsungI908E = false ;
        private bool bDopodD830 = false;

		/// <summary>
		/// The window the native preview renders into; StartDecodeInfo may replace it with a new
		/// _Panel and add that to Controls.
		/// </summary>
		private _Panel panelCamera;
        private System.Windows.Forms.Timer timerMain;
		private _PictureBox pictureBoxSave;
		private _PictureBox pictureBox1;
        private System.Collections.ArrayList codeid = new System.Collections.ArrayList();
        System.Collections.ArrayList alXml = new System.Collections.ArrayList();
		/// <summary>
		/// Prevents DispDecodeResult from opening a second message box while one is already
		/// showing.
		/// </summary>
		private bool bDisplayingCodeInfo = false;
		
        /// <summary>
        /// Results for the caller after the form closes: the substrings from a matched rule, that
        /// rule and its action, whether a menu action ended the form, and the parsed code object.
        /// </summary>
        public string[] ResultList;
		public action returnACtion;
		public rule returnRule;
		public bool bMenuReturn;
        public QRCode  myQRCode;
        private System.Windows.Forms.ImageList imageListZoom;
        private _PictureBox Zoom1;
        private _PictureBox Zoom6;
        private _PictureBox Zoom5;
        private _PictureBox Zoom4;
        private _PictureBox Zoom3;
        private _PictureBox Zoom2;
        /// <summary>
        /// Seconds counted by timerMain_Tick. StartDecodeInfo resets it to 0. StopDecodeInfo sets
        /// 30 and the MR*AC: path sets 60, so the counter climbs past 10 and never hits the 5 or 10
        /// tip triggers again.
        /// </summary>
        int iTimeUsed=0;
        public bool isDeactive = false;
        /// <summary>
        /// Zoom state: the native minimum and maximum, and iCurrentStep, the current step from 0 to
        /// 6 shared by keys, zoom images and ChangeZoom.
        /// </summary>
        int  iMinZoomValue=0 ;
		int  iMaxZoomValue=0;
		int  iCurrZoomValue=0;
		int  iStepZoomValue=0;
		int  iCurrentStep=0;
		int  iStepNum=0;
        int  iMinNum = 0;
        /// <summary>
        /// Set from the constructor's bl flag; selects the MR*-prefix branch in timer_Tick and the
        /// reduced decoder set in StartIdentify.
        /// </summary>
        bool IsChinaMobile = false;

        private string Menu_faceid = "";
        private string Menu_ac = "";
        #endregion

        #region 窗体构造函数
        /// <summary>
        /// bl becomes IsChinaMobile; the one-argument constructor passes false.
        /// </summary>
        public FormCodeIdentify(string interfaceid,bool bl)
        {
            this.SetDefValue(interfaceid,bl);
            returnACtion=null;
            bMenuReturn=false;
        }
        public FormCodeIdentify(string interfaceid)
        {
            this.SetDefValue(interfaceid,false );
            returnACtion = null;
            bMenuReturn = false;
        }

        /// <summary>
        /// 构造函数里初始化.
        /// </summary>
        /// <param name="interfaceid">接口ID</param>
        private void SetDefValue(string interfaceid,bool bl)
        {
            // Both lookups index static hashtables by key; InitializeComponent runs after them and
            // reads pageclass.titleText for the caption.
            ThisApp = (appinfo)pageclass.hashapp[pageclass.appinfoid];
            ThisInterface = (interfaceinfo)ThisApp.hashfaceinfo[interfaceid];
            IsChinaMobile=bl;
            InitializeComponent();
        }
        #endregion
        
        protected override void Dispose( bool disposing )
		{
			// Only forwards to the base class; the camera preview is released in
			// FormCodeIdentify_Closing, not here.
			base.Dispose( disposing );
		}
		
		#region 根据条件获得识别类型
		private void SelectDecodeCode(string strInput)
		{
			// Tokens are split on commas and lower-cased but not trimmed, so " dm" matches
			// nothing. Unknown tokens are ignored. "1d" sets EAN-13 and Code128, and "2d" sets QR,
			// DM and HX. For example "QR,1d" sets bSelectQR, bSelectEan13 and bSelectCode128.
			string[] strArray=strInput.Split(",".ToCharArray() ); 
			for(int i=0;i<strArray.Length	;i++)
			{
				string s=strArray[i];
				s=s.ToLower();
				switch(s)
				{
					case("qr"):
					{
						bSelectQR=true;
						break;
					}
					case("dm"):
					{
						bSelectDM=true;
						break;
					}
					case("hx"):
					{
						bSelectHX=true;
						break;
					}
				    case("ean13"):
					{
						bSelectEan13=true;
						break;
					}
                    case("code128"):
                    {
                        bSelectCode128 = true;
                        break;
                    }
					case("1d"):
					{
						bSelectEan13=true;
                        bSelectCode128 = true;
						break;
					}
					case("2d"):
					{
						bSelectQR=true;
						bSelectDM=true;
						bSelectHX=true;
						break;
					}
				}
			}
		}
		#endregion

		#region 窗体资源加载
		/// <summary>
		/// Builds the menu, the two timers, twelve zoom images and the six zoom buttons spaced 40
		/// px apart along y=248; menuItem2 "选项" is a placeholder that Load may replace with
		/// menuItemRight.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCodeIdentify));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.timer = new System.Windows.Forms.Timer();
            this.timerMain = new System.Windows.Forms.Timer();
            this.imageListZoom = new System.Windows.Forms.ImageList();
            this.Zoom6 = new obdato._PictureBox();
            this.Zoom5 = new obdato._PictureBox();
            this.Zoom4 = new obdato._PictureBox();
            this.Zoom3 = new obdato._PictureBox();
            this.Zoom2 = new obdato._PictureBox();
            this.Zoom1 = new obdato._PictureBox();
            this.panelCamera = new obdato._Panel();
            this.pictureBoxSave = new obdato._PictureBox();
            this.pictureBox1 = new obdato._PictureBox();
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            this.menuItem1.Text = "识别";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuItem2.Text = "选项";
            this.timer.Interval = 200;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            this.timerMain.Interval = 1000;
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            this.imageListZoom.ImageSize = new System.Drawing.Size(40, 20);
            this.imageListZoom.Images.Clear();
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
            this.imageListZoom.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
            this.Zoom6.__Name = "Zoom6";
            this.Zoom6.Location = new System.Drawing.Point(200, 248);
            this.Zoom6.Size = new System.Drawing.Size(40, 20);
            this.Zoom6.Click += new System.EventHandler(this.Zoom6_Click);
            this.Zoom5.__Name = "Zoom5";
            this.Zoom5.Location = new System.Drawing.Point(160, 248);
            this.Zoom5.Size = new System.Drawing.Size(40, 20);
            this.Zoom5.Click += new System.EventHandler(this.Zoom5_Click);
            this.Zoom4.__Name = "Zoom4";
            this.Zoom4.Location = new System.Drawing.Point(120, 248);
            this.Zoom4.Size = new System.Drawing.Size(40, 20);
            this.Zoom4.Click += new System.EventHandler(this.Zoom4_Click);
            this.Zoom3.__Name = "Zoom3";
            this.Zoom3.Location = new System.Drawing.Point(80, 248);
            this.Zoom3.Size = new System.Drawing.Size(40, 20);
            this.Zoom3.Click += new System.EventHandler(this.Zoom3_Click);
            this.Zoom2.__Name = "Zoom2";
            this.Zoom2.Location = new System.Drawing.Point(40, 248);
            this.Zoom2.Size = new System.Drawing.Size(40, 20);
            this.Zoom2.Click += new System.EventHandler(this.Zoom2_Click);
            this.Zoom1.__Name = "Zoom1";
            this.Zoom1.Location = new System.Drawing.Point(0, 248);
            this.Zoom1.Size = new System.Drawing.Size(40, 20);
            this.Zoom1.Click += new System.EventHandler(this.Zoom1_Click);
            this.panelCamera.__Name = "panelCamera";
            this.panelCamera.BackColor = System.Drawing.Color.LightSeaGreen;
            this.panelCamera.Controls.Add(this.pictureBoxSave);
            this.panelCamera.Location = new System.Drawing.Point(0, -40);
            this.panelCamera.Size = new System.Drawing.Size(240, 320);
            this.pictureBoxSave.__Name = "pictureBoxSave";
            this.pictureBoxSave.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxSave.Image")));
            this.pictureBoxSave.Location = new System.Drawing.Point(40, 129);
            this.pictureBoxSave.Size = new System.Drawing.Size(100, 50);
            this.pictureBoxSave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxSave.Visible = false;
            this.pictureBoxSave.Click += new System.EventHandler(this.pictureBoxSave_Click);
            this.pictureBox1.__Name = "pictureBox1";
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Size = new System.Drawing.Size(240, 54);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            this.BackColor = System.Drawing.Color.MediumTurquoise;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.Zoom6);
            this.Controls.Add(this.Zoom5);
            this.Controls.Add(this.Zoom4);
            this.Controls.Add(this.Zoom3);
            this.Controls.Add(this.Zoom2);
            this.Controls.Add(this.Zoom1);
            this.Controls.Add(this.panelCamera);
            this.Controls.Add(this.pictureBox1);
            this.Menu = this.mainMenu1;
            this.Text = pageclass.titleText;
            this.Deactivate += new System.EventHandler(this.FormCodeIdentify_Deactivate);
            this.Load += new System.EventHandler(this.FormCodeIdentify_Load);
            this.Activated += new System.EventHandler(this.FormCodeIdentify_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FormCodeIdentify_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormCodeIdentify_KeyDown);
        }
		#endregion
        #region 验证是否为数字

        public bool IsNumric(string numberString)
        {
            // Accepts an optional + or - followed only by digits: "6901234567892" and "-12" match,
            // "12.5" and "" do not.
            Regex reg1 = new Regex(@"^[+-]?\d+(\d+)?$");
            if (!reg1.IsMatch(numberString))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 条码构建
        /// <summary>
        /// Classifies the decoded text by prefix checks in a fixed order and returns a QRCode, or
        /// null when the text is unsupported or has already been handled, as for MR*FT:.
        /// </summary>
        private QRCode CreateCodeObj(string strResult)
        {
            QRCode QRC = new QRCode();

            // "DW:U:" strips 5 characters and the MR*DW: form strips 8. For example "DW:U:ABC" and
            // "MR*DW:U:ABC" both give DWCODE "ABC".
            if (strResult.StartsWith("DW:U:") || strResult.StartsWith("MR*DW:"))
            {
                QRC.CodeType = QRCodeType.CodeDW;
                CodeDW dw = new CodeDW();
                if (strResult.StartsWith("DW:U:"))
                {
                    dw.DWCODE = strResult.Substring(5);
                }
                else
                {
                    dw.DWCODE = strResult.Substring(8);
                }
                QRC.CodeContent = dw;
            }
            else if (strResult.StartsWith("DX:") || strResult.StartsWith("MR*DX:"))
            {
                // The tail after the first colon must equal one fixed string, or null is returned.
                // For "MR*DX:" the first colon follows "MR*DX", so both prefixes compare the same
                // tail.
                if(!strResult.Substring(strResult.IndexOf(':')+1).Equals("SS.VOTE.A.20070115"))
                {
                    this.isRealy = true;
                    return null;
                }
                QRC.CodeType = QRCodeType.CodeDX;
                CodeDX dx = new CodeDX();
                if (strResult.StartsWith("DX:"))
                {
                    dx.DXCODE = strResult.Substring(3);
                }
                else
                {
                    dx.DXCODE = strResult.Substring(6);
                }
                QRC.CodeContent = dx;
            }
            else if (strResult.Length == 13 && this.IsNumric(strResult))
            {
                QRC.CodeType = QRCodeType.CodeParity;
                CodeParity dx = new CodeParity();

                dx.EANCODE = strResult;
                QRC.CodeContent = dx;
            }
           
            else
            {

                // An MR*FT: code may be logged. The browser is then launched from the finally
                // block whether logging worked or not, and the method returns null.
                if (strResult.StartsWith("MR*FT:"))
                {
                    
                    try
                    {
                        try
                        {

                            // Logging happens only when ReplaceValue.logCount() allows it; the
                            // file is appended to if it exists, else created.
                            if (ReplaceValue.logCount())
                            {
                                //创建日志文件
                                StreamWriter sw;
                                if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                {
                                    //追加日志文件
                                    sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);

                                }
                                else
                                {
                                    //新建日志文件
                                    sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                }

                                StringBuilder messSb = new StringBuilder();

                                

                                try
                                {
                                    // The payload drops the first 11 and last 2 characters; a
                                    // 20-character code yields 7 characters from index 11. A code
                                    // of 11 or 12 characters makes the length negative. The inner
                                    // finally then closes the writer and the empty catch skips the
                                    // log entry.
                                    if (strResult.Length > 11)
                                    {

                                        //由于新的数据结构为 MR*FT:{...}, 所以系统截取数据方式：去掉前11位以及最后两位
                                        string strDecode = strResult.Substring(11, strResult.Length - 13);
                                        messSb.Append("SY:").Append(ReplaceValue.replaceValue(strDecode));

                                        sw.WriteLine(messSb.ToString());

                                    }
                                }
                                finally
                                {
                                    sw.Close();
                                }
                            }

                        }
                        catch
                        {
                        }
                    }
                    finally
                    {
                        try
                        {
                            // The full decoded text is escaped into the fc query value and the
                            // IMEI is appended as ver. The URL is passed as the command line to
                            // iexplore.exe, and any exception shows a network message.
                            string strUrl = "http://www.codeservice.example/safefood/SafeFoodConctrol/MainConctrol_Service.jsp";

                            strUrl += "?fc=";

                            strUrl += Uri.EscapeDataString(strResult);

                            strUrl += "&tp=s&ver=";

                            strUrl += GetIMEI.GetIMEINumber();
                            CreateProcess("iexplore.exe", strUrl, System.IntPtr.Zero, System.IntPtr.Zero, 0, 0, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, new ProcessInfo());
                          
                        }
                        catch
                        {
                            MessageBox.Show("访问网络出现问题", "信息提示");

                        }
                    }
                    this.isRealy = true;
                    return null;

                }

                // Every remaining format is read after dropping the first two characters; Math.Min
                // turns a one-character string into "" instead of throwing.
                strResult = strResult.Substring(Math.Min(2, strResult.Length));

                // "AD:" may start at index 0 or 1 of the shortened text; the Length check keeps
                // Substring(1) from throwing on an empty string.
                if (strResult.StartsWith("AD:") || (strResult.Length > 0 && strResult.Substring(1).StartsWith("AD:")))
                {

                    if (strResult.StartsWith("AD:"))
                    {
                        strResult = strResult.Substring(3);
                    }
                    else
                    {
                        strResult = strResult.Substring(4);
                    }
                    ArrayList cat, val;

                    // getCodeInfo returns parallel lists: cat[j] is a key name and val[j] its
                    // value, so both are indexed with the same j below.
                    CodeParse.getCodeInfo(strResult, out cat, out val);
                    // The record type is picked by key presence in priority order: URL or COD
                    // gives Wap, then DG gives Sms, then CT or IVR gives Ivr, else a Wap without a
                    // link. Synonym keys such as SUB/BN, URL/COD and M/ST write the same field, so
                    // the later one in the list wins.
                    if (cat.IndexOf("URL") != -1 || cat.IndexOf("COD") != -1)
                    {

                        QRC.CodeType = QRCodeType.CodeWap;

                        CodeWap codeWap = new CodeWap();
                        for (int j = 0; j < cat.Count; j++)
                        {
                            switch (cat[j].ToString())
                            {
                                case "BN":
                                    codeWap.BN = val[j].ToString();
                                    break;
                                case "SUB":
                                    codeWap.BN = val[j].ToString();
                                    break;
                                case "INTR":
                                    codeWap.INTR = val[j].ToString();
                                    break;
                                case "COD":
                                    codeWap.COD = val[j].ToString();
                                    break;
                                case "URL":
                                    codeWap.COD = val[j].ToString();
                                    break;
                                case "ST":
                                    codeWap.ST = val[j].ToString();
                                    break;
                                case "M":
                                    codeWap.ST = val[j].ToString();
                                    break;
                            }
                        }
                        QRC.CodeContent = codeWap;

                    }
                    else if (cat.IndexOf("DG") != -1)
                    {
                        QRC.CodeType = QRCodeType.CodeSms;
                        CodeSms codeSms = new CodeSms();
                        for (int j = 0; j < cat.Count; j++)
                        {
                            switch (cat[j].ToString())
                            {
                                case "BN":
                                    codeSms.BN = val[j].ToString();
                                    break;
                                case "SUB":
                                    codeSms.BN = val[j].ToString();
                                    break;
                                case "INTR":
                                    codeSms.INTR = val[j].ToString();
                                    break;
                                case "DG":
                                    codeSms.DG = val[j].ToString();
                                    break;
                                case "SID":
                                    codeSms.SID = val[j].ToString();
                                    break;
                                case "ST":
                                    codeSms.ST = val[j].ToString();
                                    break;
                                case "M":
                                    codeSms.ST = val[j].ToString();
                                    break;
                            }
                        }
                        QRC.CodeContent = codeSms;
                    }
                    else if (cat.IndexOf("CT") != -1 || cat.IndexOf("IVR") != -1)
                    {
                        QRC.CodeType = QRCodeType.CodeIvr;
                        CodeIvr codeIvr = new CodeIvr();
                        for (int j = 0; j < cat.Count; j++)
                        {
                            switch (cat[j].ToString())
                            {
                                case "BN":
                                    codeIvr.BN = val[j].ToString();
                                    break;
                                case "SUB":
                                    codeIvr.BN = val[j].ToString();
                                    break;
                                case "INTR":
                                    codeIvr.INTR = val[j].ToString();
                                    break;
                                case "IVR":
                                    codeIvr.IVR = val[j].ToString();
                                    break;
                                case "CT":
                                    codeIvr.IVR = val[j].ToString();
                                    break;
                                case "ST":
                                    codeIvr.ST = val[j].ToString();
                                    break;
                                case "M":
                                    codeIvr.ST = val[j].ToString();
                                    break;
                            }
                        }
                        QRC.CodeContent = codeIvr;
                    }
                    else
                    {
                        // The fallback Wap record copies only BN, INTR and ST, since none of its
                        // link keys were present.
                        QRC.CodeType = QRCodeType.CodeWap;

                        CodeWap codeWap = new CodeWap();
                        for (int j = 0; j < cat.Count; j++)
                        {
                            switch (cat[j].ToString())
                            {
                                case "BN":
                                    codeWap.BN = val[j].ToString();
                                    break;
                                case "SUB":
                                    codeWap.BN = val[j].ToString();
                                    break;
                                case "INTR":
                                    codeWap.INTR = val[j].ToString();
                                    break;
                                case "ST":
                                    codeWap.ST = val[j].ToString();
                                    break;
                                case "M":
                                    codeWap.ST = val[j].ToString();
                                    break;
                            }
                        }
                        QRC.CodeContent = codeWap;
                    }
                }
                else if (strResult.StartsWith("CARD:"))
                {
                    // "CARD:" is removed and each recognised key fills the matching CodeCard
                    // field; unknown keys are ignored.
                    strResult = strResult.Substring(5);
                    ArrayList cat, val;

                    CodeParse.getCodeInfo(strResult, out cat, out val);
                    CodeCard codeCard = new CodeCard();
                    QRC.CodeType = QRCodeType.CodeCard;
                    for (int j = 0; j < cat.Count; j++)
                    {
                        switch (cat[j].ToString())
                        {
                            case "N":
                                codeCard.N = val[j].ToString();
                                break;
                            case "TIL":
                                codeCard.TIL = val[j].ToString();
                                break;
                            case "DIV":
                                codeCard.DIV = val[j].ToString();
                                break;
                            case "COR":
                                codeCard.COR = val[j].ToString();
                                break;
                            case "ADR":
                                codeCard.ADR = val[j].ToString();
                                break;
                            case "ZIP":
                                codeCard.ZIP = val[j].ToString();
                                break;
                            case "TEL":
                                codeCard.TEL = val[j].ToString();
                                break;
                            case "M":
                                codeCard.M = val[j].ToString();
                                break;
                            case "FAX":
                                codeCard.FAX = val[j].ToString();
                                break;
                            case "EM":
                                codeCard.EM = val[j].ToString();
                                break;
                            case "URL":
                                codeCard.URL = val[j].ToString();
                                break;
                        }
                    }
                    QRC.CodeContent = codeCard;
                }
                else if (strResult.StartsWith("DTXT:"))
                {
                    // "DTXT:" records keep only SUB and TXT.
                    strResult = strResult.Substring(5);
                    ArrayList cat, val;

                    CodeParse.getCodeInfo(strResult, out cat, out val);

                    CodeTxt codeTxt = new CodeTxt();
                    QRC.CodeType = QRCodeType.CodeTxt;
                    for (int j = 0; j < cat.Count; j++)
                    {
                        switch (cat[j].ToString())
                        {
                            case "SUB":
                                codeTxt.SUB = val[j].ToString();
                                break;
                            case "TXT":
                                codeTxt.TXT = val[j].ToString();
                                break;

                        }
                    }
                    QRC.CodeContent = codeTxt;
                }
                else if (strResult.StartsWith("MAIL:"))
                {
                    // "MAIL:" records keep TO, SUB and TXT.
                    strResult = strResult.Substring(5);
                    ArrayList cat, val;

                    CodeParse.getCodeInfo(strResult, out cat, out val);
                    CodeMail codeMail = new CodeMail();
                    QRC.CodeType = QRCodeType.CodeMail;
                    for (int j = 0; j < cat.Count; j++)
                    {
                        switch (cat[j].ToString())
                        {
                            case "TO":
                                codeMail.TO = val[j].ToString();
                                break;
                            case "SUB":
                                codeMail.SUB = val[j].ToString();
                                break;
                            case "TXT":
                                codeMail.TXT = val[j].ToString();
                                break;

                        }
                    }
                    QRC.CodeContent = codeMail;
                }
                else if (strResult.StartsWith("SMS:"))
                {
                    // "SMS:" records keep SM and TXT.
                    strResult = strResult.Substring(4);
                    ArrayList cat, val;

                    CodeParse.getCodeInfo(strResult, out cat, out val);
                    CodeSM codeSM = new CodeSM();
                    QRC.CodeType = QRCodeType.CodeSM;
                    for (int j = 0; j < cat.Count; j++)
                    {
                        switch (cat[j].ToString())
                        {
                            case "SM":
                                codeSM.SM = val[j].ToString();
                                break;
                            case "TXT":
                                codeSM.TXT = val[j].ToString();
                                break;

                        }
                    }
                    QRC.CodeContent = codeSM;
                }
                else
                {
                    // Text that matches no known prefix yields null; timer_Tick then pauses
                    // decoding and shows the raw text.
                    this.isRealy = true;
                    return null;
                }
            }
            this.isRealy = true;

            return QRC;
        }
        #endregion
        #region 访问验证条码返回结果
        internal static string XmlText(string value)
        {
            if (value == null)
            {
                return "";
            }
            // "&" is replaced first so the entities added by the later replacements are not
            // escaped again; "a<b&c" becomes "a&lt;b&amp;c", and null becomes "".
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
        }

        private bool xmlPath(string xml, out string message)
        {
            message = "";

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities in the service response are not
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            // Reads the child elements of the first Table element; a response without Table, or
            // with fewer children than indexed below, throws, and timer_Tick's catch reports it
            // and closes the form.
            XmlNodeList list = doc.GetElementsByTagName("Table").Item(0).ChildNodes;

            // A first child of "1" followed by a child named COUNT, in any case, returns false
            // with the third child's text, which the caller opens as a URL. Otherwise the text of
            // the last msginfo child is returned with true, or "" when there is none.
            if (list.Item(0).InnerText.Equals("1") && list.Item(1).Name.ToUpper().Equals("COUNT"))
            {
                message = list.Item(2).InnerText;
                return false;
            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list.Item(i).Name.Equals("msginfo"))
                    {
                        message = list.Item(i).InnerText;
                    }
                }
                return true;
            }
        }
 
        #endregion
        #region 分析条码信息
        private void ShowInfo(QRCode qrCode)
		{
            //从新设置
            this.myQRCode = qrCode;
			
			// Setting myQRCode before Close lets the caller read the parsed code once the form is
			// gone.
			this.Close();
		}
		#endregion
        #region 获取界面菜单
        /// <summary>
        /// 设置菜单
        /// </summary>
        /// <param name="menu"></param>
        public void setmenucontrol(menu menu)
        {

            //菜单处理
            if (menu.LR == 0)
            {
                //不需要
                return;
            }
                //右键菜单
            else if (menu.LR == 1)
            {
                // Only LR 1 builds a menu; LR 0 returns early and other values are ignored. The
                // Text is forced to "选项" so Load recognises it and swaps it in.
                this.menuItemRight = getMenuItem(menu.listlbutton);
                this.menuItemRight.Text = "选项";
            }
               
            
        }
        /// <summary>
        /// 获取界面菜单
        /// </summary>
        /// <param name="listbtn">菜单按钮List</param>
        /// <returns></returns>
        public MenuItem getMenuItem(ArrayList listbtn)
        {
            MenuItem mi = new MenuItem();

          
                MenuItem miChild;
                menubutton mb;
                // Child order matches the hashmenu key, so SetReturnAction can turn a clicked
                // item's position back into its menubutton.
                for (int i = 0; i < listbtn.Count; i++)
                {
                    mb = (menubutton)listbtn[i];
                    miChild = new MenuItem();
                    miChild.Text = mb.mc;
                    //设置事件
                    //-1为退出
                    if (mb.ac.id.Equals("-1"))
                    {
                        miChild.Click += new EventHandler(frmExit);
                    }
                    //0为关闭
                    else if (mb.ac.id.Equals("0"))
                    {
                        miChild.Click += new EventHandler(frmClose);
                    }
                    //1为屏间
                    else if (mb.ac.id.Equals("1"))
                    {
                        miChild.Click += new EventHandler(frmOpenbr);
                    }
                    //2 为全屏
                    else if (mb.ac.id.Equals("2"))
                    {
                        miChild.Click += new EventHandler(frmOpenint);
                    }
                    //其他为 操作方法
                    else
                    {
                        miChild.Click += new EventHandler(frmOther);

                    }

                    mi.MenuItems.Add(miChild);
                    hashmenu.Add(i.ToString(), mb);
                }
            
          
            return mi;
        }
        #endregion
        #region 菜单按钮事件



        /// <summary>
        /// Shows a farewell message and then ends the whole application, not just this form.
        /// </summary>
        public void frmExit(object sender, EventArgs e)
        {
            MessageBox.Show("感谢使用moin！\r\n" + "http://www.scanapp.example");
            //退出程序
            Application.Exit();
        }
        public void frmClose(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 获取返回时提交按钮的控制
        /// </summary>
        /// <param name="sender"></param>
        public void SetReturnAction(object sender)
        {
            // The sender is matched by its type name and then by identity among menuItemRight's
            // children; if it is not one of them, returnACtion keeps its previous value.
            if (sender.GetType().Name.Equals("MenuItem"))
            {

                MenuItem mi = (MenuItem)sender;

                for (int i = 0; i < this.menuItemRight.MenuItems.Count; i++)
                {
                    if (mi.Equals(this.menuItemRight.MenuItems[i]))
                    {

                        this.returnACtion = ((menubutton)hashmenu[i.ToString()]).ac;
                        return;
                    }
                }
            }
        }
        public void frmOpenbr(object sender, EventArgs e)
        {
            // This handler closes before recording the action and the flag.
            this.Close();
            this.SetReturnAction(sender);
            try
            {

                this.bMenuReturn=true;
            }
            catch
            { }
        }
        /// <summary>
        /// 返回
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void frmOther(object sender, EventArgs e)
        {

            // Records the clicked item's action and sets bMenuReturn before closing, so the caller
            // can tell a menu exit from a scan result.
            this.SetReturnAction(sender);
            this.bMenuReturn = true;
            this.Close();
        }
        /// <summary>
        /// 加载当前页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void frmOpenint(object sender, EventArgs e)
        {
            try
            {
                //取Action 返回设置
                this.SetReturnAction(sender);
                this.bMenuReturn = true;
                this.Close();
                
            }
            catch (Exception)
            {
            }
        }
        #endregion

		#region 窗体加载..........
		/// <summary>
		/// Load order matters: code types are chosen before StartIdentify passes them to
		/// SetDecodeCoder, and the menu is swapped before the form is shown.
		/// </summary>
		private void FormCodeIdentify_Load(object sender, System.EventArgs e)
		{
            isDeactive = false;
            //载入获得识别类型
            SelectDecodeCode(ThisInterface.bc);
            //定义菜单所有对象
            for(int i=0,k=this.ThisInterface.vbItemList.Count;i<k;i++)
            {
                // Items are matched by lower-cased runtime type name, so only objects whose class
                // is named menu are bound.
                switch (this.ThisInterface.vbItemList[i].GetType().Name.ToLower())
                {
                    case "menu":
                        //绑定菜单对象
                        this.setmenucontrol((menu)this.ThisInterface.vbItemList[i]);
                        break;

                    default:
                        break;
                }
            }
            for (int i = 0; i < this.mainMenu1.MenuItems.Count; i++)
            {
                // The default menuItemRight has empty Text, so without a right-hand menu the
                // placeholder stays. With two items the swap removes index 1 and re-adds at the
                // end, leaving the count at 2 and ending the loop.
                if (this.mainMenu1.MenuItems[i].Text.Equals("选项") && this.menuItemRight.Text.Equals("选项"))
                {
                    this.mainMenu1.MenuItems.Remove(this.mainMenu1.MenuItems[i]);
                    this.mainMenu1.MenuItems.Add(this.menuItemRight);
                }
            }
            iTimeUsed = 0;
			iStepNum = 100;
			// This copy runs before StartIdentify queries the camera, so it takes iMinZoomValue's
			// value from before that query.
			iMinNum = iMinZoomValue;
			StartIdentify();
			this.Focus();

		}
        #endregion
		
        #region 开始识别
        private void StartIdentify()
		{
			// Capturing the mouse on the panel and reading GetCapture yields the panel's native
			// window handle for the preview.
			panelCamera.Capture = true; 
			IntPtr hWnd=GetCapture();

			panelCamera.Capture = false;
			
			pictureBox1.BringToFront();
			
			// The panel is placed at 400×260 and hidden while the preview and decoder are
			// configured, then shown at the end of this method.
			panelCamera.Location=new Point  (-80,0);
			
			panelCamera.Size=new Size(400,260);
			panelCamera.BringToFront();
			panelCamera.Visible=false;

            SetRotateDegree(AppSet.ScreenScroll);
			StartPreviewCamera(hWnd, hWnd);

            // In IsChinaMobile mode only QR and DM follow the selection; otherwise HX also follows
            // it and EAN-13 is always turned on.
            if (IsChinaMobile)
            {
                SetDecodeCoder(bSelectQR, false, bSelectDM, false);
            }
            else
            {
                SetDecodeCoder(bSelectQR, bSelectHX, bSelectDM, true);
            }
			iMinZoomValue=HandleCommandEx(3,2,0);
			iMaxZoomValue=	HandleCommandEx(3,1,0);
			// A negative minimum or a maximum above 10000 disables zoom, e.g. a minimum of -1
			// hides and disables all six zoom buttons.
			if(iMinZoomValue<0||iMaxZoomValue>10000)
			{
				bZoomEnable=false;
			}
			else
			{
				bZoomEnable=true;
				
			}
			if(!bZoomEnable)
			{
				this.Zoom1.Enabled=false;
				this.Zoom2.Enabled=false;
				this.Zoom3.Enabled=false;
				this.Zoom4.Enabled=false;
				this.Zoom5.Enabled=false;
				this.Zoom6.Enabled=false;
				
				this.Zoom1.Visible=false;
				this.Zoom2.Visible=false;
				this.Zoom3.Visible=false;
				this.Zoom4.Visible=false;
				this.Zoom5.Visible=false;
				this.Zoom6.Visible=false;
			}
			else
			{
				// The step saved in AppSet.ZoomValue by the last ChangeZoom is restored, redrawn
				// and sent to the camera.
				iCurrentStep=AppSet.ZoomValue;
				ZoomDisplay(iCurrentStep);
				ChangeZoom(iCurrentStep);
			}

            // ThisInterface.sb "0" starts decoding and "1" pauses. Any other value leaves both
            // timers off, so nothing is polled until Return or menuItem1 starts decoding.
            if (this.ThisInterface.sb == "0")
            {
                StartDecodeInfo();
            }
            else if (this.ThisInterface.sb == "1")
            {
                StopDecodeInfo();
            }
			panelCamera.Visible=true;
			
            this.Focus();

		}
		
		
       private  Size GetFormSize()
		{
			// A 320-pixel-wide form is treated as landscape (320×240); every other width gets
			// 240×320.
			if(this.Width==320)
			{
				return new Size(320,240);
			}
			else
			{
				return new Size(240,320);
			}
		}
        #endregion
		#region 识别控制
		private void menuItemPause_Click(object sender, System.EventArgs e)
		{
		}
		
		private void menuItemExit_Click(object sender, System.EventArgs e)
		{
			// Same as frmExit: a farewell message followed by Application.Exit.
			MessageBox.Show("感谢使用moin！\r\n" + "http://www.scanapp.example");
            //退出程序
            Application.Exit();
		}

		private void menuItemReturn_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion
		#region 轮寻识别结果
		private unsafe void timer_Tick(object sender, System.EventArgs e)
		{
			try
			{
				// The native string is copied into a managed string right away and trimmed;
				// whitespace-only results count as no result.
				char* pResult=GetDecodeResultStr();
        		sCodeInfo=new string(pResult);
				
               
                sCodeInfo =sCodeInfo.Trim ();

				if (!sCodeInfo.Trim().Equals(""))
				{
                    //////////////////////////////////////////////
                    /////////////////接入内容////////////////
                    //////////////////////////////////////////////
                    if (IsChinaMobile)
                    {
                        if (!sCodeInfo.Trim().Equals(""))
                        {

                            // "MR*AC:" is matched case-insensitively. These codes pause decoding,
                            // stop polling and set iTimeUsed to 60 so no tips appear, then go to
                            // the validation service instead of CreateCodeObj.
                            if (sCodeInfo.ToUpper().StartsWith("MR*AC:"))
                            {
                                //条码识别暂停
                                HandleCommandEx(2, 0, 0);
                                SetTipsText("暂停识别");
                                //提示信息
                                PlayWav();
                                //识别模式计时器关闭
                                timer.Enabled = false;
                                //主计时器秒数
                                this.iTimeUsed = 60;
                                //xml文件内容数据
                                string strXml = "";
                                //判断日志文件中的数量
                                if (ReplaceValue.logCount())
                                {
                                    //合并日志文件内容
                                    StringBuilder messSb = new StringBuilder();
                                    // The log payload drops the 6-character prefix and the last
                                    // two characters; a 12-character code logs 4 characters. A 6-
                                    // or 7-character code makes the length negative, and the catch
                                    // at the end shows the error and closes.
                                    messSb.Append("FW:").Append(ReplaceValue.replaceValue( sCodeInfo.Substring(6,sCodeInfo.Length-8) ) );
                                    //创建日志文件
                                    StreamWriter sw;
                                    if (System.IO.File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    {
                                        //追加日志文件
                                        sw = System.IO.File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                    }
                                    else
                                    {
                                        //新建日志文件
                                        sw = System.IO.File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                                    }
                                    //保存日志文件
                                    sw.WriteLine(messSb.ToString());
                                    sw.Close();
                                }

                                //xml文件数据
                                string strResult = "<Table><ControlData><control><action>ValidateInterface</action><barcode>" + XmlText(sCodeInfo) + "</barcode><ver>" + XmlText(GetIMEI.GetIMEINumber()) + "</ver><operflag></operflag></control></ControlData></Table>";

                                //调用防伪服务
                                bool bl = SendMsg.CheckUpdate(strResult, out strXml);

                                if (bl)
                                {
                                    //服务处理过程----------------开始-------------------------
                                    string mssg;
                                    //xml处理
                                    if (this.xmlPath(strXml, out mssg))
                                    {
                                        MessageBox.Show(mssg);
                                    }
                                    else
                                    {
                                        string strUrl = mssg;

                                        strUrl += "&ver=";

                                        strUrl += GetIMEI.GetIMEINumber();
                                        //数据不为空处理
                                        try
                                        {
                                            CreateProcess("iexplore.exe", strUrl, System.IntPtr.Zero, System.IntPtr.Zero, 0, 0, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                                        
                                        }
                                        catch
                                        {
                                            MessageBox.Show("不能连接网络");
                                        }

                                    }
                                  
                                }
                                // The form closes after any service outcome, leaving myQRCode as
                                // it was.
                                this.btnExit_Click(null,null);
                                //服务处理过程----------------结束------------------------
                            }
                            else
                            {
                                // Polling stops first so no second result is read while this one
                                // is parsed. A null parse pauses the decoder and shows the raw
                                // text, and the user restarts with Return or the menu.
                                timer.Enabled = false;
                                //代表识别到条码
                                PlayWav();
                                QRCode QRC = this.CreateCodeObj(sCodeInfo);
                                if (QRC != null)
                                {
                                    myQRCode = QRC;
                                    this.btnExit_Click(null, null);
                                }
                                else
                                {
                                    StopDecodeInfo();
                                    MessageBox.Show(sCodeInfo);
                                }
                                
                            }
                        }
                    }
                    else
                    {
                        PlayWav();
						if(this.ThisInterface.ruleid!="")
						{
							// Rule ids are tried in listed order and the first rule whose check
							// passes wins; the rule's start, end and separator strings and its
							// patterns are copied into a CheckRule.
							string[] ruleid=this.ThisInterface.ruleid.Split(",".ToCharArray ());
							int i=ruleid.Length;
							int k=0;
							bool whether=false ;
							string tNoCodeHeadString="";
							// i counts the rules still to try and k indexes them, so the loop
							// visits ruleid[0] through ruleid[Length-1] once each.
							while (i>0)
							{
								rule r1=(rule)ThisApp.rule[ruleid[k]];
								CheckRule Check1=new CheckRule();
								RegularCheck RCheck1=new RegularCheck();

								Check1.StartString=r1.h;
								Check1.EndString=r1.t;
								Check1.DivideString=r1.s;
								for(int j=0;j<r1.listRule.Count ;j++)
								{
									Check1.AddRule((string)r1.r[r1.listRule[j]]);
								}
								if(RCheck1.Check(sCodeInfo,Check1,out tNoCodeHeadString))
								{
									// A matching rule always becomes returnRule; its action
									// replaces returnACtion only when the action id is non-null.
									if(r1.ac.id!=null)
									{
										this.returnACtion=r1.ac ;
									}
									this.returnRule=r1;
									//取代码分析后的结果
                                    this.ResultList = RCheck1.SubString;
					
									Check1.HeadString	= tNoCodeHeadString;
									whether=true;
									break;
								}
								//否则继续
								i--;
								k++;
							}
							// On a match the form closes with the results set. On no match the raw
							// text is shown, which pauses decoding, and decoding then restarts.
							if(whether)
							{
								this.Close();
							}
							else
							{
								DispDecodeResult(sCodeInfo);
								StartDecodeInfo();
							}
						}
						else
						{
							// Without configured rules every result is just displayed, and
							// decoding resumes afterwards.
							DispDecodeResult(sCodeInfo);
							StartDecodeInfo();
						}
                    }

				}
			}
			catch(Exception ex)
			{
				// Any exception during polling or parsing is shown and ends the form.
				MessageBox.Show(ex.Message);
				this.btnExit_Click(null,null);
			}
		}
		#endregion
		#region 显示结果
		private void DispDecodeResult(string strInfo)
		{
			// Decoding is paused before the modal box opens so the decoder stops while it is
			// shown; restarting is left to the caller.
			if(!bDisplayingCodeInfo)
			{
				bDisplayingCodeInfo = true;
				StopDecodeInfo();
				MessageBox.Show(strInfo);
				bDisplayingCodeInfo =false;
			}
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			// timer_Tick calls this with null arguments simply to close the form.
			this.Close();
		}
	
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			
		}
		#endregion
		#region 恢复照相
		private void StartDecodeInfo()
		{
            try
            {
                // The panel is rebuilt only when pictureBoxSave is visible. For the Samsung and
                // Dopod flags the form size is swapped, so on a 240×320 form the panel is 320×240
                // at (-40,8); the 908E gets a fixed 400×300.
                if (pictureBoxSave.Visible)
                {
                    panelCamera = new _Panel();
                    Size size = GetFormSize();
                    if (bSamsungI718)
                    {
                        pictureBox1.BringToFront();
                        panelCamera.Location = new Point(-40, 8);

                        panelCamera.Size = new Size(size.Height, size.Width);
                        panelCamera.BringToFront();
                    }
                    else if (bSamsungI728)
                    {
                        pictureBox1.BringToFront();
                        panelCamera.Location = new Point(-40, 8);

                        panelCamera.Size = new Size(size.Height, size.Width);
                        panelCamera.BringToFront();
                    }
                    else if (bDopodD830)
                    {
                        pictureBox1.BringToFront();
                        panelCamera.Location = new Point(-40, 8);

                        panelCamera.Size = new Size(size.Height, size.Width);
                        panelCamera.BringToFront();
                    }
                    else if (bSamsungI908E)
                    {
                        pictureBox1.BringToFront();
                        panelCamera.Location = new Point(-80, 24);

                        panelCamera.Size = new Size(400, 300);
                        panelCamera.BringToFront();
                    }
                    else
                    {
                        panelCamera.Location = new Point(0, -36);

                        panelCamera.Size = new Size(size.Width, size.Height);
                    }
                    // The new panel's handle is obtained the same way as in StartIdentify, and the
                    // preview is restarted on it before the panel is added to the form.
                    panelCamera.Visible = true;
                    panelCamera.Capture = true;
                    IntPtr hWnd = GetCapture();
                    panelCamera.Capture = false;
                    SetRotateDegree(AppSet.ScreenScroll);
                    StartPreviewCamera(hWnd, hWnd);
                    pictureBoxSave.Visible = false;
                    pictureBox1.Visible = false;
                    this.Controls.Add(panelCamera);
                }
                // The decoder resumes, the tip counter restarts at 0, and both timers are enabled
                // so polling and tips run together.
                HandleCommandEx(1, 0, 0);
                SetTipsText("正在识别");
                menuItem1.Text = "暂停识别";
                this.iTimeUsed = 0;
                timer.Enabled = true;
                timerMain.Enabled = true;
                bDecodeState = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
		}
		#endregion
		#region 控制暂停
		/// <summary>
		/// Pauses the decoder and the 200 ms poll but leaves timerMain running. Setting iTimeUsed
		/// to 30 means it counts 31, 32 and upward and never again reaches the 5 or 10 tip
		/// triggers.
		/// </summary>
		private void StopDecodeInfo()
		{
			HandleCommandEx(2,0,0);
			
			SetTipsText("暂停识别");
			menuItem1.Text = "识别";
			iTimeUsed = 30;
			timer.Enabled = false;
			bDecodeState = false;
		}
		#endregion
		#region 关闭控制
		private void FormCodeIdentify_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Timers stop before the preview is released so no later tick calls into the decoder
			// after the camera is gone.
			timer.Enabled = false;
			this.timerMain.Enabled = false;
			ReleasePreviewCamera();
		}
		#endregion
		#region 播放声音
		private void PlayWav()
		{
            try
            {
                uint nValue = 0;

                // The current volume is saved here and written back after the asynchronous play
                // call starts; any failure is ignored and no sound is played.
                waveOutGetVolume(0, out nValue);

                // msg.wav is looked for in the project directory first, then in a fixed install
                // folder.
                string mystr1 = CFileOperation.GetCurentProjectDirectory() + System.IO.Path.DirectorySeparatorChar + "msg.wav";

                if (!System.IO.File.Exists(mystr1))
                {
                    mystr1 = "\\Program Files\\obdato\\msg.wav";
                }

                WCE_PlaySound(mystr1, System.IntPtr.Zero, (int)Flags.SND_FILENAME | (int)Flags.SND_ASYNC);

                waveOutSetVolume(0, nValue);

            }
            catch
            {

            }
		}
		#endregion
		#region 定时器处理
		private void timerMain_Tick(object sender, System.EventArgs e)
		{
			// While decoding runs the counter cycles 1 to 10. At 5 the aim tip shows, and at 10
			// the distance tip shows and the counter resets, so the two tips alternate every five
			// seconds.
			iTimeUsed = iTimeUsed + 1;
			if (iTimeUsed == 5)
			{
				SetTipsText("请对准条码");
			}
			else if (iTimeUsed == 10)
			{
				iTimeUsed = 0;
				SetTipsText("请不要离着太近或太远");
			}
		}
		#endregion
		#region 按键处理
		private void FormCodeIdentify_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Up and Right add one step and clamp at 6, while Down and Left subtract one and clamp
			// at 0. At step 6, Up computes 7 and is set back to 6 before the image and camera
			// update.
			if(e.KeyCode==System.Windows.Forms.Keys.Up)
			{
			    if(bZoomEnable)
				{
					iCurrentStep = iCurrentStep + 1;
					if (iCurrentStep >= 7)
					{
						iCurrentStep = 6;
					}
					ZoomDisplay(iCurrentStep);
					ChangeZoom(iCurrentStep);
				}
			}
			if(e.KeyCode==System.Windows.Forms.Keys.Down)
			{
				if(bZoomEnable)
				{
					iCurrentStep = iCurrentStep - 1;
					if (iCurrentStep <= 0)
					{
						iCurrentStep = 0;
					}
					ZoomDisplay(iCurrentStep);
					ChangeZoom(iCurrentStep);
				}
			}
			if(e.KeyCode==System.Windows.Forms.Keys.Left)
			{
			    if(bZoomEnable)
				{
					iCurrentStep = iCurrentStep - 1;
					if (iCurrentStep <= 0)
					{
						iCurrentStep = 0;
					}
					ZoomDisplay(iCurrentStep);
					ChangeZoom(iCurrentStep);
				}
			}
			if(e.KeyCode==System.Windows.Forms.Keys.Right)
			{
				if(bZoomEnable)
				{
					iCurrentStep = iCurrentStep + 1;
					if (iCurrentStep >= 7)
					{
						iCurrentStep = 6;
					}
					ZoomDisplay(iCurrentStep);
					ChangeZoom(iCurrentStep);
				}
			}
			
			// Return toggles decoding in the same way as menuItem1.
			if(e.KeyCode==System.Windows.Forms.Keys.Return)
			{
				if(bDecodeState)
				{
					StopDecodeInfo();
				}
				else
				{
					StartDecodeInfo();
				}
			}
		}
		#endregion

		private void pictureBoxSave_Click(object sender, System.EventArgs e)
		{
			
		}
		#region 基类事件处理
		private void pictureBox1_Click(object sender, System.EventArgs e)
		{
		}


        private void FormCodeIdentify_Activated(object sender, EventArgs e)
        {
            // Only the isDeactive flag is tracked on activation and deactivation; the camera and
            // timers are not touched.
            if (isDeactive)
            {
                isDeactive = false;

            }
        }

        private void FormCodeIdentify_Deactivate(object sender, EventArgs e)
        {
              isDeactive = true;
        }
        #endregion

        #region 变焦
        private void ChangeZoom(int i32Step)
		{
		    // Step 0 sends 10, steps 1 to 5 send step × 100, and any other step sends 600. The
		    // step is then saved in AppSet.ZoomValue so the next StartIdentify restores it.
		    switch(i32Step)
			{
				case 0:
				{
					HandleCommandEx(4,1,10);
					break;
				}
				case 1:
				{
					HandleCommandEx(4,1,100);
					break;
				}
				case 2:
				{
					HandleCommandEx(4,1,200);
					break;
				}
				case 3:
				{
					HandleCommandEx(4,1,300);
					break;
				}
				case 4:
				{
					HandleCommandEx(4,1,400);
					break;
				}
				case 5:
				{
					HandleCommandEx(4,1,500);
					break;
				}
				default :
				{
					HandleCommandEx(4,1,600);
					break;
				}
			}
			AppSet.ZoomValue=i32Step;
		}

		private void ZoomDisplay(int i32Step)
		{
			// Images 0–5 and 6–11 are two sets for the six buttons. Step n shows the second set on
			// the first n buttons and the first set on the rest, so step 3 gives Zoom1–3 images 6,
			// 7 and 8 and Zoom4–6 images 3, 4 and 5.
			switch(i32Step)
			{
				case 0:
				{
			   	    Zoom1.Image=imageListZoom.Images[0];
					Zoom2.Image=imageListZoom.Images[1];
					Zoom3.Image=imageListZoom.Images[2];
					Zoom4.Image=imageListZoom.Images[3];
					Zoom5.Image=imageListZoom.Images[4];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				case 1:
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[1];
					Zoom3.Image=imageListZoom.Images[2];
					Zoom4.Image=imageListZoom.Images[3];
					Zoom5.Image=imageListZoom.Images[4];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				case 2:
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[7];
					Zoom3.Image=imageListZoom.Images[2];
					Zoom4.Image=imageListZoom.Images[3];
					Zoom5.Image=imageListZoom.Images[4];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				case 3:
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[7];
					Zoom3.Image=imageListZoom.Images[8];
					Zoom4.Image=imageListZoom.Images[3];
					Zoom5.Image=imageListZoom.Images[4];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				case 4:
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[7];
					Zoom3.Image=imageListZoom.Images[8];
					Zoom4.Image=imageListZoom.Images[9];
					Zoom5.Image=imageListZoom.Images[4];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				case 5:
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[7];
					Zoom3.Image=imageListZoom.Images[8];
					Zoom4.Image=imageListZoom.Images[9];
					Zoom5.Image=imageListZoom.Images[10];
					Zoom6.Image=imageListZoom.Images[5];  
					break;
				}
				default :
				{
			   	    Zoom1.Image=imageListZoom.Images[6];
					Zoom2.Image=imageListZoom.Images[7];
					Zoom3.Image=imageListZoom.Images[8];
					Zoom4.Image=imageListZoom.Images[9];
					Zoom5.Image=imageListZoom.Images[10];
					Zoom6.Image=imageListZoom.Images[11];  
					break;
				}
			}
		}

		private void Zoom1_Click(object sender, System.EventArgs e)
		{
			// Clicking the first button selects step 1, not 0; step 0 is reached only with the
			// keys or from a saved AppSet.ZoomValue.
			iCurrentStep=1;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);
		}

		private void Zoom2_Click(object sender, System.EventArgs e)
		{
			iCurrentStep=2;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);
		}

		private void Zoom3_Click(object sender, System.EventArgs e)
		{
			iCurrentStep=3;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);
		}

		private void Zoom4_Click(object sender, System.EventArgs e)
		{
			iCurrentStep=4;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);

		}

		private void Zoom5_Click(object sender, System.EventArgs e)
		{
			iCurrentStep=5;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);

		}

		private void Zoom6_Click(object sender, System.EventArgs e)
		{
			iCurrentStep=6;
			ZoomDisplay(iCurrentStep);
			ChangeZoom(iCurrentStep);
		}
		#endregion

        private void menuItem1_Click(object sender, EventArgs e)
        {
            // menuItem1's text is switched between "识别" and "暂停识别" by StopDecodeInfo and
            // StartDecodeInfo, so it always shows the action this click will take.
            if (bDecodeState)
            {
                StopDecodeInfo();
            }
            else
            {
                StartDecodeInfo();
            }
        }
    }
}
