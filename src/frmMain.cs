/*
 * Renders a page described by a list of item objects (labels, pictures, links, buttons, edit
 * boxes, radio buttons, check boxes, combo boxes, one paged list view and soft-key menus) into a
 * scrolling panel, then turns clicks, menu picks and Enter presses into actions. Page data comes
 * from the current app's interface table (keyed by a face id) or from XML fetched over HTTP, and
 * rendering always goes through frmMain_Load, which clears and rebuilds panel3, the menus and the
 * selection table before creating controls. frmOther and frmOpenrule split an action's id on
 * commas and run each id in turn: closing, exiting, opening another interface, dialing, saving
 * contacts, SMS, email, MMS, bookmarks or loading a URL. Up/Down navigation walks a tab index over
 * panel3's controls by hand, and a scroll bar shifts those controls 20 pixels per step. The
 * handlers share form state that each rebuild resets: tabindex, tabcount, iPageNo, listbox,
 * imglist, hashmenu and findex.
 */
using System;
using System.Drawing;
using System.Collections;
using System.IO;
using Microsoft.WindowsMobile.Forms;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Net;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Xml;

namespace obdato
{
	/// <summary>
	/// Page form whose fields tabindex, tabcount, iPageNo, listbox and hashmenu are reset by
	/// frmMain_Load on every rebuild and then changed by the key, focus and menu handlers, so those
	/// handlers expect a completed load to have run first.
	/// </summary>
	public class frmMain : _Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;

        /// <summary>
        /// Sequential layout keeps the four int fields in declaration order, so the struct lines up
        /// field for field with a native process information record.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ProcessInfo
        {
            public int hProcess;
            public int hThread;
            public int ProcessID;
            public int ThreadID;
        }


        /// <summary>
        /// P/Invoke into the Windows CE core library. It returns nonzero on success, and
        /// SetLastError lets Marshal.GetLastWin32Error report the reason for a failure. frmOpenbr
        /// calls it with iexplore.exe as the image and a URL as the command line, passing zero for
        /// every pointer argument.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, IntPtr lpszCurrentDir, IntPtr si, IntPtr pi);

        /// <summary>
        /// Values handed to whoever opened this form when an action targets the app's referenced
        /// interface (app.ff). frmOpenint and frmOpenrule replace this table with the collected
        /// values just before closing the form. Each constructor clears it after the page has
        /// loaded.
        /// </summary>
        public Hashtable hashControlValueForIndexForm = new Hashtable();
		/// <summary>
		/// Builds only the empty layout. No page is rendered until loadAppData or a frmSaveValue
		/// overload reaches frmMain_Load.
		/// </summary>
		public frmMain()
		{
			InitializeComponent();
            hashControlValueForIndexForm.Clear();
            
		}

        /// <summary>
        /// Renders the given item list as the page. intfaceinfo keeps its field default, so layout
        /// spacing and the starting help text come from that default instance.
        /// </summary>
        public frmMain(ArrayList al)
		{
			InitializeComponent();
            frmSaveValue(al);
            hashControlValueForIndexForm.Clear();
		}

        /// <summary>
        /// Keeps the passed interfaceinfo so its spacing and help drive the layout, then renders
        /// its vbItemList. interfaceid stays null, so LoadInterface takes its second branch and the
        /// focus and help handlers skip their interface lookups.
        /// </summary>
        public frmMain(interfaceinfo intfaceinfo)
        {
            InitializeComponent();
            this.intfaceinfo = intfaceinfo;
            frmSaveValue(intfaceinfo.vbItemList);
            hashControlValueForIndexForm.Clear();

        }

        /// <summary>
        /// Renders the list, then pushes any values in ht into the newly built controls as their
        /// defaults.
        /// </summary>
        public frmMain(ArrayList al, Hashtable ht)
		{
			InitializeComponent();
            frmSaveValue(al, ht);
            hashControlValueForIndexForm.Clear();
		}

        /// <summary>
        /// Loads interface faceid of the current app (pageclass.appinfoid) and prefills its
        /// controls from ht. frmOpenrule uses this constructor to open a nested page as a modal
        /// dialog.
        /// </summary>
        public frmMain(string faceid, Hashtable ht)
        {
            InitializeComponent();
            frmSaveValue(faceid, ht);
            hashControlValueForIndexForm.Clear();
        }

		/// <summary>
		/// Overload that loads the interface with no default values.
		/// </summary>
		private void frmSaveValue(string faceid)
		{
            frmSaveValue(faceid, null);
		}

        /// <summary>
        /// The order matters. loadAppData must rebuild panel3 before SetDefValues walks
        /// panel3.Controls, or the defaults would be written into the previous page's controls.
        /// This overload skips a null ht and also an empty one.
        /// </summary>
        private void frmSaveValue(string faceid, Hashtable ht)
        {
            interfaceid = faceid;
            loadAppData(faceid);
            if (ht != null && ht.Count > 0)
            {
                // SetDefValues receives a Graphics for this form and its Font together with the
                // freshly built controls.
                Graphics g = this.CreateGraphics();
                LoadXmlParse.SetDefValues(ht, g, this.Font, panel3.Controls);
            }

        }

		private void frmSaveValue(ArrayList al)
		{
            frmSaveValue(al, null);
		}

        /// <summary>
        /// Unlike the faceid overload, this one sets webpage but leaves interfaceid and intfaceinfo
        /// unchanged, so spacing and help come from whatever intfaceinfo already holds. An empty
        /// but non-null ht is still passed on here.
        /// </summary>
        private void frmSaveValue(ArrayList al, Hashtable ht)
        {
            webpage = al;
            frmMain_Load(null, null);
            if (ht != null)
            {
                Graphics g = this.CreateGraphics();
                LoadXmlParse.SetDefValues(ht, g, this.Font, panel3.Controls);
            }
        }

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1 = new obdato._Panel();
            this._Label1 = new obdato._Label();
            this.label1 = new obdato._Label();
            this.panel2 = new obdato._Panel();
            this.timer_help = new System.Windows.Forms.Timer();
            this.menuItemPro = new System.Windows.Forms.MenuItem();
            this.menuItemNext = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();
            // 
            // vScrollBar1
            // 
            this.vScrollBar1.Location = new System.Drawing.Point(Width - 10, 0);
            this.vScrollBar1.Size = new System.Drawing.Size(10, Height - 3 * 24 - 5);
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
            this.vScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
            // 
            // panel3
            // 
            this.panel3.Location = new System.Drawing.Point(0, 25);
            this.panel3.Size = new System.Drawing.Size(Width, Height - 3 * 24 - 5);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._Label1);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Size = new System.Drawing.Size(Width, 24);
            // 
            // label1
            // 
            this._Label1.__Name = "label1";
            this._Label1.Location = new System.Drawing.Point(this.Width, 0);
            this._Label1.Size = new System.Drawing.Size(306, 20);
            //
            //menuItemPro
            //
            this.menuItemPro.Text = "上一页";
            this.menuItemPro.Click += new System.EventHandler(this.menuItemPro_Click);
            //menuItemNext
            //
            this.menuItemNext.Text = "下一页";
            this.menuItemNext.Click += new System.EventHandler(this.menuItemNext_Click);
            //
            //menuItemExit
            //
            this.menuItemExit.Text = "退出";
            this.menuItemExit.Click += new System.EventHandler(this.frmExit);

            // 
            // label1
            // 
            this.label1.__Name = "label1";
            this.label1.Location = new System.Drawing.Point(this.Width, 0);
            this.label1.Size = new System.Drawing.Size(306, 20);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.panel2.Location = new System.Drawing.Point(0, 25);
            this.panel2.Size = new System.Drawing.Size(Width, 1);

            // 
            // timer_help
            // 
            this.timer_help.Enabled = true;
            this.timer_help.Tick += new System.EventHandler(this.timer_help_Tick);
            
            // 
            // frmMain
            //
            this.panel3.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(this.Width, 268);
            this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
			this.Text = pageclass.titleText;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(frmMain_KeyDown);

        }
        #endregion

		#region 界面

        /// <summary>
        /// Interface description of the shown page. It supplies hsep/xsep spacing and help text to
        /// frmMain_Load and is the definition GetbrPostData validates against in frmOther.
        /// loadAppData replaces it; LoadInterface does not, because it only swaps webpage.
        /// </summary>
        private interfaceinfo intfaceinfo = new interfaceinfo("1");
        /// <summary>
        /// The item list frmMain_Load renders. The runtime class name of each element selects which
        /// kind of control it becomes.
        /// </summary>
        private ArrayList webpage = new ArrayList();

		/// <summary>
		/// Finds the current app in pageclass.hashapp by pageclass.appinfoid, then the interface by
		/// faceid, and renders its items. Any exception, such as a missing app or interface, is
		/// swallowed before frmMain_Load is reached, so panel3 keeps its previous controls.
		/// </summary>
		public void loadAppData(string faceid)
		{
			try
			{
				appinfo app=(appinfo)pageclass.hashapp[pageclass.appinfoid];
				intfaceinfo=(interfaceinfo)app.hashfaceinfo[faceid];
				webpage=intfaceinfo.vbItemList;
                frmMain_Load(null, null);
			}
			catch(Exception ex)
			{
			}
		}

		/// <summary>
		/// Maps soft-key entries to their menubutton. The key "left" holds the left soft key.
		/// Position strings "0", "1", ... hold right-submenu items added by getMenuItem or by a
		/// focused combo box. Hashtable.Add throws on a duplicate key, so frmMain_Load clears this
		/// table before each rebuild.
		/// </summary>
		public Hashtable hashmenu=new Hashtable();
        public MainMenu mainMenu = new MainMenu();
        public MenuItem menuItemLeft = new MenuItem();
		/// <summary>
		/// setmenucontrol replaces this instance when a page defines a right-key menu. frmMain_Load
		/// then appends the paging and exit entries to whichever instance the field holds.
		/// </summary>
		public MenuItem menuItemRight=new MenuItem();
		
		
		/// <summary>
		/// Applies one menu item. LR 0 configures the left soft key from its first button only. LR
		/// 1 builds the right soft-key submenu from all its buttons. Any other LR value is ignored.
		/// </summary>
		public void setmenucontrol(menu menu)
		{
			if(menu.LR==0)//左软键
			{
				// A left menu with no buttons leaves the left key to the back-key fallback at the
				// end of frmMain_Load.
				if(menu.listlbutton.Count>0)
				{
					menubutton mu=(menubutton)menu.listlbutton[0];
					menuItemLeft.Text=mu.mc;
                    // menuItemLeft is reused across reloads. Removing both possible handlers
                    // before adding frmOther leaves exactly one click handler on it. Removing a
                    // delegate that was never attached does nothing.
                    menuItemLeft.Click -= new EventHandler(frmClose);
                    menuItemLeft.Click -= new EventHandler(frmOther);
                    menuItemLeft.Click += new EventHandler(frmOther);
					// A second left menu in the same page makes Add throw. The exception reaches
					// frmMain_Load's catch and ends the rest of the build.
					hashmenu.Add("left", mu);
				}
			}
			else if(menu.LR==1)//右软键
			{
				// Assigning a new MenuItem replaces the field. The previous instance is dropped
				// from the soft keys when frmMain_Load rebuilds mainMenu from the fields.
				menuItemRight=getMenuItem(menu.listlbutton);
				menuItemRight.Text="选项";
			}
		}

		 /// <summary>
		 /// Creates one submenu entry per button, each wired to frmOther, and registers each button
		 /// in hashmenu under its position as a string. The keys match the submenu positions only
		 /// because the entries are added in the same order to an empty submenu.
		 /// </summary>
		 public MenuItem getMenuItem(ArrayList listbtn)
		{
			MenuItem mi=new MenuItem();
			
			for(int i=0;i<listbtn.Count;i++)
			{
				menubutton mb=(menubutton)listbtn[i];
				MenuItem m=new MenuItem();
				m.Text=mb.mc;
				m.Click+=new EventHandler(frmOther);
				mi.MenuItems.Add(m);
				// For example, three buttons give keys "0", "1" and "2". A second right menu in
				// the same page would reuse "0", and Add would throw.
				hashmenu.Add(""+i,mb);
			}
			return mi;
		}

        /// <summary>
        /// Layout helper that creates the controls. Its hashselect table maps the running item
        /// counter (iindex, as a string) to the item behind each selectable control. frmMain_Load
        /// replaces it on every rebuild.
        /// </summary>
        private frmIndex findex = new frmIndex();
        
		
		
		#endregion

		#region 事件

        /// <summary>
        /// Rebuilds the whole page from webpage. It clears panel3 and the menus, then creates a
        /// control for each item through findex and wires its key and focus handlers. Each
        /// control's __TabIndex is set to its position in panel3.Controls. Finally it assembles the
        /// soft-key menus. Every reload path calls it with null arguments. Any exception silently
        /// ends the build and can leave a partly filled panel.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            
            try
            {
                // A fresh layout helper for each build. The fields set on it below (spacing,
                // origin and item counter) decide where controls are placed.
                findex = new frmIndex();
                panel3.Controls.Clear();
                iCurrScrollValue = 0;
                // The scroll bar is added first after the clear, so it occupies index 0 of
                // panel3.Controls and the first item control gets __TabIndex 1.
                panel3.Controls.Add(this.vScrollBar1);
                // It starts hidden. The scrolling code checks Visible before changing Value.
                vScrollBar1.Visible = false;

                ArrayList controlList = webpage;
                int controlCnt = controlList.Count;

                
                // Horizontal and vertical item spacing come from the interface definition, and
                // layout starts at the panel's top-left corner.
                findex.hsep=intfaceinfo.hsep;
                findex.xsep=intfaceinfo.xsep;
                findex.frmtop=0;
                findex.frmleft=0;
                // Blanking the help label makes SetHelpText below see a change and re-measure,
                // even when the new help text equals the old one, unless that text is empty.
                this.label1.Text = "";

                // These resets must come before the loop, because hashmenu.Add and hashselect.Add
                // throw on keys left over from the previous page.
                this.tabcount = 0;
                this.tabindex=0;
                this.findex.iindex = 0;
                hashmenu.Clear();
                mainMenu.MenuItems.Clear();
                menuItemLeft.MenuItems.Clear();
                menuItemRight.MenuItems.Clear();
                findex.hashselect.Clear();
                

                // Set when a paged list box holds more items than one page. The right menu then
                // gets previous and next entries.
                bool flag = false;

                // iPageNo stays 0 unless a list box is built, which sets it to 1.
                iPageNo = 0;
                iMaxHeight = 0;
                // Shows the interface-level help in the header label until a focused control
                // supplies its own help.
                SetHelpText(intfaceinfo.help);
                for (int i = 0; i < controlCnt;i++ )
                {
                        
                    // Dispatch uses the runtime class name of each item, so item classes must keep
                    // exactly these names. Items with any other class name are skipped without a
                    // control.
                    switch (controlList[i].GetType().Name) 
                    {
                        case "label":
                             // The counter advances before the control is created. For links and
                             // buttons the new value becomes the hashselect key that the
                             // LoadXmlParse lookups use to map a clicked control back to its item.
                             this.findex.iindex++;
                             label lb=(label)controlList[i];
                             _Label l= findex.setlabelcontrol(lb);
                             l.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                        
                             // During the build tabindex only counts controls, and it is reset to
                             // 0 after the loop. tabcount counts only focusable kinds, so labels
                             // and pictures do not raise it, and it gates arrow-key navigation.
                             this.tabindex++;
                             // __TabIndex is read from the count before Add, so it equals the
                             // control's index in panel3.Controls. frmMain_KeyDown walks these
                             // indices.
                             l.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(l);
                
                            break;
                        case "pic":
                             this.findex.iindex++;
                             pic tp = (pic)controlList[i];
                             _PictureBox p = findex.setpiccontrol(tp);
                             p.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                             this.tabindex++;
                             p.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(p);
                
                            break;
                        case "link":
                            this.findex.iindex++;
                            link lk=(link)controlList[i];
                            _LinkLabel ll=findex.setlinkcontrol(lk);
                            // Links become selectable: each is registered in hashselect under the
                            // counter and runs its action through frmOther on Click.
                            this.findex.hashselect.Add(this.findex.iindex.ToString(),lk);
                            ll.Click+=new EventHandler(frmOther);
                            ll.GotFocus += new EventHandler(frmIndex_GotFocus);
                            ll.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                            ll.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                            ll.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                            this.tabindex++;
                            this.tabcount++;
                            ll.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(ll);
                            break;
                        // Buttons follow the same path as links. frmEdit_KeyUp ignores _Button
                        // senders, so arrow keys on a button are not routed into frmMain_KeyDown.
                        case "btn":
                            this.findex.iindex++;
                            btn bt=(btn)controlList[i];
                            _Button b = findex.setbtncontrol(bt);
                            this.findex.hashselect.Add(this.findex.iindex.ToString(),bt);
                            b.Click+=new EventHandler(frmOther);
                            b.GotFocus += new EventHandler(frmIndex_GotFocus);
                            b.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                            b.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                            b.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                            this.tabindex++;
                            this.tabcount++;
                            b.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(b);
                            break;
                         // A menu item creates no control in panel3. It only configures the soft
                         // keys.
                         case "menu":
                            setmenucontrol((menu)controlList[i]);
                            break;
                         // An edit item may carry a caption label. ed.hh is saved and restored
                         // around control creation, so the temporary 0 or 1 written below for the
                         // caption position affects only seteditcontrol.
                         case "edit":
                            edit ed=(edit)controlList[i];
                            int hh = ed.hh;
                            if (ed.ilabel != null)
                            {
                                // Explicit coordinates, with x and y both non-negative, mean the
                                // caption is placed by hand relative to the edit box's x and y.
                                bool haschange = false;
                                if (ed.x >= 0 && ed.y >= 0)
                                {
                                    haschange = true;
                                }
                                ed.ilabel.hh = ed.hh;
                                _Label ll2 = findex.setlabelcontrol(ed.ilabel, true, ed.ilabel.sep);
                                if (haschange)
                                {
                                    if (ed.ilabel.pos == 0)
                                    {
                                        // pos 0 puts the caption to the left on the same line. For
                                        // example, an edit at x=100 with a 60-wide caption and sep
                                        // 5 puts the caption at x=35.
                                        ll2.Location = new Point(ed.x - ll2.Size.Width - ed.ilabel.sep, ed.y);
                                    }
                                    else if (ed.ilabel.pos == 1)
                                    {
                                        // pos 1 puts the caption directly above the edit box, its
                                        // bottom at ed.y and its left edge sep pixels left of
                                        // ed.x.
                                        ll2.Location = new Point(ed.x - ed.ilabel.sep, ed.y - ll2.Size.Height);
                                    }
                                }
                                else
                                {
                                    // Without coordinates, the caption position is passed to
                                    // seteditcontrol through ed.hh: 0 for left, 1 for above. The
                                    // original hh is restored right after.
                                    if (ed.ilabel.pos == 0)
                                    {
                                        ed.hh = 0;
                                    }
                                    else if (ed.ilabel.pos == 1)
                                    {
                                        ed.hh = 1;
                                    }
                                }
                                // The caption label gets no __TabIndex and does not advance
                                // tabindex or the counter, but it still takes up an index in
                                // panel3.Controls.
                                this.panel3.Controls.Add(ll2);
                            }
                            _TextBox t=findex.seteditcontrol(ed);
                            ed.hh = hh;
                
                            // For edits the counter advances after the control is created, unlike
                            // the other item kinds. Edits are not added to hashselect, so they
                            // start no action.
                            this.findex.iindex++;
                            t.GotFocus += new EventHandler(frmIndex_GotFocus);
                            t.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                            t.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                            t.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                            this.tabindex++;
                            this.tabcount++;
                            t.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(t);
                
                            break;
                        // One radio item expands into several controls, and each gets its own tab
                        // index. All buttons from the same item share a Tag equal to the item's
                        // index in webpage.
                        case "rbtn":
                            ArrayList rbtnList = findex.setrbtncontrol((rbtn)controlList[i]);
                            for (int rb = 0; rb < rbtnList.Count; rb++)
                            {
                                this.findex.iindex++;
                                _RadioButton r = (_RadioButton)rbtnList[rb];
                                r.GotFocus += new EventHandler(frmIndex_GotFocus);
                                r.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                                r.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                                r.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                                r.Tag = i.ToString();
                                this.tabindex++;
                                this.tabcount++;
                                r.__TabIndex = panel3.Controls.Count;
                                this.panel3.Controls.Add(r);
                                
                            }
                            break;
                        // Check boxes are focusable but are not registered in hashselect and have
                        // no Click handler, so they never reach frmOther.
                        case "cbtn":
                            this.findex.iindex++;
                            _CheckBox cBox = findex.setcbtncontrol((cbtn)controlList[i]);
                            this.tabindex++;
                            this.tabcount++;
                            cBox.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(cBox);
                            cBox.GotFocus += new EventHandler(frmIndex_GotFocus);
                            cBox.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                            cBox.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                            cBox.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                            break;
                        // Combo boxes also get a LostFocus handler. It removes the context entry
                        // that frmIndex_GotFocus added to the right soft-key submenu.
                        case "combobox":
                            this.findex.iindex++;
                            _ComboBox cmb = findex.setcomboboxcontrol((combobox)controlList[i]);
                            this.tabindex++;
                            this.tabcount++;
                            cmb.__TabIndex = panel3.Controls.Count;
                            this.panel3.Controls.Add(cmb);
                            cmb.GotFocus += new EventHandler(frmIndex_GotFocus);
                            cmb.LostFocus += new EventHandler(frmIndex_LostFocus);
                            cmb.KeyUp += new KeyEventHandler(frmEdit_KeyUp);
                            cmb.KeyDown += new KeyEventHandler(frmEdit_KeyDown);
                            cmb.KeyPress += new KeyPressEventHandler(frmEdit_KeyPress);
                            break;
                        // The listbox field and imglist are overwritten by each list item, and the
                        // paging handlers work from those fields. A list advances neither the
                        // counter, tabindex nor tabcount.
                        case "listbox":
                            this.listbox = (listbox)controlList[i];
                            int index = this.findex.iindex;
                            _ListView listView = new _ListView();
                            listView.View = System.Windows.Forms.View.Details;
                            listView.FullRowSelect = true;
                            int pageCount = 0;
                            // A non-empty page attribute is the page size and switches paging on.
                            // int.Parse throws on text that is not a number, and that ends the
                            // build.
                            if (!this.listbox.page.Equals(""))
                            {
                                pageCount = int.Parse(this.listbox.page);
                                this.listbox.isfull = true;//设置分页
                            }
                            // An explicit h sets the height. Otherwise the height is 17 pixels per
                            // row for a page plus two extra rows: page "5" gives 17*7 = 119.
                            // Without paging the list is made tall enough for all its items.
                            if (this.listbox.h > 0)
                            {
                                listView.Height = this.listbox.h;
                            }
                            else if (pageCount > 0)
                            {
                                listView.Height = 17 * (pageCount + 2);
                            }
                            else
                            {
                                listView.Height = 17 * (this.listbox.items.Count + 2);
                            }

                            // -100 marks an unset coordinate. An unset x falls back to 0 and an
                            // unset y to this form's running frmtop.
                            listView.Left = this.listbox.x == -100 ? 0 : this.listbox.x;
                            listView.Top = this.listbox.y == -100 ? frmtop : this.listbox.y;
                            // Without an explicit width, the list spans the form width minus its
                            // left offset and 10 pixels.
                            listView.Width = this.listbox.w > 0 ? this.listbox.w : this.Width - (listView.Left + 10);
                            // frmtop advances by the list height, so a later list with no y is
                            // stacked below. This is the form's own field, not findex.frmtop.
                            frmtop += listView.Height;
                            frmleft = 0;
                            // c1 is a color string with an optional leading '#'.
                            // ReplaceValue.replaceStr16 converts three two-character pairs, which
                            // are cast to byte for red, green and blue in that order. Fewer than
                            // six characters after the '#' make Substring throw.
                            if (this.listbox.c1.Length > 0)
                            {
                                String c1 = this.listbox.c1;
                                if (this.listbox.c1.StartsWith("#"))
                                {
                                    c1 = c1.Substring(1);
                                }
                                listView.ForeColor = System.Drawing.Color.FromArgb(
                                    (byte)ReplaceValue.replaceStr16(c1.Substring(0, 2)), 
                                    (byte)ReplaceValue.replaceStr16(c1.Substring(2, 2)),
                                    (byte)ReplaceValue.replaceStr16(c1.Substring(4, 2)));
                            }
                            // Font size and style come from the list box's s and style attributes
                            // through LoadXmlParse.
                            listView.Font = LoadXmlParse.getFontSizeStyle(this.listbox.s, this.listbox.style);
                            for (int j = 0; j < this.listbox.columns.Count; j++)
                            {
                                column c = (column)this.listbox.columns[j];
                                listView.Columns.Add(c.mc, c.w, System.Windows.Forms.HorizontalAlignment.Left);
                            }
                            // A new image list for each build. Image indexes count only rows whose
                            // first column actually yielded an image, so rows without a picture
                            // leave ImageIndex unset.
                            imglist = new ImageList();
                            int iCnt = 0;
                            listView.SmallImageList = imglist;
                            // The paging menu is needed only when items outnumber one page. For
                            // example, 12 items with page "5" set flag, while 5 items with page
                            // "5" do not.
                            if (this.listbox.items.Count > pageCount && this.listbox.isfull)
                            {
                                flag = true;
                            }
                            // Fills the first page: all items when pageCount is 0, otherwise items
                            // 0 to pageCount-1.
                            for (int j = 0; j < listbox.items.Count && (j < pageCount || pageCount == 0); j++)
                            {
                                item rid = (item)listbox.items[j];
                                ArrayList columns = rid.column;
                                System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem();
                                for (int ck = 0; ck < this.listbox.columns.Count; ck++)
                                {
                                    // GetlistColumn pairs the header column with the row's column
                                    // data. The first column gives the row text and an optional
                                    // icon; every other column becomes a sub-item.
                                    column c = findex.GetlistColumn((column)this.listbox.columns[ck], columns);
                                    if (ck == 0)
                                    {
                                        if (c.pic.Length > 0)
                                        {
                                            if (c.pic.ToLower().StartsWith("http://"))
                                            {
                                                System.Net.HttpWebRequest req = (HttpWebRequest)WebRequest.Create(c.pic);
                                                req.KeepAlive = false;
                                                System.Net.HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                System.IO.Stream stream = res.GetResponseStream();
                                                Bitmap ip = new Bitmap(stream);
                                                imglist.Images.Add(ip);
                                                res.Close();
                                                lvi.ImageIndex = iCnt++;
                                            }
                                            else
                                            {
                                                if (File.Exists(pageclass.filepath + Path.DirectorySeparatorChar + c.pic))
                                                {
                                                    Bitmap ip = new Bitmap(pageclass.filepath + Path.DirectorySeparatorChar + c.pic);
                                                    imglist.Images.Add(ip);
                                                    lvi.ImageIndex = iCnt++;
                                                }
                                            }
                                        }
                                        lvi.Text = c.mc;
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(c.mc);
                                    }

                                }
                                listView.Items.Add(lvi);
                            }

                            // The list view keeps its listbox, page size and current page. The
                            // paging handlers and frmOther read those values back.
                            listView.__list = this.listbox;
                            listView.__PageCount = pageCount;
                            int a = this.findex.iindex;
                            // The list is registered in hashselect under the current counter
                            // value, which was not advanced for lists, and __Name carries the same
                            // string.
                            this.findex.hashselect.Add(a.ToString(), this.listbox);
                            listView.__Name = a.ToString();
                            listView.__Tag = this.listbox.id;
                            // Paging always starts at page 1, which menuItemPro_Click and
                            // menuItemNext_Click then move.
                            iPageNo = 1;
                            listView.__TabIndex = panel3.Controls.Count;
                            listView.__PageNo = iPageNo;       
                            // Only KeyDown is wired for lists. listView_KeyDown handles Up on the
                            // first row, Down on the last row and Enter.
                            listView.KeyDown += new KeyEventHandler(this.listView_KeyDown);
                            panel3.Controls.Add(listView);
                            break;
                }
                }

                // When the page defines no left menu, the left soft key becomes a back key that
                // closes the form. Its handlers are swapped the same way as in setmenucontrol, so
                // exactly one stays attached.
                if (!hashmenu.ContainsKey("left"))
                {
                    menuItemLeft.Text = "返回";
                    menuItemLeft.Click -= new EventHandler(frmOther);
                    menuItemLeft.Click -= new EventHandler(frmClose);
                    menuItemLeft.Click += new EventHandler(frmClose);
                }
                // Paging entries are added only when flag is set. Any exception from adding them
                // is ignored, and their enabled states are still set below.
                if (flag)
                {//如果有分页
                    try
                    {
                        menuItemRight.MenuItems.Add(menuItemPro);
                        menuItemRight.MenuItems.Add(menuItemNext);
                    }
                    catch(Exception ex)
                    {
                        
                    }
                    // The list opens on page 1, so previous starts disabled and next starts
                    // enabled.
                    menuItemPro.Enabled = false;
                    menuItemNext.Enabled = true;
                }
                // The exit entry always comes last in the right submenu, after any button entries
                // and paging entries.
                menuItemRight.MenuItems.Add(menuItemExit);
                menuItemRight.Text = "选项";
                mainMenu.MenuItems.Add(menuItemLeft);
                mainMenu.MenuItems.Add(menuItemRight);
                this.Menu = mainMenu;
                // tabindex goes back to 0, the scroll bar's index, so the first Down press moves
                // to the first focusable control.
                this.tabindex = 0;
                this.Focus();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows a farewell message and then ends the application's message loop, closing every
        /// form.
        /// </summary>
        private void frmExit(object sender, EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Closing hands control back to whoever showed this form. After ShowDialog returns,
        /// frmOpenrule reloads its own page.
        /// </summary>
        private void frmClose(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Passes arrow keys on to frmEdit_KeyDown only at the list's edges (Up on the first row,
        /// Down on the last), and that handler has an empty body. Enter runs the focused row's
        /// action through frmOther. Nothing happens when no row has focus.
        /// </summary>
        public void listView_KeyDown(object sender, KeyEventArgs e)
        {
            obdato._ListView lv = (obdato._ListView)sender;
            if (lv.FocusedItem != null)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    if (lv.FocusedItem.Index == 0)
                    {
                        frmEdit_KeyDown(sender, e);
                    }
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    if (lv.FocusedItem.Index == lv.Items.Count - 1)
                    {
                        frmEdit_KeyDown(sender, e);
                    }
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Return)
                {
                    // frmOther finds the row's action by the page offset plus the focused row
                    // index.
                    this.frmOther(sender, e);
                }
            }
        }

		/// <summary>
		/// Resolves a target address for a menu item or a control. If the brw parameter is "1" the
		/// address is launched in the device browser; otherwise LoadInterface loads it as a page.
		/// Exceptions are swallowed.
		/// </summary>
		private void frmOpenbr(object sender,EventArgs e)
		{
			try
			{
                bool flag = false;
                string dz = "";
                if (sender.GetType().Name.Equals("MenuItem"))
                {
                    MenuItem menuItem = (MenuItem)sender;
                    menubutton btn = new menubutton();
                    // The left soft key is recognized by comparing the sender with menuItemLeft.
                    if (menuItem.GetHashCode() == menuItemLeft.GetHashCode())
                    {//左软键
                        if (this.hashmenu.ContainsKey("left"))
                        {
                            btn = (menubutton)this.hashmenu["left"];
                            if (btn.ac.hashParameter.ContainsKey("dz"))
                            {
                                dz = (string)btn.ac.hashParameter["dz"];
                            }
                            // brw must equal "1" after trimming to choose the browser over an
                            // in-app page.
                            if (btn.ac.hashParameter.ContainsKey("brw") && ((string)btn.ac.hashParameter["brw"]).Trim() == "1")
                            {
                                flag = true;
                            }
                        }
                        else
                        {
                            // With no registered left button the form closes. dz stays empty and
                            // LoadInterface is still called with it.
                            this.Close();
                        }
                    }
                    else
                    {
                        // Right-menu items are matched by position, and hashmenu is keyed by that
                        // same position string.
                        for (int i = 0; i < menuItemRight.MenuItems.Count; i++)
                        {
                            if (menuItem.Equals(menuItemRight.MenuItems[i]))
                            {
                                btn = (menubutton)this.hashmenu["" + i];
                                if (btn.ac.hashParameter.ContainsKey("dz"))
                                {
                                    dz = (string)btn.ac.hashParameter["dz"];
                                }
                                if (btn.ac.hashParameter.ContainsKey("brw") && ((string)btn.ac.hashParameter["brw"]).Trim() == "1")
                                {
                                    flag = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For a control, LoadXmlParse reads the address and the browser flag from the
                    // item registered in hashselect.
                    dz = LoadXmlParse.GetControlDz(sender, out flag, findex.hashselect);
                }

                if (flag)
                {
                    // CActions.GetVerURL transforms the address before iexplore.exe receives it as
                    // its command line.
                    dz = CActions.GetVerURL(dz);
                    CreateProcess("iexplore.exe", dz, System.IntPtr.Zero, System.IntPtr.Zero, 0, 0, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                }
                else
                {
                    this.LoadInterface(dz);
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Posts the current page's data to url and renders the XML reply. With an app and an
        /// interface id, that interface's definition builds the post data. Otherwise the form's own
        /// intfaceinfo is used under a temporarily switched app id, and a reply whose root is
        /// download triggers a file download and closes the form. Every exception is swallowed.
        /// </summary>
        private void LoadInterface(string url)
        {

            try
            {
                // Both conditions are needed because the interface definition is looked up in the
                // current app's table.
                if (pageclass.appinfoid.Length > 0 && interfaceid!=null)
                {
                    bool flag=true;
                    appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                    interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[interfaceid];

                    // GetbrPostData builds the post body from panel3's controls, checked against
                    // the interface definition, and sets flag false to stop the request.
                    string strdata = LoadXmlParse.GetbrPostData(out flag, url, ff, this.panel3.Controls);

                    if (flag)
                    {
                        string xmlstr = LoadXmlParse.GetHttpXml(url, strdata);
                        interfaceinfo intfaceinfo2 = LoadXmlParse.GetInterfaceByXml(xmlstr);
                        webpage = intfaceinfo2.vbItemList;
                        frmMain_Load(null, null);
                    }
                }
                else
                {
                    try
                    {
                        bool flag = true;
                        // appinfoid is switched to a fixed id only for the GetbrPostData call and
                        // restored right after it.
                        string bak = pageclass.appinfoid;
                        pageclass.appinfoid = "obdato_clist_app";
                        string strdata = LoadXmlParse.GetbrPostData(out flag, url, this.intfaceinfo, this.panel3.Controls);
                        pageclass.appinfoid = bak;
                        if (flag)
                        {
                            string xmlstr = LoadXmlParse.GetHttpXml(url, strdata);

                            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                            // A null XmlResolver keeps LoadXml from fetching external DTDs or
                            // entities named in the reply.
                            xmlDoc.XmlResolver = null;
                            xmlDoc.LoadXml(xmlstr);
                            // The root element name is compared case-insensitively. A download
                            // reply is parsed into a CDownloadInfo and saved, its files are
                            // fetched, and their folder becomes pageclass.filepath.
                            if (xmlDoc.DocumentElement.Name.ToLower().Equals("download"))
                            {
                                //下载多个文件
                                try
                                {
                                    CDownloadInfo downloadInfo = new CDownloadInfo();
                                    CXMLParse.ParseDownloadXML(xmlstr, ref downloadInfo);
                                    CFileOperation.SaveDownloadXML(xmlstr, ref downloadInfo);
                                    string DownLoadFilePath = CFileOperation.ReturnFilePath(downloadInfo);
                                    pageclass.filepath = DownLoadFilePath;
                                    CFileOperation.DownloadFileList(downloadInfo);
                                }
                                catch (Exception ex)
                                {
                                }
                                finally
                                {
                                    // finally runs even when the download fails, so the form
                                    // always closes and appinfoid is cleared for the next lookup.
                                    this.Close();
                                    pageclass.appinfoid = "";
                                }
                            }
                            else
                            {
                                pageclass.appinfoid = bak;
                                // A reply that is not a download is parsed as an interface and
                                // rendered in place, while intfaceinfo and interfaceid keep their
                                // old values.
                                interfaceinfo intfaceinfo2 = LoadXmlParse.GetInterfaceByXml(xmlstr);
                                webpage = intfaceinfo2.vbItemList;
                                frmMain_Load(null, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        
        }

		#region  装读新页面

		/// <summary>
		/// Central action dispatcher. It finds the action behind the sender (the left soft key, a
		/// right-menu item matched by caption, or a control through hashselect), then runs each
		/// comma-separated action id in order. For example, id "23,0" loads the URL page and then
		/// closes this form.
		/// </summary>
		public void frmOther(object sender,EventArgs e)
		{
			action ac=new action();
            string faceid = "";
            // check stays "0" for menu items and list rows. Only buttons and links can request the
            // page validation that runs before actions 2, 23 and 1.
            string check = "0";
            if (sender.GetType().Name.Equals("MenuItem"))
            {
                MenuItem menuItem = (MenuItem)sender;

                if (menuItem.GetHashCode() == menuItemLeft.GetHashCode())
                {//左软键
                    if (this.hashmenu.ContainsKey("left"))
                    {
                        ac = ((menubutton)this.hashmenu["left"]).ac;
                        if (ac.hashParameter.ContainsKey("faceid"))
                        {
                            faceid = (string)ac.hashParameter["faceid"];
                        }
                    }
                    else
                    {
                        this.Close();
                    }
                }
                else
                {
                    // The matching entry's caption is compared with every button in hashmenu, not
                    // looked up by position. If two buttons share a caption, the one enumerated
                    // last supplies the action.
                    for (int i = 0; i < menuItemRight.MenuItems.Count; i++)
                    {
                        if (menuItem.Equals(menuItemRight.MenuItems[i]))
                        {
                            ArrayList key = new ArrayList(this.hashmenu.Keys);
                            for (int j = 0; j < key.Count; j++)
                            {
                                if (((menubutton)hashmenu[key[j]]).mc == menuItem.Text)
                                {
                                    ac = ((menubutton)hashmenu[key[j]]).ac;
                                    if (ac.hashParameter.ContainsKey("faceid"))
                                    {
                                        faceid = (string)ac.hashParameter["faceid"];
                                    }
                                }
                            }

                            break;
                        }
                    }
                }
            }
            else
            {
                // For controls, the item registered in hashselect supplies the action, and the
                // control's class name decides how to read it.
                objectclass t=LoadXmlParse.GetStructByControl(sender,findex.hashselect);
			
                if (t != null)
                {
                    if (sender.GetType().Name.Equals("_Button"))
                    {
                        ac = ((btn)t).ac;
                        check = ((btn)t).check;
                    }
                    else if(sender.GetType().Name.Equals("_LinkLabel"))
                    {
                        ac=((link)t).ac;
                        check = ((link)t).check;
                    }
                    else if (sender.GetType().Name.Equals("_ListView"))
                    {
                        listbox li = (listbox)t;
                        for (int i = 0; i < panel3.Controls.Count;i++ )
                        {
                            if(panel3.Controls[i].GetType().Name.Equals("_ListView")){
                                    obdato._ListView listView = (obdato._ListView)panel3.Controls[i];
                                    if (listView.FocusedItem == null)
                                {
                                    break;
                                    }
                                // The focused row maps back to the item list through the page
                                // offset. With page "5" and iPageNo 3, row 2 is item (3-1)*5+2 =
                                // 12. Without paging the offset is 0. Only the first list view in
                                // panel3 is inspected.
                                ac = ((item)li.items[(li.page.Equals("") ? 0 : (iPageNo-1) * int.Parse(li.page)) + listView.FocusedItem.Index]).ac;
                                listView.__PageNo = iPageNo;
                                    break;
                            }
                        }
                    }
                    if (ac.hashParameter.ContainsKey("faceid"))
                    {
                        faceid = (string)ac.hashParameter["faceid"];
                    }
                }
            }

            // The ids run in sequence. A break inside one of them ends the loop and skips the ids
            // that follow.
            if (ac.id != null)
            {
				string[] _action=ac.id.Split(',');
                for (int y = 0; y < _action.Length;y++ )
                {
                    // -1 exits the application and 0 closes this form.
                    if (_action[y].Equals("-1"))
                    {
                        frmExit(sender, e);
                    }
                    else if (_action[y].Equals("0"))
                    {
                        frmClose(sender, e);
                    }
                    else if (_action[y].Equals("2"))
                    {
                        // 2 opens another page. Without a faceid, frmOpenxml treats the button's
                        // address as a file path and closes; with one, frmOpenint opens that
                        // interface.
                        if (faceid.Length == 0)
                        {
                            frmOpenxml(sender, e);
                        }
                        else
                        {
                            frmOpenint(sender, e, check);
                        }
                    }
                    else if (_action[y].Equals("11"))
                    {
                        // 11 shows the history dialog for the current interface.
                        frmHistory(sender, e);
                    }
                    else if (_action[y].Equals("15"))
                    {
                        try
                        {
                            // 15 dials the resolved TEL value. Keys are lowercased before lookup,
                            // and an empty result places no call.
                            String diannao = GetActionParameter(ac, "TEL", parameterType.First);
                            if (diannao != "")
                            {
                                CActions.CallPhone(diannao);
                            }
                        }
                        catch (Exception ex) { }
                    }
                    else if (_action[y].Equals("16"))
                    {
                        try
                        {
                            // 16 saves a contact. Single-valued fields take the first parameter's
                            // value, while phone, mobile, fax and email join all their parameter
                            // values with commas.
                            String name = GetActionParameter(ac, "N", parameterType.First);
                            String title = GetActionParameter(ac, "TIL", parameterType.First);
                            String gs = GetActionParameter(ac, "DIV", parameterType.First);
                            String bm = GetActionParameter(ac, "COR", parameterType.First);
                            String adr = GetActionParameter(ac, "ADR", parameterType.First);
                            String zip = GetActionParameter(ac, "ZIP", parameterType.First);
                            String tel = GetActionParameter(ac, "TEL", parameterType.All);
                            String mob = GetActionParameter(ac, "M", parameterType.All);
                            String fax = GetActionParameter(ac, "FAX", parameterType.All);
                            String email = GetActionParameter(ac, "EM", parameterType.All);
                            String web = GetActionParameter(ac, "URL", parameterType.First);
                            CActions.SaveContact(name, title, gs, bm, adr, zip, tel, mob, fax, email, web);
                        }
                        catch (Exception ey) { }
                    }
                    else if (_action[y].Equals("17"))
                    {
                        try
                        {
                            // 17 sends an SMS to the comma-joined SM values with the joined TXT
                            // values as the body.
                            String telnum = GetActionParameter(ac, "SM", parameterType.All);
                            String body = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SendSMS(telnum, body);
                        }
                        catch (Exception ez)
                        {
                        }
                    }
                    else if (_action[y].Equals("18"))
                    {
                        try
                        {
                            // 18 stores the same message as a draft and reports success or failure
                            // in a message box.
                            String telnum = GetActionParameter(ac, "SM", parameterType.All);
                            String body = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SaveSmsToDraft(telnum, "", body, 1);
                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                        }
                        catch (Exception ez)
                        {
                            System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                        }
                    }
                    else if (_action[y].Equals("19"))
                    {
                        try
                        {
                            // 19 sends the email with an empty account name.
                            String emailTo = GetActionParameter(ac, "TO", parameterType.All);
                            String subject = GetActionParameter(ac, "SUB", parameterType.First);
                            String body = GetActionParameter(ac, "TXT", parameterType.All);
                            string accountname = "";
                            CActions.SendEMail(accountname, subject, body, emailTo);
                        }
                        catch (Exception ez)
                        {
                            System.Windows.Forms.MessageBox.Show("发送邮件失败!");
                        }
                    }
                    else if (_action[y].Equals("20"))
                    {
                        try
                        {
                            String emailTo = GetActionParameter(ac, "TO", parameterType.All);
                            String subject = GetActionParameter(ac, "SUB", parameterType.First);
                            String body = GetActionParameter(ac, "TXT", parameterType.All);

                            using (OutlookSession session = new OutlookSession())
                            {
                                // 20 saves the email as a draft under the first Outlook email
                                // account. With no account, EmailAccounts[0] throws and the
                                // failure message is shown.
                                CActions.SaveEmailtodraft(session.EmailAccounts[0].Name, emailTo, subject, body);
                            }

                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                        }
                        catch (Exception ez)
                        {
                            System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                        }
                    }
                    else if (_action[y].Equals("21"))
                    {
                        try
                        {
                            // 21 sends an MMS built from the TO, SUB and TXT parameters.
                            String to = GetActionParameter(ac, "TO", parameterType.All);
                            String sub = GetActionParameter(ac, "SUB", parameterType.First);
                            String txt = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SendMMS(to, sub, txt);
                        }
                        catch (Exception ez)
                        {
                            System.Windows.Forms.MessageBox.Show("彩信发送失败!");
                        }
                    }
                    else if (_action[y].Equals("22"))
                    {
                        try
                        {
                            // 22 stores a bookmark. Every parameter key except SUB, sub and dz is
                            // added as a key=value pair, with the value URL-encoded, and the pairs
                            // are joined with &.
                            String name = GetActionParameter(ac, "SUB", parameterType.First);
                            String url2 = GetActionParameter(ac, "dz", parameterType.First).Trim();


                            ArrayList zdm = new ArrayList(ac.hashParameter.Keys);
                            String temp1 = "";
                            for (int i = 0; i < zdm.Count; i++)
                            {
                                if (temp1 == "")
                                {
                                    if (((string)zdm[i]) != "SUB" && ((string)zdm[i]) != "sub" && ((string)zdm[i]) != "dz")
                                    {
                                        temp1 = (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First));
                                    }
                                }
                                else if (((string)zdm[i]) != "SUB" && ((string)zdm[i]) != "sub" && ((string)zdm[i]) != "dz")
                                {
                                    temp1 += "&" + (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First));
                                }
                            }

                            // An empty address shows a message, and the break ends the whole
                            // action loop.
                            if (url2.Equals(""))
                            {
                                System.Windows.Forms.MessageBox.Show("网址不能为空");
                                break;
                            }
                            if (temp1 != "")
                            {
                                // A '?' past the first character means the address already has a
                                // query string, so the pairs are joined with & instead of starting
                                // one with ?.
                                if (url2.IndexOf("?") > 0)
                                {
                                    url2 += "&";
                                }
                                else
                                {
                                    url2 += "?";
                                }
                                url2 += temp1;
                            }

                            // The bookmark is stored only when the user confirms the shown name
                            // and address with OK.
                            DialogResult result = MessageBox.Show("名称: " + name + "\n网址: " + url2, "存为书签", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1);
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                CActions.KeepURL(name, url2);
                            }

                        }
                        catch (Exception ez)
                        {
                        }
                    }
                    else if (_action[y].Equals("23") || _action[y].Equals("1"))
                    {
                        // 23 and 1 load a URL. Parameters other than dz and brw become query
                        // pairs. brw "1" opens the URL in the browser through CActions.OpenIE
                        // instead of loading it as a page. When check is "1", the page is
                        // validated first and a false flag1 silently skips the action.
                        try
                        {
                            String url2 = GetActionParameter(ac, "dz", parameterType.First).Trim();
                            ArrayList zdm = new ArrayList(ac.hashParameter.Keys);
                            String temp1 = "";
                            bool flag = true;
                            bool flag1 = true;
                            // The GetbrPostData result string is ignored here; only flag1 is used,
                            // as a yes/no check before going on.
                            if (check.Equals("1")) { LoadXmlParse.GetbrPostData(out flag1, "", this.intfaceinfo, this.panel3.Controls); }
                            if (flag1)
                            {
                                for (int i = 0; i < zdm.Count; i++)
                                {
                                    if ((string)zdm[i] != "dz" && (string)zdm[i] != "brw")
                                    {
                                        if (!temp1.Equals(""))
                                        {
                                            temp1 += "&";
                                        }
                                        temp1 += (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First));
                                    }
                                    // brw is compared after URL encoding. The value "1" encodes to
                                    // itself, so a plain 1 still clears flag.
                                    if ((string)zdm[i] == "brw" && CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First)).Equals("1"))
                                    {
                                        flag = false;
                                    }
                                }
                                // An empty dz shows a message, and break ends the remaining action
                                // ids.
                                if (url2.Equals(""))
                                {
                                    System.Windows.Forms.MessageBox.Show("网址不能为空");
                                    break;
                                }
                                if (temp1 != "")
                                {
                                    if (url2.IndexOf("?") > 0)
                                    {
                                        url2 += "&";
                                    }
                                    else
                                    {
                                        url2 += "?";
                                    }
                                    url2 += temp1;
                                }


                                // flag is true unless brw was "1", so by default the URL is posted
                                // and rendered in this form.
                                if (flag)
                                {
                                    this.LoadInterface(url2);
                                }
                                else
                                {
                                    CActions.OpenIE(url2);
                                }
                            }
                        }
                        catch (Exception ez)
                        {
                        }
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("文件错误");
                    }
                }
			}
		}

        /// <summary>
        /// Resolves an action parameter against a table of values collected beforehand, not against
        /// live controls. frmOpenrule calls it with the table that OpenRule returns. Keys are
        /// lowercased and trimmed before lookup. dz, brw and faceid are stored as plain strings;
        /// every other key holds a list of parameter entries whose value names a key in
        /// hashDecodeResult.
        /// </summary>
        private string GetActionParameter(action ac, string key, Hashtable hashDecodeResult, parameterType Type)
        {
            if (ac.hashParameter.ContainsKey(key.ToLower().Trim()))
            {
                if (key.ToLower().Trim() == "dz" || key.ToLower().Trim() == "brw"
                     || key.ToLower().Trim() == "faceid")
                {
                    if (key.ToLower().Trim() == "dz")
                    { 
                        // dz may itself name a collected value. If it does, that value is
                        // returned; otherwise the literal dz string is the address.
                        if (hashDecodeResult.ContainsKey(ac.hashParameter[key.ToLower().Trim()]))
                        {
                            return (string)hashDecodeResult[ac.hashParameter[key.ToLower().Trim()]];
                        }
                        else
                        {
                            if (ac.hashParameter.ContainsKey("dz"))
                            {
                                return (string)ac.hashParameter["dz"];
                            }
                            else
                            {
                                return "";
                            }
                        }
                    }
                    else
                    {
                        return (string)ac.hashParameter[key.ToLower().Trim()];
                    }
                }
                // Every key other than the three plain ones must hold an ArrayList, or the cast
                // throws. An empty list gives "".
                ArrayList ak1 = (ArrayList)ac.hashParameter[key.ToLower().Trim()];
                if (ak1.Count == 0)
                {
                    return "";
                }
                // First resolves only the first entry, and a name missing from the table gives "".
                if (Type == parameterType.First)
                {
                    parameter par = (parameter)ak1[0];
                    if (hashDecodeResult.ContainsKey(par.value))
                    {
                        return (string)hashDecodeResult[par.value];
                    }
                    else
                    {
                        return "";
                    }
                }
                else if (Type == parameterType.All)
                {
                    // All joins every resolved value with commas and keeps empty slots, so entries
                    // resolving to "13", nothing and "15" give "13,,15".
                    String txt = "";
                    for (int u = 0; u < ak1.Count; u++)
                    {
                        parameter par = (parameter)ak1[u];

                        if (u > 0)
                        {
                            String value;
                            if (hashDecodeResult.ContainsKey(par.value))
                            {
                                value = (string)hashDecodeResult[par.value];
                            }
                            else
                            {
                                value = "";
                            }
                            txt += "," + value;
                        }
                        else
                        {
                            String value;
                            if (hashDecodeResult.ContainsKey(par.value))
                            {
                                value = (string)hashDecodeResult[par.value];
                            }
                            else
                            {
                                value = "";
                            }
                            txt += value;
                        }
                    }
                    return txt;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Overload without a value table, so every value is read from panel3's controls.
        /// </summary>
        private string GetActionParameter(action ac, string key, parameterType Type)
        {
            return GetActionParameter(ac, key, Type, null);
        }

        /// <summary>
        /// Resolves against live controls, preferring the optional ht table when it holds the name.
        /// For dz, the stored string is first tried as a control name; if no control yields a
        /// value, the stored string itself is returned as the address. Other list parameters name
        /// controls whose current values GetControlByName reads.
        /// </summary>
        private string GetActionParameter(action ac, string key, parameterType Type, Hashtable ht)
        {
            if (ac.hashParameter.ContainsKey(key.ToLower().Trim()))
            {
                if (key.ToLower().Trim() == "dz" || key.ToLower().Trim() == "brw"
                     || key.ToLower().Trim() == "faceid")
                {
                    if (key.ToLower().Trim() == "dz")
                    {
                        // The dz entry is read from the stored parameters here, so its value must
                        // be a string.
                        string pKey = (string)ac.hashParameter[("dz")];
                        string value = "";
                        LoadXmlParse.GetControlByName(pKey, out value, panel3.Controls);
                        
                        if (value == "")
                        {
                            return pKey;
                        }
                        else
                        {
                            return value;
                        }
                        
                    }
                    else
                    {
                        return (string)ac.hashParameter[key.ToLower().Trim()];
                    }
                }
                ArrayList ak1 = (ArrayList)ac.hashParameter[key.ToLower().Trim()];
				if (ak1.Count == 0)
				{
					return "";
				}
				if (Type == parameterType.First)
				{
					parameter par=(parameter)ak1[0];
					// An ht entry for the parameter's value takes precedence over the control with
					// that name.
					if (ht != null && ht.Contains(par.value))
					{
						return ht[par.value].ToString();
					}
					else
					{
						string value;
						LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
						return value;
					}
				}
				else if (Type == parameterType.All)
				{
					// Same comma join as the table-based overload, except that each value comes
					// from the control named by the entry.
					String txt="";
					for (int u = 0; u < ak1.Count;u++)
					{
						parameter par=(parameter)ak1[u];
						
						if (u > 0)
						{
							string value;
							LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
							txt += "," + value;
						}
						else
						{
							string value;
							LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
							txt += value;
						}
					}
					return txt;
				}
				else
				{
					return "";
				}
			}
			else
			{
				return "";
			}
		}

		public void frmEdit_LostFocus(object sender,EventArgs e)
		{
		}

        /// <summary>
        /// Opens the interface named by faceid, carrying values collected from the current page.
        /// The target interface's type then decides the outcome. The app's referenced interface
        /// closes this form and hands the values back. Type 2 shows a message built from its
        /// labels. Type 3 runs its rule. Any other type is rendered in this form.
        /// </summary>
        private void frmOpenint(object sender, EventArgs e, string check)
        {
            try
            {
                Hashtable ht = new Hashtable();
                string faceid="";
                if (sender.GetType().Name.Equals("MenuItem"))
                {
                    menubutton btn = new menubutton();
                    MenuItem menuItem = (MenuItem)sender;
                    if (menuItem.GetHashCode() == menuItemLeft.GetHashCode())
                    {//左软键
                        if (this.hashmenu.ContainsKey("left"))
                        {
                            btn = (menubutton)this.hashmenu["left"];
                        }
                        else
                        {
                            this.Close();
                        }
                    }
                    else
                    {
                        for (int i = 0; i < menuItemRight.MenuItems.Count; i++)
                        {
                            if (menuItem.Equals(menuItemRight.MenuItems[i]))
                            {
                                btn = (menubutton)this.hashmenu["" + i];
                                break;
                            }
                        }
                    }
                    if (btn.ac.hashParameter.ContainsKey("faceid"))
                    {
                        faceid = (string)btn.ac.hashParameter["faceid"];
                    }
                    // Hashtable.Clone is shallow. Removing or overwriting keys below changes only
                    // the copy, so the button's own hashParameter keeps its entries.
                    Hashtable ht1 = (Hashtable)btn.ac.hashParameter.Clone();
                    if (ht1.ContainsKey("faceid"))
                    {
                        ht1.Remove("faceid");
                    }
                    if (ht1.ContainsKey("dz"))
                    {
                        ht1.Remove("dz");
                    }
                    if (ht1.ContainsKey("brw"))
                    {
                        ht1.Remove("brw");
                    }
                    ht = ht1;
                    ArrayList ak = new ArrayList(ht.Keys);
                    for (int n = 0; n < ak.Count; n++)
                    {
                        string value = ""; 
                        // Only each key's first parameter entry is used. For example, key name
                        // whose first entry is txtName becomes name mapped to the value currently
                        // read from control txtName.
                        parameter p = ((parameter)((ArrayList)ht[ak[n]])[0]);
                        LoadXmlParse.GetControlByName(p.value, out value, panel3.Controls);
                        ht[ak[n]] = value;                        
                    }
                }
                else
                {
                    // For controls, GetPageData returns the target faceid and fills ht from
                    // panel3's controls, using the item found through hashselect.
                    faceid = LoadXmlParse.GetPageData(sender, out ht, panel3.Controls, findex.hashselect);
                }


                appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[faceid];
                interfaceinfo intfaceinfoxml = (interfaceinfo)app.hashfaceinfo[interfaceid];

                // When the target is app.ff, any collected values go into
                // hashControlValueForIndexForm for the caller to read, and this form closes.
                if (app.ff.Equals(faceid))//跳转到引用界面
                {
                    if (ht.Count > 0)
                    {
                        hashControlValueForIndexForm = ht;
                    }
                    frmClose(null, null);
                }
                else if (ff.type.Equals("2"))
                {
                    // Type 2 writes each collected value into the label whose id matches its key.
                    // These label objects belong to the app's interface table, so the new text
                    // stays in that table after the message is shown.
                    if (ht.Count > 0)
                    {
                        foreach (object o in ff.vbItemList)
                        {
                            if (o is label)
                            {
                                label l = (label)o;
                                if (ht.Contains(l.id))
                                {
                                    ((label)o).mc = ht[l.id].ToString();
                                }
                            }
                        }
                    }
                    // frmShow turns the whole item list into a single message-box string.
                    System.Windows.Forms.MessageBox.Show(LoadXmlParse.frmShow(ff.vbItemList));
                }
                else if (ff.type.Equals("3"))
                {
                    // Type 3 passes the target interface and its own action to frmOpenrule.
                    frmOpenrule(faceid, ff, ff.ac);
                }
                else
                {
                    bool flag = true;
                    // Other types render in place. When check is "1", the current page is
                    // validated first against its own interface definition, and a false flag
                    // leaves the page unchanged.
                    if (check.Equals("1")) { LoadXmlParse.GetbrPostData(out flag, "", intfaceinfoxml, this.panel3.Controls); }
                    if (flag)
                    {
                        frmSaveValue(faceid, ht);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Evaluates a rule interface. OpenRule returns the collected values and, by reference, an
        /// action chosen by the rule and a menu-return flag. The rule's action takes precedence
        /// over strac, and the actions run only when values were collected or bMenuReturn is set.
        /// Action ids mirror frmOther but read parameters from the collected table. Here 0 and 11
        /// do nothing, and 2 can open a nested modal frmMain or recurse into another rule
        /// interface.
        /// </summary>
        public void frmOpenrule(string interfaceid, interfaceinfo intfaceinfo, action strac)
        {
            try
            {
                string pageid;
                action ruleac = null;
                action ac3 = null;
                bool bMenuReturn = false;
                // OpenRule fills ruleac and bMenuReturn by reference; ht holds the values the rule
                // gathered.
                Hashtable ht = LoadXmlParse.OpenRule(interfaceid, this.Controls, out pageid, strac, ref ruleac,ref bMenuReturn);
                if (ruleac != null)
                {
                    ac3 = ruleac;
                }
                else if (strac.id != null)
                {
                    ac3 = strac;
                }
                else
                {
                    ac3 = null;
                }

                if (ac3 != null)
                {
                    // Without collected values or a menu return, no action runs at all.
                    if (ht.Count > 0 || bMenuReturn)
                    {
                        #region doaction

                        // do...while(false) runs the body exactly once.
                        do
                        {
                            action ac = ac3;
                            if (ac.id != null)
                            {
                                // Ids run in order. A break ends only this loop, while the
                                // empty-address case in 23/1 returns from the whole method.
                                string[] tempArr = ac.id.Split(',');
                                for (int g = 0; g < tempArr.Length; g++)
                                {
                                    if (tempArr[g].Equals("-1"))
                                    {
                                        System.Windows.Forms.MessageBox.Show("感谢使用moin！\r\nhttp://www.obdato.example");
                                        System.Windows.Forms.Application.Exit();
                                    }
                                    else if (tempArr[g].Equals("0"))
                                    {
                                    }
                                    else if (tempArr[g].Equals("2"))
                                    {
                                        string faceid = "";
                                        try
                                        {
                                            if (ac.hashParameter.ContainsKey("faceid"))
                                            {
                                                faceid = (string)ac.hashParameter["faceid"];
                                            }
                                            if (faceid != "")
                                            {
                                                appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                                                interfaceinfo intinfo = (interfaceinfo)app.hashfaceinfo[faceid];
                                                // A nested rule interface recurses. Each level keeps
                                                // its own ht and its own chosen action.
                                                if (intinfo.type.Equals("3"))
                                                {
                                                    this.frmOpenrule(faceid, intinfo, intinfo.ac);
                                                }
                                                else if (intinfo.type.Equals("2"))
                                                {
                                                    System.Windows.Forms.MessageBox.Show(LoadXmlParse.frmShow(intinfo.vbItemList));
                                                }
                                                else
                                                {
                                                    // Builds values for the target page. Each action key
                                                    // except faceid, dz and brw gets the collected value
                                                    // named by its first parameter entry. A name missing
                                                    // from ht stores null, because the Hashtable indexer
                                                    // returns null for an absent key.
                                                    Hashtable tempHt = new Hashtable();
                                                    Hashtable ht2 = (Hashtable)ac.hashParameter.Clone();
                                                    if (ht2.ContainsKey("faceid"))
                                                    {
                                                        ht2.Remove("faceid");
                                                    }
                                                    if (ht2.ContainsKey("dz"))
                                                    {
                                                        ht2.Remove("dz");
                                                    }
                                                    if (ht2.ContainsKey("brw"))
                                                    {
                                                        ht2.Remove("brw");
                                                    }
                                                    ArrayList akk = new ArrayList(ht2.Keys);
                                                    for (int j = 0; j < akk.Count; j++)
                                                    {
                                                        tempHt.Add(akk[j], ht[((parameter)((ArrayList)ht2[akk[j]])[0]).value]);
                                                    }
                                                    if (app.ff.Equals(faceid))//跳转到引用界面
                                                    {
                                                        if (tempHt.Count > 0)
                                                        {
                                                            this.hashControlValueForIndexForm = tempHt;
                                                        }
                                                        this.frmClose(null, null);
                                                    }
                                                    else
                                                    {
                                                        // Any other target opens as a new modal frmMain
                                                        // prefilled with tempHt. After that dialog closes
                                                        // and is disposed, this form reloads its own
                                                        // interface from the app table.
                                                        obdato.frmMain f = new frmMain(faceid, tempHt);
                                                        f.ShowDialog();
                                                        f.Dispose();
                                                        loadAppData(this.interfaceid);
                                                    }

                                                }
                                            }
                                        }
                                        catch (Exception ex2)
                                        {
                                        }

                                    }
                                    else if (tempArr[g].Equals("11"))
                                    {

                                    }
                                    else if (tempArr[g].Equals("15"))
                                    {
                                        try
                                        {
                                            // TEL is resolved from the collected table. If no
                                            // value is found the result is empty and no call is
                                            // placed.
                                            String diannao=GetActionParameter(ac,"TEL",ht,parameterType.First);
                                            if (diannao != "")
                                            {
                                                CActions.CallPhone(diannao);
                                            }
                                        }
                                        catch (Exception ex) { }
                                    }
                                    else if (tempArr[g].Equals("16"))
                                    {
                                        try
                                        {

                                            // Contact fields follow the same single and
                                            // comma-joined split as in frmOther, with values taken
                                            // from ht.
                                            String name=GetActionParameter(ac,"N",ht,parameterType.First);
                                            String title=GetActionParameter(ac,"TIL",ht,parameterType.First);
                                            String gs=GetActionParameter(ac,"DIV",ht,parameterType.First);
                                            String bm=GetActionParameter(ac,"COR",ht,parameterType.First);
                                            String adr=GetActionParameter(ac,"ADR",ht,parameterType.First);
                                            String zip=GetActionParameter(ac,"ZIP",ht,parameterType.First);
                                            String tel=GetActionParameter(ac,"TEL",ht,parameterType.All);
                                            String mob=GetActionParameter(ac,"M",ht,parameterType.All);
                                            String fax=GetActionParameter(ac,"FAX",ht,parameterType.All);
                                            String email=GetActionParameter(ac,"EM",ht,parameterType.All);
                                            String web=GetActionParameter(ac,"URL",ht,parameterType.First);
                                            CActions.SaveContact(name, title, gs, bm, adr, zip, tel, mob, fax, email, web);
                                        }
                                        catch (Exception ey) { }
                                    }
                                    else if (tempArr[g].Equals("17"))
                                    {
                                        try
                                        {
                                            // SMS recipients and body are comma-joined collected
                                            // values.
                                            String telnum = GetActionParameter(ac, "SM",ht, parameterType.All);
                                            String txt = GetActionParameter(ac, "TXT", ht,  parameterType.All);
                                            CActions.SendSMS(telnum, txt);
                                        }
                                        catch (Exception ez)
                                        {
                                        }
                                    }
                                    else if (tempArr[g].Equals("18"))
                                    {
                                        try
                                        {
                                            String telnum = GetActionParameter(ac, "SM", ht, parameterType.All);
                                            String txt = GetActionParameter(ac, "TXT", ht, parameterType.All);
                                            CActions.SaveSmsToDraft(telnum, "", txt, 1);
                                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                                        }
                                        catch (Exception ez)
                                        {               
                                            System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                                        }
                                    }
                                    else if (tempArr[g].Equals("19"))
                                    {   
                                        try
                                        {
                                            String emailTo =GetActionParameter(ac,"TO",ht,parameterType.All);
                                            String subject=GetActionParameter(ac,"SUB",ht,parameterType.First);
                                            String body = GetActionParameter(ac, "TXT", ht,  parameterType.All);

                                            String accountname = "";
                                            CActions.SendEMail(accountname, subject, body, emailTo);
                                        }
                                        catch (Exception ez)
                                        {
                                            System.Windows.Forms.MessageBox.Show("发送邮件失败!");
                                        }
                                    }
                                    else if (tempArr[g].Equals("20"))
                                    {
                                        try
                                        {
                                            // The draft is stored under the first Outlook email
                                            // account. With no account the lookup throws and the
                                            // failure message is shown.
                                            String emailTo = GetActionParameter(ac, "TO", ht, parameterType.All);
                                            String subject = GetActionParameter(ac, "SUB", ht, parameterType.First);
                                            String body = GetActionParameter(ac, "TXT", ht, parameterType.All);

                                            using (OutlookSession session = new OutlookSession())
                                            {
                                                CActions.SaveEmailtodraft(session.EmailAccounts[0].Name, emailTo, subject, body);
                                            }
                                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                                        }
                                        catch (Exception ez)
                                        {
                                             System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                                        }

                                    }
                                    else if (tempArr[g].Equals("21"))
                                    {
                                        try
                                        {
                                            String to = GetActionParameter(ac, "TO", ht, parameterType.All);
                                            String sub = GetActionParameter(ac, "SUB", ht, parameterType.First);
                                            String txt = GetActionParameter(ac, "TXT", ht, parameterType.All);
                                            CActions.SendMMS(to, sub, txt);
                                        }
                                        catch (Exception ez)
                                         {
                                            System.Windows.Forms.MessageBox.Show("彩信发送失败!");
                                        }
                                    }
                                    else if (tempArr[g].Equals("22"))
                                    {
                                        try
                                        {
                                            // Bookmark name and address come from the collected
                                            // table; the query pairs are built the same way as in
                                            // frmOther.
                                            String name = GetActionParameter(ac, "SUB", ht, parameterType.First);
                                            String url2 = GetActionParameter(ac, "dz", ht, parameterType.First).Trim();


                                            ArrayList zdm = new ArrayList(ac.hashParameter.Keys);
                                            String temp1 = "";

                                            for (int i = 0; i < zdm.Count; i++)
                                            {
                                                if (temp1 == "")
                                                {
                                                    if (((string)zdm[i]) != "SUB" && ((string)zdm[i])!="sub" && ((string)zdm[i]) != "dz")
                                                    {
                                                        temp1 = (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], ht, parameterType.First));
                                                    }
                                                }
                                                else if (((string)zdm[i]) != "SUB" && ((string)zdm[i]) != "sub" && ((string)zdm[i]) != "dz")
                                                {
                                                    temp1 += "&" + (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], ht, parameterType.First));
                                                }
                                        }

                                        if (url2.Equals(""))
                                        {
                                            System.Windows.Forms.MessageBox.Show("网址不能为空");
                                            break;
                                        }
                                        if (temp1 != "")
                                        {
                                            if (url2.IndexOf("?") > 0)
                                            {
                                                url2 += "&";
                                            }
                                            else
                                            {
                                                url2 += "?";
                                            }
                                            url2 += temp1;
                                        }

                                        DialogResult result = MessageBox.Show("名称: "+name+"\n网址: "+url2, "存为书签", MessageBoxButtons.OKCancel, MessageBoxIcon.None, MessageBoxDefaultButton.Button1); 
                                            if (result == System.Windows.Forms.DialogResult.OK) 
                                            {
                                                CActions.KeepURL(name, url2);
                                    }

                                }
                                        catch (Exception ez)
                                    {
                                    }
                                }
                                    else if (tempArr[g].Equals("23") || tempArr[g].Equals("1"))
                                    {
                                        try
                                        {
                                            // The dz address is resolved from the collected table
                                            // first, then used as a literal if no value is found
                                            // there.
                                            String url1 = GetActionParameter(ac, "dz", ht, parameterType.First).Trim();
                                            ArrayList zdm = new ArrayList(ac.hashParameter.Keys);
                                            // The query always starts with ver= followed by the
                                            // device IMEI, so it is never empty and is always
                                            // appended to the address.
                                            String url2 = "ver=" + GetIMEI.GetIMEINumber();
                                            bool flag = true;
                                            bool flag1 = true;
                                            // Here the rule interface's data is validated
                                            // unconditionally, with no check flag. A false flag1
                                            // skips the action.
                                            LoadXmlParse.GetbrPostData(out flag1, "", intfaceinfo, this.panel3.Controls);
                                            if (flag1)
                                            {
                                                for (int i = 0; i < zdm.Count; i++)
                                                {
                                                    if ((string)zdm[i] != "dz" && (string)zdm[i] != "brw")
                                                    {
                                                        if (!url2.Equals(""))
                                                        {
                                                            url2 += "&";
                                                        }
                                                        url2 += (string)zdm[i] + "=" + CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First, ht));
                                                    }
                                                    if ((string)zdm[i] == "brw" && CActions.URLEncoding(GetActionParameter(ac, (string)zdm[i], parameterType.First)).Equals("1"))
                                                    {
                                                        flag = false;
                                                    }
                                                }
                                                if (url1.Equals(""))
                                                {
                                                    System.Windows.Forms.MessageBox.Show("网址不能为空");
                                                    // return leaves frmOpenrule entirely, not just this
                                                    // action.
                                                    return;
                                                }
                                                if (url2 != "")
                                                {
                                                    if (url1.IndexOf("?") > 0)
                                                    {
                                                        url1 += "&";
                                                    }
                                                    else
                                                    {
                                                        url1 += "?";
                                                    }
                                                    url1 += url2;
                                                }

                                                if (flag)
                                                {
                                                    // By default the URL is posted and rendered in this
                                                    // form; brw "1" sends it to the browser instead.
                                                    this.LoadInterface(url1);
                                                }
                                                else
                                                {

                                                    CActions.OpenIE(url1);
                                                }
                                            }
                                        }
                                        catch (Exception ez)
                                        {
                                        }
                                    }
                                    else
                                    {
                                        // An id with no branch here shows an error message and the
                                        // loop moves on to the next id.
                                        System.Windows.Forms.MessageBox.Show("文件错误");
                                    }
                                }
                            }
                        } while (false);
                        #endregion
                        
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

		#endregion

		#endregion
        /// <summary>
        /// Shows the previous page of the tracked list box. It clears the rows and icons,
        /// decrements iPageNo, and refills rows whose index lies in [pageSize*(iPageNo-1),
        /// pageSize*iPageNo). For example, moving from page 3 to 2 with page size 5 shows items 5
        /// to 9. Icons are reloaded as well, including downloads.
        /// </summary>
        private void menuItemPro_Click(object sender, EventArgs e)
        {
            if (iPageNo > 1)
            {
                for (int i = 0; i < panel3.Controls.Count;i++ )
                {
                    switch (panel3.Controls[i].GetType().Name) 
                    {
                        case "_ListView":
                            obdato._ListView listView = (obdato._ListView)panel3.Controls[i];
                            listView.Items.Clear();
                            iPageNo--;
                            listView.__PageNo = iPageNo;
                            // pre is the zero-based number of the page now shown and sets the
                            // lower bound of the row range.
                            int pre = iPageNo - 1;
                            int pageSize = int.Parse(this.listbox.page);
                            int iCnt = 0;
                            // The image list is emptied so the icon indexes for the new page start
                            // at 0 again.
                            imglist.Images.Clear();
                            for (int j = 0; j < listbox.items.Count; j++)
                            {
                                // Rows outside the page range are skipped; the loop still walks
                                // every item.
                                if(j>=pageSize*pre&&j<pageSize*(iPageNo)){
                                item rid = (item)listbox.items[j];
                                ArrayList columns = rid.column;
                                System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem();
                                for (int ck = 0; ck < this.listbox.columns.Count; ck++)
                                {
                                    column c = findex.GetlistColumn((column)this.listbox.columns[ck], columns);
                                    if (ck == 0)
                                    {
                                        if (c.pic.Length > 0)
                                        {
                                            if (c.pic.ToLower().StartsWith("http://"))
                                            {
                                                System.Net.HttpWebRequest req = (HttpWebRequest)WebRequest.Create(c.pic);
                                                req.KeepAlive = false;
                                                System.Net.HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                System.IO.Stream stream = res.GetResponseStream();
                                                Bitmap ip = new Bitmap(stream);
                                                imglist.Images.Add(ip);
                                                res.Close();
                                                lvi.ImageIndex = iCnt++;
                                            }
                                            else
                                            {
                                                if (File.Exists(pageclass.filepath + Path.DirectorySeparatorChar + c.pic))
                                                {
                                                    Bitmap ip = new Bitmap(pageclass.filepath + Path.DirectorySeparatorChar + c.pic);
                                                    imglist.Images.Add(ip);
                                                    lvi.ImageIndex = iCnt++;
                                                }
                                            }
                                        }
                                        lvi.Text = c.mc;
                                    }
                                    else
                                    {
                                        lvi.SubItems.Add(c.mc);
                                    }

                                }
                                listView.Items.Add(lvi);
                                }
                            }
                            // Reaching page 1 disables previous. Next is re-enabled because a
                            // later page now exists.
                            if (iPageNo == 1)
                            {
                                menuItemPro.Enabled = false;
                            }
                            menuItemNext.Enabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the next page of the tracked list box. The total page count is the ceiling of
        /// items divided by page size: 12 items with size 5 give 3 pages. If a later page exists,
        /// its rows replace the current ones; for example, moving from page 1 to 2 with size 5
        /// shows items 5 to 9.
        /// </summary>
        private void menuItemNext_Click(object sender, EventArgs e)
        {
            int pageSize = int.Parse(this.listbox.page);
            // The remainder test gives the ceiling: 10 items with size 5 give exactly 2 pages, and
            // 11 give 3.
            int totalPageNo = this.listbox.items.Count % pageSize == 0 ? this.listbox.items.Count / pageSize : this.listbox.items.Count / pageSize + 1;
            if (totalPageNo > iPageNo)
            {
                for (int i = 0; i < panel3.Controls.Count; i++)
                {
                    switch (panel3.Controls[i].GetType().Name)
                    {
                        case "_ListView":
                            obdato._ListView listView = (obdato._ListView)panel3.Controls[i];
                            listView.Items.Clear();
                            // Post-increment: tempPageNo gets the page being left and iPageNo the
                            // page being shown, so the range is [pageSize*old, pageSize*new).
                            int tempPageNo = iPageNo++;
                            listView.__PageNo = iPageNo;
                            int iCnt = 0;
                            imglist.Images.Clear();
                            for (int j = 0; j < listbox.items.Count; j++)
                            {
                                if (j < pageSize * (iPageNo) && j >= pageSize * (tempPageNo))
                                {
                                    item rid = (item)listbox.items[j];
                                    ArrayList columns = rid.column;
                                    System.Windows.Forms.ListViewItem lvi = new System.Windows.Forms.ListViewItem();
                                    for (int ck = 0; ck < this.listbox.columns.Count; ck++)
                                    {
                                        column c = findex.GetlistColumn((column)this.listbox.columns[ck], columns);
                                        if (ck == 0)
                                        {
                                            if (c.pic.Length > 0)
                                            {
                                                if (c.pic.ToLower().StartsWith("http://"))
                                                {
                                                    System.Net.HttpWebRequest req = (HttpWebRequest)WebRequest.Create(c.pic);
                                                    req.KeepAlive = false;
                                                    System.Net.HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                    System.IO.Stream stream = res.GetResponseStream();
                                                    Bitmap ip = new Bitmap(stream);
                                                    imglist.Images.Add(ip);
                                                    res.Close();
                                                    lvi.ImageIndex = iCnt++;
                                                }
                                                else
                                                {
                                                    if (File.Exists(pageclass.filepath + Path.DirectorySeparatorChar + c.pic))
                                                    {
                                                        Bitmap ip = new Bitmap(pageclass.filepath + Path.DirectorySeparatorChar + c.pic);
                                                        imglist.Images.Add(ip);
                                                        lvi.ImageIndex = iCnt++;
                                                    }
                                                }
                                            }
                                            lvi.Text = c.mc;
                                        }
                                        else
                                        {
                                            lvi.SubItems.Add(c.mc);
                                        }

                                    }
                                    listView.Items.Add(lvi);
                                }
                            }
                            // On the last page next is disabled. Previous is enabled because an
                            // earlier page now exists.
                            if (totalPageNo == iPageNo)
                            {
                                menuItemNext.Enabled = false;
                            }
                            menuItemPro.Enabled = true;
                            break;
                    }
                }
            }
        }

        public void frmEdit_KeyDown(object sender, KeyEventArgs e)
        {
        }

        public void frmEdit_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Routes Up and Down key releases from item controls into the form's own focus walk.
        /// Button senders are excluded, and nothing happens on pages without focusable controls.
        /// </summary>
        public void frmEdit_KeyUp(object sender, KeyEventArgs e)
        {
            if (!(sender is _Button) && tabcount > 0)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    frmMain_KeyDown(sender, e);
                }
            }
        }
        /// <summary>
        /// Moves focus by walking __TabIndex positions in panel3.Controls. Up decrements tabindex
        /// and Down increments it, wrapping at both ends, and stepping continues while
        /// GetControlFocus returns true. Labels and pictures cannot take focus, so when the walk
        /// stops on one, the method calls itself to step again and marks the key handled. Left and
        /// Right are turned into Up and Down. A check-box sender skips the walk.
        /// </summary>
        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (!sender.GetType().Name.Equals("_Button") && this.panel3.Controls.Count > 0)
            {
                Control tControl = new Control();
                // An out-of-range tabindex is clamped first. Below 0 it wraps to the last control
                // and moves the scroll bar to its maximum; at or past the end it wraps to 0 and
                // resets the scroll bar.
                if (tabindex < 0)
                {
                    tabindex = panel3.Controls.Count - 1;
                    if (vScrollBar1.Visible)
                    {
                        vScrollBar1.Value = vScrollBar1.Maximum;
                    }
                }
                if (tabindex >= panel3.Controls.Count)
                {
                    tabindex = 0;
                    if (vScrollBar1.Visible)
                    {
                        vScrollBar1.Value = 0;
                    }
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    if (!sender.GetType().Name.Equals("_CheckBox"))
                    {
                        do
                        {
                            // For example, with 5 controls and tabindex 0, Up gives -1, which
                            // wraps to 4.
                            tabindex--;
                            if (tabindex < 0)
                            {
                                tabindex = this.panel3.Controls.Count - 1;
                            }
                        }
                        while (LoadXmlParse.GetControlFocus(tabindex, out tControl, panel3.Controls));
                        // Recursion past labels and pictures runs only when the page has focusable
                        // controls (tabcount > 0).
                        if (tabcount > 0)
                        {
                            if (tControl.GetType().Name.Equals("_Label"))
                            {
                                frmMain_KeyDown(sender, e);
                            }
                            else if (tControl.GetType().Name.Equals("_PictureBox"))
                            {
                                frmMain_KeyDown(sender, e);
                            }
                        }
                    }
                    // Focus is set only on focusable kinds. Stopping on a label or picture just
                    // marks the key handled.
                    if (tControl.GetType().Name.Equals("_Label"))
                    {
                        e.Handled = true;
                    }
                    else if (tControl.GetType().Name.Equals("_PictureBox"))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        tControl.Focus();
                    }
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    if (!sender.GetType().Name.Equals("_CheckBox"))
                    {
                        do
                        {
                            // Wrapping from the last control back to index 0 also resets the
                            // scroll bar, so the first controls come back into view.
                            tabindex++;
                            if (tabindex >= this.panel3.Controls.Count)
                            {
                                tabindex = 0;
                                if (vScrollBar1.Visible) { vScrollBar1.Value = 0; }
                            }
                        }
                        while (LoadXmlParse.GetControlFocus(tabindex, out tControl, panel3.Controls));
                        if (tabcount > 0)
                        {
                            if (tControl.GetType().Name.Equals("_Label"))
                            {
                                e.Handled = true;
                                frmMain_KeyDown(sender, e);

                            }
                            else if (tControl.GetType().Name.Equals("_PictureBox"))
                            {
                                frmMain_KeyDown(sender, e);
                            }
                            else
                            {
                                tControl.Focus();
                            }
                        }
                    }
                    // Same rule as for Up: labels and pictures are not focused, and every other
                    // control receives focus.
                    if (tControl.GetType().Name.Equals("_Label"))
                    {
                        e.Handled = true;
                    }
                    else if (tControl.GetType().Name.Equals("_PictureBox"))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        tControl.Focus();
                    }
                }
                // Left and Right go through frmEdit_KeyUp, which applies the same button and
                // tabcount guards before walking.
                if (e.KeyCode == System.Windows.Forms.Keys.Left)
                {
                    KeyEventArgs tkea = new KeyEventArgs(System.Windows.Forms.Keys.Up);
                    frmEdit_KeyUp(sender, tkea);
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                     KeyEventArgs tkea = new KeyEventArgs(System.Windows.Forms.Keys.Down);
                     frmEdit_KeyUp(sender, tkea);
                }
            }
        }

        private obdato._Panel panel1;
        private _Label _Label1;
		/// <summary>
		/// Scrolling help line in the header panel. SetHelpText sizes it to its text, and
		/// timer_help_Tick moves it.
		/// </summary>
		private _Label label1;
        private _Panel panel2;
        /// <summary>
        /// Drives the help-line marquee. SetHelpText enables it only when the label is at least as
        /// wide as panel3.
        /// </summary>
        private Timer timer_help;

        /// <summary>
        /// When a control gains focus, this scrolls it into view, syncs tabindex with it and
        /// updates the help line. Scrolling moves in 20-pixel steps, rounded up. Combo boxes also
        /// add their menu's first button to the right soft-key submenu while they have focus.
        /// </summary>
        private void frmIndex_GotFocus(object sender, EventArgs e)
        {
            Control tC = (Control)sender;
            if (tC.Top + tC.Height > this.panel3.Height)
            {
                // For example, a control whose bottom is 45 pixels past panel3's height needs
                // 45/20 = 2 steps plus one for the remainder of 5, so the value rises by 3.
                int i = (((tC.Height + tC.Top) - this.panel3.Height) / 20);
                if (((tC.Height + tC.Top) - this.panel3.Height) % 20 > 0)
                {
                    i = i + 1;
                }
                if (vScrollBar1.Visible) 
                { 
                    // Changing Value fires ValueChanged, which moves every control by the step
                    // difference times 20 pixels.
                    vScrollBar1.Value +=i; 
                }
            }
            else if (tC.Top < 0)
            {
                int i = -tC.Top;
                int j = i / 20;
                if (i % 20 > 0)
                {
                    j = j + 1;
                }
                if (vScrollBar1.Visible)
                {
                    vScrollBar1.Value -= j;
                }
            }
            // Copying __TabIndex into tabindex makes the next arrow key continue from the control
            // that actually has focus.
            if (!tC.GetType().Name.Equals("VScrollBar"))
            {
                if (tC.GetType().Name.Equals("_Button"))
                {
                    _Button bt = (_Button)tC;
                    tabindex = bt.__TabIndex;
                }
                else if (tC.GetType().Name.Equals("_TextBox"))
                {
                    _TextBox tb = (_TextBox)tC;
                    tabindex = tb.__TabIndex;
                }
                else if (tC.GetType().Name.Equals("_RadioButton"))
                {
                    _RadioButton rb = (_RadioButton)tC;
                    tabindex = rb.__TabIndex;
                }
                else if (tC.GetType().Name.Equals("_LinkLabel"))
                {
                    _LinkLabel ll = (_LinkLabel)tC;
                    tabindex = ll.__TabIndex;
                }
                else if (tC.GetType().Name.Equals("_CheckBox"))
                {
                    _CheckBox cb = (_CheckBox)tC;
                    tabindex = cb.__TabIndex;
                }
                else if (tC.GetType().Name.Equals("_ComboBox"))
                {
                    _ComboBox cb=(_ComboBox)tC;
                    tabindex = cb.__TabIndex;
                    // Combo-box menus are looked up in the current interface definition, so pages
                    // without an interfaceid skip this.
                    if (interfaceid != null)
                    {
                        appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                        interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[interfaceid];
                        combobox t = (combobox)LoadXmlParse.GetStructByControl(((_ComboBox)tC).__Tag, ff);
                        if (t != null)
                        {
                            if (t.menu != null)
                            {
                                if (t.menu.listlbutton.Count > 0)
                                {
                                    MenuItem mi = new MenuItem(); 
                                    menubutton btn = (menubutton)t.menu.listlbutton[0];
                                    
                                    mi.Text = btn.mc;
                                    mi.Click += new EventHandler(this.frmOther);
                                    // The new item's hashmenu key is its position, the submenu
                                    // count before adding. This matches the position strings from
                                    // getMenuItem; Add throws if that key is already taken.
                                    this.hashmenu.Add(this.Menu.MenuItems[1].MenuItems.Count.ToString(), btn);
                                    this.Menu.MenuItems[1].MenuItems.Add(mi);
                                }
                            }
                        }
                    }
                }
                SetHelpLabel();
            }
        }

        /// <summary>
        /// Undoes the combo-box menu addition. It removes every hashmenu entry and every
        /// right-submenu item whose caption matches the menu's first button; submenu captions are
        /// compared case-insensitively after trimming.
        /// </summary>
        private void frmIndex_LostFocus(object sender, EventArgs e)
        {
            Control tC = (Control)sender;
            if (!tC.GetType().Name.Equals("VScrollBar"))
            {
                if (tC.GetType().Name.Equals("_ComboBox"))
                {
                    _ComboBox cb = (_ComboBox)tC;
                    tabindex = cb.__TabIndex;
                    if (interfaceid != null)
                    {
                        appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                        interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[interfaceid];
                        combobox t = (combobox)LoadXmlParse.GetStructByControl(((_ComboBox)tC).__Tag, ff);
                        if (t != null)
                        {
                            if (t.menu != null)
                            {
                                if (t.menu.listlbutton.Count > 0)
                                {
                                    obdato.menubutton btn = (menubutton)t.menu.listlbutton[0];
                                    // The keys are copied into a list first, because removing from
                                    // a Hashtable while enumerating its Keys throws.
                                    ArrayList key = new ArrayList(hashmenu.Keys);
                                    for (int i = 0; i < key.Count; i++)
                                    {
                                        menubutton mb = (menubutton)hashmenu[key[i]];
                                        if (mb.mc == btn.mc)
                                        {
                                            this.hashmenu.Remove(key[i]);
                                        }
                                    }
                                    // The count is re-read on each pass, so the loop bound follows
                                    // the removals.
                                    for (int i = 0; i < this.Menu.MenuItems[1].MenuItems.Count; i++)
                                    {
                                        if (Menu.MenuItems[1].MenuItems[i].Text.ToLower().Trim() == btn.mc.ToLower().Trim())
                                        {
                                            Menu.MenuItems[1].MenuItems.RemoveAt(i);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For a button, copies the dz parameter of the page item whose id equals the button's
        /// __Tag into pageclass.filepath and closes the form. For any other sender filepath becomes
        /// empty. If several items match, the last one decides.
        /// </summary>
        public void frmOpenxml(object sender, EventArgs e)
        {
            try
            {
                string text = "";
                if (sender.GetType().Name.Equals("_Button"))
                {
                    for (int i = 0; i < this.intfaceinfo.vbItemList.Count; i++)
                    {
                        object obj = this.intfaceinfo.vbItemList[i];
                        // Matching uses the item id stored in the button's __Tag when the control
                        // was created.
                        if (obj.GetType().Name.Equals("btn") && ((btn)obj).id == ((_Button)sender).__Tag)
                        {
                            btn bt = (btn)obj;
                            if (bt.ac.hashParameter.ContainsKey("dz"))
                            {
                                text = (string)bt.ac.hashParameter["dz"];
                            }
                        }
                    }
                }
                pageclass.filepath = text;
                this.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// frmMain_Load zeroes it whenever it lays controls out afresh at their unscrolled
        /// positions.
        /// </summary>
        int iCurrScrollValue; //当前滚动条位置
        private VScrollBar vScrollBar1;
        private Panel panel3;
        /// <summary>
        /// Moves every control except the scroll bar by the change in scroll value times 20 pixels;
        /// going from 2 to 5 moves them up 60 pixels. Because it applies a difference,
        /// iCurrScrollValue must match the offset the controls currently have.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            foreach (Control control in this.panel3.Controls)
            {
                if (!(control is ScrollBar)) //如果不是滚动条就把位置整体加上去
                    control.Top = control.Top - (vScrollBar1.Value - iCurrScrollValue) * 20;
            }
            this.iCurrScrollValue = vScrollBar1.Value; //记录当前滚动条的位置
        }

        public int appcount=0;

		/// <summary>
		/// Id of the shown interface. Only frmSaveValue(faceid, ...) sets it. It stays null for
		/// pages built from an item list or an interfaceinfo, and several handlers check that
		/// before looking it up.
		/// </summary>
		private string interfaceid;

        /// <summary>
        /// Opens a modal CodeHistory dialog for the current interface's tc value. A null or unknown
        /// interfaceid makes the lookup throw, and the exception is swallowed.
        /// </summary>
        private void frmHistory(object sender, EventArgs e)
        {  
            try
            {
                appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[interfaceid];
                CodeHistory ch = new CodeHistory(ff.tc);
                ch.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Running vertical offset for list boxes placed without a y coordinate; each such list
        /// advances it by its height. frmleft is set to 0 after each list.
        /// </summary>
        public int frmtop = 0;
        public int frmleft = 0;
        private MenuItem menuItemPro;
        private MenuItem menuItemNext;
        private MenuItem menuItemExit;
        /// <summary>
        /// Icons for the list view's current page. Each page change clears and refills it, so
        /// ImageIndex values start at 0 on every page.
        /// </summary>
        private ImageList imglist;

        /// <summary>
        /// Marquee for the help label. While the label's overflow (its width minus the form width)
        /// exceeds how far it has moved left, it waits 30 ticks and then moves 2 pixels per tick.
        /// Once the end is visible, it counts findex.iTime back down to 0, snaps back to Left 0,
        /// and the cycle repeats. For example, a 300-wide label on a 240-wide form scrolls until
        /// Left reaches -60.
        /// </summary>
        private void timer_help_Tick(object sender, EventArgs e)
        {
            // -label1.Left is the distance already scrolled, so this is true until the label's
            // right end is fully shown.
            if (label1.Width - this.Width > -label1.Left)
            {
                if (findex.iTime >= 30)
                {
                    this.label1.Left-=2;
                }
                else
                {
                    findex.iTime++;
                }
            }
            else
            {
                // The countdown holds the fully scrolled position for as many ticks as the initial
                // wait before the reset.
                if (findex.iTime<=0)
                {
                    this.label1.Left = 0;
                }
                else
                {
                    findex.iTime--;
                }
            }
        }

        /// <summary>
        /// Number of focusable controls on the page. When it is 0, frmEdit_KeyUp does no arrow-key
        /// navigation.
        /// </summary>
        public int tabcount = 0;
        /// <summary>
        /// Position in panel3.Controls of the control that navigation last reached. It can go
        /// briefly out of range and is clamped by frmMain_KeyDown.
        /// </summary>
        public int tabindex=0;
        /// <summary>
        /// The last list box item rendered. The paging handlers read its page size and items from
        /// here.
        /// </summary>
        listbox listbox;
        /// <summary>
        /// Current 1-based page of the list view, or 0 when the page has no list. frmOther also
        /// uses it to map a row back to its item.
        /// </summary>
        int iPageNo;
        int iMaxHeight;

        /// <summary>
        /// Chooses help for the control at tabindex by matching its __Tag against the interface
        /// items: the item's own help, else the interface's, else the app's. It does nothing
        /// without an app and an interface id, or when no item matches. Links and list views leave
        /// the tag empty.
        /// </summary>
        private void SetHelpLabel()
        {
            string help="";
            if (pageclass.appinfoid.Length > 0 && interfaceid != null)
            {
                appinfo app = (appinfo)pageclass.hashapp[pageclass.appinfoid];
                interfaceinfo ff = (interfaceinfo)app.hashfaceinfo[interfaceid];
                Control tC;
                objectclass obj=null;
                
                // Only an index inside panel3.Controls is looked up.
                if(this.tabindex < panel3.Controls.Count){
                    LoadXmlParse.GetControlFocus(tabindex, out tC, panel3.Controls);
                    string tag = "";
                    if (tC.GetType().Name.Equals("_Button"))
                    {
                        tag = ((_Button)tC).__Tag;
                    }
                    else if (tC.GetType().Name.Equals("_TextBox"))
                    {
                        tag = ((_TextBox)tC).__Tag;
                    }
                    else if (tC.GetType().Name.Equals("_RadioButton"))
                    {
                        tag = ((_RadioButton)tC).__Tag;
                    }
                    else if (tC.GetType().Name.Equals("_CheckBox"))
                    {
                        tag = ((_CheckBox)tC).__Tag;
                    }
                    else if (tC.GetType().Name.Equals("_ComboBox"))
                    {
                        tag = ((_ComboBox)tC).__Tag;
                    }
                    // The tag holds the item id given to the control when it was created, which is
                    // how the control is matched back to its page item.
                    obj=LoadXmlParse.GetStructByControl(tag, ff);
                }
                if (obj != null)
                {
                    // An empty help string falls through to the next level.
                    if (obj.help.Length > 0)
                    {
                        help = obj.help;
                    }
                    else if (ff.help.Length > 0)
                    {
                        help = ff.help;
                    }
                    else
                    {
                        help = app.help;
                    }

                    try
                    {
                        SetHelpText(help);
                    }
                    catch (Exception ex)
                    {
                    }
                    }
            }
        }

        /// <summary>
        /// Sizes the header label to the measured text plus 20 pixels of width and 10 of height. It
        /// runs the marquee timer only when the label is at least as wide as panel3, and restarts
        /// scrolling from the left with a reset tick count. Text equal to the current text returns
        /// early, so repeated focus on the same item does not restart the scroll.
        /// </summary>
        private void SetHelpText(string help)
        {
            if (!this.label1.Text.Equals(help))
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString(help, this.Font);
                g.Dispose();
                this.label1.Size = new Size((int)size.Width + 20, (int)size.Height + 10);
                this.label1.Text = help;
                // A label narrower than panel3 fits entirely and needs no scrolling.
                if (this.label1.Width < this.panel3.Width)
                {
                    this.timer_help.Enabled = false;
                }
                else
                {
                    this.timer_help.Enabled = true;
                }
                // Resetting iTime restarts the 30-tick wait before the new text begins to move.
                findex.iTime = 0;
                this.label1.Left = 0;
            }
        }
	}
}
