/*
 * Builds a form that shows one app page at a time from the data parsed into pageclass. The bottom
 * strip holds one icon per app, and the scrollable panel3 holds labels, pictures, links, buttons,
 * text boxes, radio and check buttons, combo boxes and a paged list view, placed by a running
 * layout cursor. Load may first show a frmMain dialog; SetXmlLoad then parses the data, builds the
 * icon strip with loadItemData and builds the first app's page with loadAppData. Arrow keys, icon
 * clicks and timer ticks slide the strip and rebuild the page for the newly selected app, while Up
 * and Down walk focus through panel3 by position. Clicks and menu items go to frmOther, which
 * splits an action id on commas and runs each step in turn: dialogs, phone and message calls,
 * bookmarks, or an address built from action parameters that is shown as a new page or opened in
 * the browser.
 */
namespace obdato
{
    using System;
    using System.IO;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Inherits from _Form. Per-page state lives in the instance fields below, while the loaded app
    /// data sits in the static pageclass members (hashapp, listapp, appinfoid, filepath), which
    /// several handlers read and ClearPageclass resets.
    /// </summary>
    public class frmIndex : _Form
    {
        /// <summary>
        /// Last control that raised GotFocus, written at the end of frmIndex_GotFocus. It starts as
        /// a plain object, so the _Button test in frmEdit_KeyDown is false until some control has
        /// gained focus.
        /// </summary>
        private object objText = new object();
        public System.Collections.ArrayList hashinterface = new System.Collections.ArrayList();
        private System.Windows.Forms.MainMenu mainMenu1;
        /// <summary>
        /// Timer ticks per icon slide. Each timeryw tick moves every icon 10 pixels, so the default
        /// 4 moves one 40-pixel slot; picClick raises it to 8 for a two-slot jump, and timeryw_Tick
        /// sets it back to 4 when the slide ends.
        /// </summary>
        private int iStepCount = 4;
        /// <summary>
        /// Soft-key menu that loadAppData rebuilds on every page load: menuItemLeft and
        /// menuItemRight are cleared and refilled, then attached as the form's Menu.
        /// </summary>
        public System.Windows.Forms.MainMenu mainMenu = new System.Windows.Forms.MainMenu();
        public System.Windows.Forms.MenuItem menuItemLeft = new System.Windows.Forms.MenuItem();
        public System.Windows.Forms.MenuItem menuItemRight = new System.Windows.Forms.MenuItem();
        /// <summary>
        /// Maps menu keys to menubutton data: the key left for the left soft key, and index strings
        /// 0, 1 and so on for right-menu items from getMenuItem or added on combo box focus.
        /// frmOpenint and frmOpenbr look entries up by the item's position in menuItemRight and
        /// frmOther by caption, so an index key must equal the item's position there.
        /// </summary>
        public System.Collections.Hashtable hashmenu = new System.Collections.Hashtable();
        private _Panel panel1;
        private _Label label1;
        private System.Windows.Forms.Timer timer_help;
        private _Panel panel2;
        private _Panel panel3;
        private _PictureBox bgpic;
        private _Panel panel4;
        private _Panel panel5;
        private System.Windows.Forms.Timer timeryw;
        /// <summary>
        /// Maps the index of an item in the page's vbItemList, as a string, to its data object for
        /// links, buttons, combo boxes and the list box. The matching controls carry the same
        /// string in __Name, which is how LoadXmlParse.GetStructByControl, GetControlDz and
        /// GetPageData are handed the data behind a clicked control.
        /// </summary>
        public System.Collections.Hashtable hashselect = new System.Collections.Hashtable();
        /// <summary>
        /// Number of loaded apps, set in SetXmlLoad. Left and Right start an icon slide only when
        /// it is above 1.
        /// </summary>
        public int appcount;
        /// <summary>
        /// Layout cursor shared by the set*control helpers: frmtop and frmleft give the row and the
        /// next x for a control that flows on the same row, and frmhhtop gives the y of the next
        /// row. Each helper reads them and moves them past the control it built, so controls must
        /// be built in list order.
        /// </summary>
        public int frmhhtop;
        /// <summary>
        /// setrbtncontrol leaves this at the x after its last option; the other helpers reset it to
        /// 0.
        /// </summary>
        public int frmhhleft;
        public int frmtop;
        public int frmleft;
        private interfaceinfo intface = new interfaceinfo("1");
        public interfaceinfo intinfo;
        /// <summary>
        /// App total again (hashapp.Count), set by loadItemData. The icon strip, picClick and the
        /// wrap-around of select use it, and SetXmlLoad derives length from it.
        /// </summary>
        public int count;
        /// <summary>
        /// Scroll value last applied to the page controls. vScrollBar1_ValueChanged shifts the
        /// controls by the difference from it, 20 pixels per step, then stores the new value.
        /// </summary>
        private int iCurrScrollValue;
        private System.Windows.Forms.VScrollBar vScrollBar1;
        /// <summary>
        /// Index of the vbItemList entry being built. Link, button and combo box controls take it
        /// as __Name, and hashselect stores their data under it.
        /// </summary>
        public int iindex;
        /// <summary>
        /// Count of focusable controls built on the page: links, buttons, text boxes, each radio
        /// option, check boxes and combo boxes. While it is 0, frmEdit_KeyDown ignores Up and Down,
        /// and frmIndex_KeyDown does not repeat its step past labels and pictures.
        /// </summary>
        public int tabcount;
        /// <summary>
        /// Position in panel3.Controls of the control that has focus. Each built control's
        /// __TabIndex is its position when added, frmIndex_GotFocus copies that back here, and
        /// frmIndex_KeyDown steps this value up and down with wrap-around.
        /// </summary>
        public int tabindex;
        /// <summary>
        /// Extra gaps read from the page's interfaceinfo in loadAppData. The helpers add hsep to
        /// the next row's y and xsep to the next x; setrbtncontrol also adds hsep between options
        /// on a row.
        /// </summary>
        public int hsep;
        public int xsep;
        private bool IsText = true;
        private System.Windows.Forms.MenuItem menuItemPro;
        private System.Windows.Forms.MenuItem menuItemNext;
        private System.Windows.Forms.MenuItem menuItemDownLoad;
        private System.Windows.Forms.MenuItem menuItemCompanyList;
        private System.Windows.Forms.MenuItem menuItemLevelUp;
        private System.Windows.Forms.MenuItem menuItemSet;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private System.Windows.Forms.MenuItem menuItemExit;
        private System.Windows.Forms.ImageList imglist;
        /// <summary>
        /// Data of the last listbox entry built on the current page. The previous-page and
        /// next-page handlers take the page size and the items from it.
        /// </summary>
        private listbox listbox;
        /// <summary>
        /// One-based page of list rows shown. loadAppData sets it to 0, then to 1 once a list box
        /// is built, and frmOther uses it to turn a focused row into an index in listbox.items.
        /// </summary>
        private int iPageNo;
        private int iMaxHeight;
        /// <summary>
        /// Tick counter for the help-text marquee. timer_help_Tick counts it up to 30 before
        /// scrolling starts and back down before jumping to the start; SetHelpText resets it.
        /// </summary>
        public int iTime;
        /// <summary>
        /// Slide direction for timeryw_Tick: true moves icons left and advances select, false moves
        /// them right and steps select back.
        /// </summary>
        public bool isRight;
        /// <summary>
        /// Ticks already run in the current slide. timeryw_Tick compares it with iStepCount and
        /// resets it when the slide ends.
        /// </summary>
        public int imove = 0;
        /// <summary>
        /// Index into pageclass.listapp of the app whose page is shown. It wraps at both ends when
        /// a slide ends, and several handlers use it to find the current app.
        /// </summary>
        public int select;
        /// <summary>
        /// X position at which timeryw_Tick re-enters an icon that has slid off the left end of the
        /// strip. SetXmlLoad computes it from count.
        /// </summary>
        public int length;

        public frmIndex()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the given interfaceinfo so that frmIndex_Load can show it in frmMain, or read a
        /// path from it, when the XML file is not yet on disk. The parameterless constructor keeps
        /// the field's initial interfaceinfo instead.
        /// </summary>
        public frmIndex(interfaceinfo intface)
        {
            InitializeComponent();
            this.intface = intface;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the fixed areas from this.Width and this.Height as they are when the
        /// constructor runs: a 24-pixel header panel1 holding the scrolling help label1, 1-pixel
        /// rules at y 25 and Height - 76, the page area panel3 from y 28 with height Height - 100,
        /// and the icon strip panel5 at Height - 75, 48 high. label1 starts at x = Width, outside
        /// the header, until SetHelpText moves it to 0. vScrollBar1 is only added to panel3 in
        /// loadAppData. Key release on the form and on panel3 goes to frmIndex_KeyDown.
        /// </summary>
        private void InitializeComponent()
        {
            this.timer_help = new System.Windows.Forms.Timer();
            this.timeryw = new System.Windows.Forms.Timer();
            this.panel5 = new _Panel();
            this.panel4 = new _Panel();
            this.panel3 = new _Panel();
            this.bgpic = new _PictureBox();
            this.panel2 = new _Panel();
            this.panel1 = new _Panel();
            this.label1 = new _Label();
            this.vScrollBar1 = new System.Windows.Forms.VScrollBar();
            this.menuItemPro = new System.Windows.Forms.MenuItem();
            this.menuItemNext = new System.Windows.Forms.MenuItem();
            this.menuItemDownLoad = new System.Windows.Forms.MenuItem();
            this.menuItemCompanyList = new System.Windows.Forms.MenuItem();
            this.menuItemLevelUp = new System.Windows.Forms.MenuItem();
            this.menuItemSet = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemExit = new System.Windows.Forms.MenuItem();

            // timer_help
            this.timer_help.Enabled = true;
            this.timer_help.Tick += new System.EventHandler(this.timer_help_Tick);

            // timeryw
            this.timeryw.Interval = 10;
            this.timeryw.Tick += new System.EventHandler(this.timeryw_Tick);

            // panel5
            this.panel5.Location = new System.Drawing.Point(0, this.Height - 75);
            this.panel5.Size = new System.Drawing.Size(this.Width, 48);

            // panel4
            this.panel4.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.panel4.Location = new System.Drawing.Point(0, this.Height - 76);
            this.panel4.Size = new System.Drawing.Size(this.Width, 1);

            // panel3
            this.panel3.Location = new System.Drawing.Point(0, 28);
            this.panel3.Size = new System.Drawing.Size(this.Width, this.Height - 100);
            this.panel3.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmIndex_KeyDown);

            // bgpic
            this.bgpic.Location = new System.Drawing.Point(0, 0);
            this.bgpic.Size = this.panel3.Size;

            // panel2
            this.panel2.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.panel2.Location = new System.Drawing.Point(0, 25);
            this.panel2.Size = new System.Drawing.Size(this.Width, 1);

            // panel1
            this.panel1.Controls.Add(this.label1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Size = new System.Drawing.Size(this.Width, 24);

            // label1
            this.label1.__Name = "label1";
            this.label1.Location = new System.Drawing.Point(this.Width, 0);
            this.label1.Size = new System.Drawing.Size(306, 20);

            // menuItemPro
            this.menuItemPro.Text = "上一页";
            this.menuItemPro.Click += new System.EventHandler(this.menuItemPro_Click);

            // menuItemNext
            this.menuItemNext.Text = "下一页";
            this.menuItemNext.Click += new System.EventHandler(this.menuItemNext_Click);

            // menuItemDownLoad
            this.menuItemDownLoad.Text = "下载业务";
            this.menuItemDownLoad.Click += new System.EventHandler(this.menuItemDownLoad_Click);

            // menuItemCompanyList
            this.menuItemCompanyList.Text = "业务切换";
            this.menuItemCompanyList.Click += new System.EventHandler(this.menuItemCompanyList_Click);

            // menuItemLevelUp
            this.menuItemLevelUp.Text = "在线升级";
            this.menuItemLevelUp.Click += new System.EventHandler(this.menuItemLevelUp_Click);

            // menuItemSet
            this.menuItemSet.Text = "设置";
            this.menuItemSet.Click += new System.EventHandler(this.menuItemSet_Click);

            // menuItemAbout
            this.menuItemAbout.Text = "关于";
            this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);

            // menuItemExit
            this.menuItemExit.Text = "退出";
            this.menuItemExit.Click += new System.EventHandler(this.frmExit);

            // vScrollBar1
            this.vScrollBar1.Location = new System.Drawing.Point(this.panel3.Width - 10, 0);
            this.vScrollBar1.Size = new System.Drawing.Size(10, this.panel3.Height);
            this.vScrollBar1.ValueChanged += new System.EventHandler(this.vScrollBar1_ValueChanged);
            this.vScrollBar1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
            this.panel3.AutoScroll = true;

            // frmIndex
            this.ClientSize = new System.Drawing.Size(this.Width, this.Height - 16);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.Text = obdato.pageclass.titleText;
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmIndex_KeyDown);
            this.Load += new System.EventHandler(this.frmIndex_Load);
        }

        /// <summary>
        /// Loads settings, makes sure a data folder is known, then builds the form. If the XML file
        /// is missing under pageclass.filepath, the held interface decides what happens: a list of
        /// exactly two items whose second is a btn with action id 2 supplies the new filepath from
        /// that button's dz parameter, and any other non-empty list is first shown in a modal
        /// frmMain. The download and company-switch menu handlers call this again with null
        /// arguments to reload everything.
        /// </summary>
        public void frmIndex_Load(object sender, System.EventArgs e)
        {
            AppSet.LoadSet();

            if (!System.IO.File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + obdato.pageclass.xmlName))
            {
                if (this.intface.vbItemList.Count > 0)
                {
                    // Short-circuit evaluation keeps the btn cast on item 1 from running unless
                    // the list has exactly two items.
                    if (this.intface.vbItemList.Count != 2 || !"2".Equals(((btn)this.intface.vbItemList[1]).ac.id))
                    {
                        frmMain form = new frmMain(this.intface);
                        form.ShowDialog();
                        form.Dispose();
                    }
                    else
                    {
                        obdato.pageclass.filepath = (string)((btn)this.intface.vbItemList[1]).ac.hashParameter["dz"];
                    }
                }
            }

            //设置 xml
            SetXmlLoad();
        }

        /// <summary>
        /// Parses the data and fills the form: pageclass is emptied, LoadXmlParse.loadXmlData
        /// refills it, the icon strip is built for every app, and the first app's page is loaded.
        /// Any exception is caught and dropped; because Show sits inside the try, a failing load
        /// leaves the form unshown by this call.
        /// </summary>
        private void SetXmlLoad()
        {
            try
            {
                // Clearing first keeps apps from an earlier load, for example before a company
                // switch or a download, from staying in hashapp and listapp next to the newly
                // parsed ones.
                ClearPageclass();
                obdato.LoadXmlParse.loadXmlData();

                // appcount and count both hold the app total; the key handlers read appcount,
                // while the icon strip and the select wrap-around read count.
                this.appcount = pageclass.hashapp.Count;
                this.loadItemData();
                // With no apps, no page is built and length keeps its previous value.
                if (pageclass.listapp.Count > 0)
                {
                    this.select = 0;
                    this.loadAppData(0);
                    // length is the re-entry x for icons that slide off the left. Examples: count
                    // 6 gives 40 * 5 + 50 = 250, count 5 gives 210, count 4 gives 40 * 4 + 50 =
                    // 210 as well, and count 3 gives 170.
                    if (this.count >= 5)
                    {
                        length = 40 * (this.count - 1) + 50;
                    }
                    else
                    {
                        length = 40 * this.count + 50;
                    }
                }

                this.Show();
            }
            catch (System.Exception ee)
            {
                ee.ToString();
            }
        }

        /// <summary>
        /// Builds one clickable icon per app in listapp order into panel5. Index 0 is the large
        /// 38-pixel center icon at x 100. Indexes 1 and 2 sit to its right at 150 and 190, the last
        /// and second-last wrap round to the left at 60 and 20, and any others continue rightward
        /// at 40 * (i + 2) + 30, for example i = 3 at 230 and i = 4 at 270. picClick, midpic and
        /// timeryw_Tick test these x values, so all of them must change together.
        /// </summary>
        public void loadItemData()
        {
            try
            {
                this.panel5.Controls.Clear();
                this.count = pageclass.hashapp.Count;
                // Because the tests for i == 1 and i == 2 come first, small lists keep the
                // right-hand slots: with 2 apps, index 1 goes to 150 rather than 60; with 3 apps,
                // index 1 goes to 150 and index 2 to 190.
                int length1 = this.count - 2;
                int length2 = this.count - 1;
                for (int i = 0; i < this.count; i++)
                {
                    _PictureBox pic = new _PictureBox();

                    // The icon file is read relative to pageclass.filepath. A missing file, or one
                    // Bitmap cannot read, leaves the icon without an image but still placed and
                    // clickable.
                    if (System.IO.File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + ((appinfo)pageclass.hashapp[pageclass.listapp[i]]).pic))
                    {
                        try
                        {
                            System.Drawing.Bitmap bmpNew = new System.Drawing.Bitmap(obdato.pageclass.filepath + Path.DirectorySeparatorChar + ((appinfo)pageclass.hashapp[pageclass.listapp[i]]).pic);
                            pic.Image = bmpNew;
                        }
                        catch (System.Exception) { }
                    }

                    // Names start with p, so timeryw_Tick, which only skips picBoxLeft and
                    // picBoxRight, moves every icon built here.
                    pic.__Name = "p" + i;
                    pic.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                    pic.Size = new System.Drawing.Size(28, 28);
                    pic.Click += new System.EventHandler(this.picClick);
                    if (i == 0)
                    {
                        pic.Location = new System.Drawing.Point(100, 5);
                        pic.Size = new System.Drawing.Size(38, 38);
                    }
                    else if (i == 1)
                    {
                        pic.Location = new System.Drawing.Point(150, 15);
                    }
                    else if (i == 2)
                    {
                        pic.Location = new System.Drawing.Point(190, 15);
                    }
                    else if (i == length2)
                    {
                        pic.Location = new System.Drawing.Point(60, 15);
                    }
                    else if (i == length1)
                    {
                        pic.Location = new System.Drawing.Point(20, 15);
                    }
                    else
                    {
                        pic.Location = new System.Drawing.Point(40 * (i + 2) + 30, 15);
                    }

                    this.panel5.Controls.Add(pic);
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Rebuilds panel3 for app listapp[no]. It records the app's id in pageclass.appinfoid,
        /// takes the interface stored under the app's ff key, resets the layout cursor and tab
        /// counters, sets the help text, creates one or more controls per vbItemList entry in
        /// order, and finally rebuilds the soft-key menus. Errors anywhere are caught and dropped,
        /// so a failing entry leaves the page built only up to that point. It runs at startup,
        /// after each icon slide, and after dialogs that may have changed data.
        /// </summary>
        public void loadAppData(int no)
        {
            try
            {
                this.panel3.Focus();
                this.panel3.Controls.Clear();
                appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.listapp[no]];
                // SetHelpLabel, frmIndex_GotFocus and frmHistory find the current app through this
                // id.
                pageclass.appinfoid = appinfo.id;
                System.Collections.Hashtable hashface = appinfo.hashfaceinfo;
                // A new page starts unscrolled, so the next scrollbar change is measured from 0.
                this.iCurrScrollValue = 0;
                // Clearing removed vScrollBar1, so it is re-added at once as Controls[0]. Every
                // later control therefore gets __TabIndex 1 or more, and tabindex 0 refers to the
                // scrollbar.
                this.panel3.Controls.Add(this.vScrollBar1);
                this.vScrollBar1.Visible = false;
                // An app with no interfaces leaves panel3 holding only the hidden scrollbar, and
                // the menus stay as they were.
                if (hashface.Count > 0)
                {
                    this.frmtop = 0;
                    this.frmleft = 0;
                    this.frmhhleft = 0;
                    this.frmhhtop = 0;
                    this.iindex = 0;
                    this.tabcount = 0;
                    this.tabindex = 1;
                    // appinfo.ff selects which interface in hashfaceinfo is the app's start page.
                    interfaceinfo intface = (interfaceinfo)hashface[appinfo.ff];
                    this.hsep = intface.hsep;
                    this.xsep = intface.xsep;
                    System.Collections.ArrayList listface = intface.vbItemList;
                    // This local count is the number of page items; it hides the field that holds
                    // the app total.
                    int count = listface.Count;

                    if (intface.help != "")
                    {
                        SetHelpText(intface.help);
                    }
                    else
                    {
                        SetHelpText(appinfo.help);
                    }

                    // Menus, their lookup table and hashselect are cleared because every entry
                    // below adds to them again, and Hashtable.Add would throw on keys left from
                    // the previous page.
                    this.hashmenu.Clear();
                    this.mainMenu.MenuItems.Clear();
                    this.menuItemLeft.MenuItems.Clear();
                    this.menuItemRight.MenuItems.Clear();
                    this.hashselect.Clear();

                    // Set when a paged list box holds more rows than one page; it decides whether
                    // the previous-page and next-page items go on the right menu.
                    bool bl = false;
                    this.iPageNo = 0;
                    this.iMaxHeight = 0;
                    for (int i = 0; i < count; i++)
                    {
                        iindex = i;
                        // Dispatch is on the runtime type name of each data item, so an item whose
                        // type has any other name builds nothing. The list order is the layout
                        // order, since each helper moves the shared cursor.
                        switch (listface[i].GetType().Name)
                        {
                            case "label":
                                obdato.label label = (obdato.label)listface[i];
                                _Label lbl = setlabelcontrol(label);
                                // Taking Controls.Count just before Add makes __TabIndex equal the
                                // control's position in panel3.Controls, which frmIndex_KeyDown
                                // and GetControlFocus index by.
                                lbl.__TabIndex = this.panel3.Controls.Count;
                                lbl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                this.tabindex++;
                                this.panel3.Controls.Add(lbl);
                                break;
                            case "pic":
                                pic pic = (obdato.pic)listface[i];
                                _PictureBox pbox = setpiccontrol(pic);
                                pbox.__TabIndex = this.panel3.Controls.Count;
                                pbox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                this.tabindex++;
                                this.panel3.Controls.Add(pbox);
                                break;
                            case "link":
                                link link = (obdato.link)listface[i];
                                _LinkLabel llbl = setlinkcontrol(link);
                                // The key matches the __Name that setlinkcontrol gave the control,
                                // which links the clicked control back to this link's action.
                                this.hashselect.Add(this.iindex.ToString(), link);
                                llbl.Click += new System.EventHandler(this.frmOther);
                                llbl.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                llbl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                llbl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                llbl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);
                                llbl.__TabIndex = this.panel3.Controls.Count;
                                this.tabindex++;
                                this.tabcount++;
                                this.panel3.Controls.Add(llbl);
                                break;
                            case "btn":
                                btn btn = (obdato.btn)listface[i];
                                _Button btn2 = setbtncontrol(btn);
                                this.hashselect.Add(this.iindex.ToString(), btn);
                                btn2.Click += new System.EventHandler(this.frmOther);
                                btn2.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                btn2.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                btn2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                btn2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);
                                btn2.__TabIndex = this.panel3.Controls.Count;
                                this.tabindex++;
                                this.tabcount++;
                                this.panel3.Controls.Add(btn2);
                                break;
                            case "menu":
                                obdato.menu menu = (obdato.menu)listface[i];
                                // A menu entry builds no control; it only changes the soft keys.
                                setmenucontrol(menu);
                                break;
                            case "edit":
                                obdato.edit edit = (obdato.edit)listface[i];
                                // edit.hh is saved because the label step below may overwrite it
                                // to steer where seteditcontrol puts the box; the saved value is
                                // put back after the box is built.
                                int hh = edit.hh;
                                if (edit.ilabel != null)
                                {
                                    bool blLabel = false;
                                    // With fixed edit coordinates the label is placed against the
                                    // box: pos 0 puts it to the left, ending sep pixels before
                                    // edit.x, and pos 1 puts it above. Example: edit.x 100, label
                                    // width 40 and sep 5 give a pos 0 label at x 55 on edit.y.
                                    // Without fixed coordinates the label flows with the cursor,
                                    // and edit.hh is set so that the box follows on the same row
                                    // (pos 0) or on the next row (pos 1).
                                    if (edit.x >= 0 && edit.y >= 0)
                                    {
                                        blLabel = true;
                                    }

                                    edit.ilabel.hh = edit.hh;
                                    // This call also moves the layout cursor past the label, which
                                    // is what lets a flowing box follow it.
                                    _Label llabel = setlabelcontrol(edit.ilabel, true, edit.ilabel.sep);
                                    if (blLabel)
                                    {
                                        if (edit.ilabel.pos == 0)
                                        {
                                            llabel.Location = new System.Drawing.Point(edit.x - llabel.Size.Width - edit.ilabel.sep, edit.y);
                                        }
                                        else if (edit.ilabel.pos == 1)
                                        {
                                            llabel.Location = new System.Drawing.Point(edit.x - edit.ilabel.sep, edit.y - llabel.Size.Height);
                                        }
                                    }
                                    else
                                    {
                                        if (edit.ilabel.pos == 0)
                                        {
                                            edit.hh = 0;
                                        }
                                        else if (edit.ilabel.pos == 1)
                                        {
                                            edit.hh = 1;
                                        }
                                    }
                                    // The label gets no __TabIndex, but it is added before the box
                                    // reads Controls.Count, so the box's __TabIndex still matches
                                    // its position.
                                    this.panel3.Controls.Add(llabel);
                                }

                                _TextBox txt = seteditcontrol(edit);
                                edit.hh = hh;
                                txt.__TabIndex = this.panel3.Controls.Count;
                                this.tabindex++;
                                this.tabcount++;
                                this.panel3.Controls.Add(txt);
                                txt.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                txt.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                txt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                txt.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);
                                txt.LostFocus += new System.EventHandler(this.frmEdit_LostFocus);

                                break;
                            case "rbtn":
                                obdato.rbtn rbtn = (obdato.rbtn)listface[i];
                                // A rbtn entry yields one radio button per option; each gets its
                                // own tab position, and Tag holds the entry's index as a string.
                                System.Collections.ArrayList listRadioButton = this.setrbtncontrol(rbtn);
                                for (int j = 0; j < listRadioButton.Count; j++)
                                {
                                    _RadioButton radioBtn = (_RadioButton)listRadioButton[j];
                                    radioBtn.__TabIndex = this.panel3.Controls.Count;
                                    radioBtn.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                    radioBtn.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                    radioBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                    radioBtn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);
                                    radioBtn.Tag = i.ToString();
                                    this.tabindex++;
                                    this.tabcount++;
                                    this.panel3.Controls.Add(radioBtn);
                                }
                                break;
                            case "cbtn":
                                obdato.cbtn cbtn = (obdato.cbtn)listface[i];
                                var checkBtn = this.setcbtncontrol(cbtn);

                                checkBtn.__TabIndex = this.panel3.Controls.Count;
                                this.tabindex++;
                                this.tabcount++;
                                this.panel3.Controls.Add(checkBtn);
                                checkBtn.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                checkBtn.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                checkBtn.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                checkBtn.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);
                                break;
                            case "combobox":
                                obdato.combobox cbox = (obdato.combobox)listface[i];
                                var combox = this.setcomboboxcontrol(cbox);
                                // A combo box click also reaches frmOther, and its GotFocus and
                                // LostFocus handlers add and remove its menu button on the right
                                // soft-key menu.
                                this.hashselect.Add(this.iindex.ToString(), cbox);
                                combox.Click += new System.EventHandler(this.frmOther);
                                combox.GotFocus += new System.EventHandler(this.frmIndex_GotFocus);
                                combox.LostFocus += new System.EventHandler(this.frmIndex_LostFocus);

                                combox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyUp);
                                combox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmEdit_KeyDown);
                                combox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.frmEdit_KeyPress);

                                combox.__TabIndex = this.panel3.Controls.Count;
                                this.tabindex++;
                                this.tabcount++;
                                this.panel3.Controls.Add(combox);
                                break;
                            case "listbox":
                                // The field is overwritten for every listbox entry, so with more
                                // than one list box on a page the paging menu items work on the
                                // last one.
                                this.listbox = (obdato.listbox)listface[i];

                                _ListView listview = new _ListView();
                                listview.View = System.Windows.Forms.View.Details;
                                listview.FullRowSelect = true;
                                int listpage = 0;
                                // A non-empty page string turns on paging with that many rows per
                                // page. int.Parse throws on anything that is not a number, which
                                // ends the whole page build in the outer catch.
                                if (!this.listbox.page.Equals(""))
                                {
                                    listpage = int.Parse(this.listbox.page);
                                    this.listbox.isfull = true;
                                }

                                // Height is the given h, otherwise 17 pixels per row plus two
                                // rows. Example: page 5 gives 17 * 7 = 119; no paging and 3 items
                                // give 85.
                                if (this.listbox.h > 0)
                                {
                                    listview.Height = this.listbox.h;
                                }
                                else
                                {
                                    if (listpage > 0)
                                    {
                                        listview.Height = 17 * (listpage + 2);
                                    }
                                    else
                                    {
                                        listview.Height = 17 * (this.listbox.items.Count + 2);
                                    }
                                }
                                // An x or y of -100 means flow: x becomes 0 and y the cursor's
                                // frmtop. Width defaults to the form width minus the left offset
                                // and 10.
                                listview.Left = this.listbox.x == -100 ? 0 : this.listbox.x;
                                listview.Top = this.listbox.y == -100 ? frmtop : this.listbox.y;
                                listview.Width = this.listbox.w > 0 ? this.listbox.w : this.Width - (listview.Left + 10);
                                // Only frmtop and frmleft move here, so a control that flows on
                                // frmtop after the list starts below it.
                                this.frmtop = this.frmtop + listview.Height;
                                this.frmleft = 0;
                                // c1 is read as six hex digits with an optional leading #, taken
                                // in pairs as red, green and blue; for example #336699 gives the
                                // pairs 33, 66 and 99. A value shorter than six digits makes
                                // Substring throw.
                                if (this.listbox.c1.Length > 0)
                                {
                                    string start = this.listbox.c1;
                                    if (this.listbox.c1.StartsWith("#"))
                                    {
                                        start = start.Substring(1);
                                    }
                                    listview.ForeColor = Color.FromArgb(
                                         (byte)ReplaceValue.replaceStr16(start.Substring(0, 2)),
                                         (byte)ReplaceValue.replaceStr16(start.Substring(2, 2)),
                                         (byte)ReplaceValue.replaceStr16(start.Substring(4, 2))
                                     );
                                }
                                listview.Font = LoadXmlParse.getFontSizeStyle(this.listbox.s, this.listbox.style);
                                for (int j = 0; j < this.listbox.columns.Count; j++)
                                {
                                    column column = (column)this.listbox.columns[j];
                                    listview.Columns.Add(column.mc, column.w, System.Windows.Forms.HorizontalAlignment.Left);
                                }
                                // A fresh ImageList per list box. The page handlers clear and
                                // refill this same list, so image indexes restart at 0 on every
                                // page.
                                this.imglist = new System.Windows.Forms.ImageList();
                                int imgcount = 0;
                                listview.SmallImageList = this.imglist;
                                // Example: 12 items with page 5 set bl; 5 items with page 5 do
                                // not.
                                if (this.listbox.items.Count > listpage && this.listbox.isfull)
                                {
                                    bl = true;
                                }
                                // Adds the first page only when paging is on, and all rows
                                // otherwise. Example: 12 items with page 5 add items 0 to 4.
                                for (int j = 0; j < this.listbox.items.Count && (j < listpage || listpage == 0); j++)
                                {
                                    item item = (obdato.item)this.listbox.items[j];
                                    System.Collections.ArrayList columns = item.column;
                                    System.Windows.Forms.ListViewItem lvitem = new System.Windows.Forms.ListViewItem();
                                    for (int k = 0; k < this.listbox.columns.Count; k++)
                                    {
                                        // Each header column is matched to the row's cell by id;
                                        // GetlistColumn falls back to the header with its text
                                        // blanked.
                                        column column = GetlistColumn((column)this.listbox.columns[k], columns);
                                        if (k == 0)
                                        {
                                            if (column.pic.Length > 0)
                                            {
                                                //列表index
                                                if (column.pic.ToLower().StartsWith("http://"))
                                                {
                                                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(column.pic);
                                                    req.KeepAlive = false;
                                                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                    Stream stream = res.GetResponseStream();
                                                    Bitmap bmpNew = new System.Drawing.Bitmap(stream);
                                                    this.imglist.Images.Add(bmpNew);
                                                    res.Close();
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                                else if (File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic))
                                                {
                                                    System.Drawing.Bitmap bmpNew = new System.Drawing.Bitmap(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic);
                                                    this.imglist.Images.Add(bmpNew);
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                            }
                                            lvitem.Text = column.mc;
                                        }
                                        else
                                        {
                                            lvitem.SubItems.Add(column.mc);
                                        }
                                    }
                                    listview.Items.Add(lvitem);
                                }
                                // The view keeps its data, page size and page number, so code that
                                // holds the control can read them from it.
                                listview.__list = this.listbox;
                                listview.__PageCount = listpage;
                                this.hashselect.Add(this.iindex.ToString(), this.listbox);
                                listview.__Name = this.iindex.ToString();
                                listview.__Tag = this.listbox.id;
                                // The first page is the one shown.
                                this.iPageNo = 1;
                                listview.__TabIndex = this.panel3.Controls.Count;
                                listview.__PageNo = iPageNo;

                                // Only KeyDown is wired here; listView_KeyDown handles Up and Down
                                // at the ends of the list and Return.
                                listview.KeyDown += new KeyEventHandler(listView_KeyDown);
                                this.panel3.Controls.Add(listview);
                                break;
                            default:
                                break;
                        }
                    }
                    // Without a left menu entry on the page, the left soft key becomes the exit
                    // key. The -= lines first drop handlers left by an earlier page; removing a
                    // delegate that is not attached does nothing, so the key never ends up with
                    // both handlers or a doubled one.
                    if (!this.hashmenu.ContainsKey("left"))
                    {
                        this.menuItemLeft.Text = "退出";
                        menuItemLeft.Click -= new System.EventHandler(this.frmOther);
                        menuItemLeft.Click -= new System.EventHandler(this.frmExit);
                        menuItemLeft.Click += new System.EventHandler(this.frmExit);
                    }

                    //默认的按钮
                    if (bl)
                    {
                        // The paging items go first on the right menu, with Previous off and Next
                        // on, since page 1 is showing.
                        try
                        {
                            menuItemRight.MenuItems.Add(this.menuItemPro);
                            menuItemRight.MenuItems.Add(this.menuItemNext);
                        }
                        catch (System.Exception)
                        {

                        }
                        this.menuItemPro.Enabled = false;
                        this.menuItemNext.Enabled = true;
                    }
                    // The fixed items are appended every time, after any items a page menu entry
                    // put in menuItemRight, so page-defined items keep positions 0, 1 and so on
                    // that match their hashmenu keys.
                    menuItemRight.MenuItems.Add(this.menuItemDownLoad);
                    menuItemRight.MenuItems.Add(this.menuItemCompanyList);
                    menuItemRight.MenuItems.Add(this.menuItemLevelUp);
                    menuItemRight.MenuItems.Add(this.menuItemSet);
                    menuItemRight.MenuItems.Add(this.menuItemAbout);
                    menuItemRight.MenuItems.Add(this.menuItemExit);

                    this.menuItemRight.Text = "选项";
                    this.mainMenu.MenuItems.Add(this.menuItemLeft);
                    this.mainMenu.MenuItems.Add(this.menuItemRight);
                    // Assigning the menu puts both soft keys on screen.
                    this.Menu = this.mainMenu;
                    // Resetting to 0, the scrollbar's slot, means the first Down press moves to
                    // position 1, the first built control.
                    this.tabindex = 0;                    
                    this.Focus();
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Returns the row's cell whose id equals the header column's id, scanning in order so the
        /// first match wins. When none matches, it sets mc on the header column object itself to an
        /// empty string and returns that header, so the missing cell shows as empty text.
        /// </summary>
        public column GetlistColumn(column alColumn, System.Collections.ArrayList alCol)
        {
            for (int i = 0; i < alCol.Count; i++)
            {
                column alcolumn = (column)alCol[i];
                if (alcolumn.id.Equals(alColumn.id))
                {
                    return alcolumn;
                }
            }

            alColumn.mc = "";
            return alColumn;
        }

        /// <summary>
        /// Shows the help for the focused control. The control at tabindex is resolved by
        /// GetControlFocus, its __Tag is read for buttons, text boxes, radio buttons, check boxes
        /// and combo boxes, and GetStructByControl finds the matching data item. Help falls back
        /// from the item to the interface and then to the app. If no item is found, the help text
        /// is left unchanged.
        /// </summary>
        private void SetHelpLabel()
        {
            string help = "";
            if (pageclass.appinfoid.Length > 0)
            {
                appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.appinfoid];
                interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                Control control;
                objectclass stru = null;
                // A tabindex past the end of panel3.Controls leaves stru null and the text
                // unchanged.
                if (tabindex < this.panel3.Controls.Count)
                {
                    obdato.LoadXmlParse.GetControlFocus(tabindex, out control, this.panel3.Controls);
                    string tag = "";
                    if (control.GetType().Name.Equals("_Button"))
                    {
                        tag = ((_Button)control).__Tag;
                    }
                    else if (control.GetType().Name.Equals("_TextBox"))
                    {
                        tag = ((_TextBox)control).__Tag;
                    }
                    else if (control.GetType().Name.Equals("_RadioButton"))
                    {
                        tag = ((_RadioButton)control).__Tag;
                    }
                    else if (control.GetType().Name.Equals("_CheckBox"))
                    {
                        tag = ((_CheckBox)control).__Tag;
                    }
                    else if (control.GetType().Name.Equals("_ComboBox"))
                    {
                        tag = ((_ComboBox)control).__Tag;
                    }
                    stru = LoadXmlParse.GetStructByControl(tag, intface);
                }

                if (stru != null)
                {
                    if (stru.help.Length > 0)
                    {
                        help = stru.help;
                    }
                    else if (intface.help.Length > 0)
                    {
                        help = intface.help;
                    }
                    else
                    {
                        help = appinfo.help;
                    }
                    try
                    {
                        SetHelpText(help);
                    }
                    catch (System.Exception)
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Replaces the header help text only when it differs, so repeated focus on one control
        /// does not restart the marquee. The label is sized to the measured text plus 10 pixels
        /// each way, and the scroll timer runs only when that width reaches panel3's width.
        /// Resetting iTime and Left restarts the marquee from its opening pause.
        /// </summary>
        private void SetHelpText(string help)
        {
            if (!this.label1.Text.Equals(help))
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString(help, Font);
                this.label1.Size = new System.Drawing.Size((int)size.Width + 10, (int)size.Height + 10);
                this.label1.Text = help;
                if (this.label1.Width < this.panel3.Width)
                {
                    this.timer_help.Enabled = false;
                }
                else
                {
                    this.timer_help.Enabled = true;
                }
                this.iTime = 0;
                this.label1.Left = 0;
            }
        }

        /// <summary>
        /// Shorthand that places the label and moves the cursor, with no extra gap.
        /// </summary>
        public _Label setlabelcontrol(obdato.label label)
        {
            return setlabelcontrol(label, true, 0);
        }

        /// <summary>
        /// Builds a label and places it by the rule the set*control helpers share. x: label.x if 0
        /// or more; else 0 when hh is 1; else the cursor's frmleft, unless that has reached the
        /// form width, in which case x is 0 and hh is set to 1, which also moves it to the next
        /// row. y: label.y if 0 or more; else frmhhtop when hh is 1; else frmtop. A label with vs 0
        /// is hidden, gets no location and leaves the cursor alone.
        /// </summary>
        public _Label setlabelcontrol(obdato.label label, bool bl, int sep)
        {
            _Label llbl = new _Label();
            llbl.__Name = label.id;
            llbl.Text = label.mc;
            llbl.__Tag = label.id;
            if (label.vs == 0)
            {
                llbl.Visible = false;
            }
            else
            {
                int x = 0, y = 0;
                //列
                if (label.x >= 0)
                {
                    x = label.x;
                }
                else
                {
                    if (label.hh == 1)
                    {
                        x = 0;
                    }
                    else
                    {
                        if (this.frmleft >= this.Width)
                        {
                            x = 0;
                            // Writing hh back changes the data item itself, so the next rebuild of
                            // this page finds hh already set to 1.
                            label.hh = 1;
                        }
                        else
                        {
                            x = this.frmleft;
                        }
                    }
                }
                //行
                if (label.y >= 0)
                {
                    y = label.y;
                }
                else if (label.hh == 1)
                {
                    y = frmhhtop;
                }
                else
                {
                    y = frmtop;
                }

                int height = label.h;
                llbl.Font = obdato.LoadXmlParse.getFontSizeStyle(label.s, label.style);
                //size
                if (label.w != 0 && label.h != 0)
                {
                    //自定义大小
                    llbl.Size = new System.Drawing.Size(label.w, height);
                }
                else
                {
                    //自动截断
                    int labWidth = label.w;
                    // Without both w and h, the text is wrapped by getDrawString to w, or to the
                    // room left in panel3 when w is 0, and then measured; the height is at least
                    // 15, and the label gets 10 extra pixels of width and 5 of height. Example:
                    // panel3 width 240 and x 40 give a wrap width of 200.
                    if (label.w == 0)
                    {
                        labWidth = this.panel3.Width - x;
                    }
                    string drawLableString = this.getDrawString(label.mc, labWidth);
                    llbl.Text = drawLableString;
                    Graphics g = this.CreateGraphics();
                    SizeF size = g.MeasureString(drawLableString, llbl.Font);
                    if (size.Height < 15)
                    {
                        size.Height = 15;
                    }
                    height = (int)size.Height;
                    llbl.Size = new System.Drawing.Size((int)size.Width + 10, height + 5);
                }

                //加边框
                if (label.b > 0)
                {
                    llbl.DisplayRect = true;
                }

                // Only when bl is true does the label get its location and the cursor move; both
                // callers pass true. Example: y 30, height 15, hsep 4 and sep 0 give frmhhtop 54;
                // x 0, width 60 and xsep 2 give frmleft 67.
                if (bl)
                {
                    this.frmhhtop = y + height + 5 + this.hsep + sep;
                    this.frmhhleft = 0;
                    this.frmtop = y;
                    this.frmleft = x + llbl.Width + 5 + this.xsep + sep;
                    llbl.Location = new System.Drawing.Point(x, y);
                }
            }
            return llbl;
        }

        public _PictureBox setpiccontrol(pic pic)
        {
            _PictureBox picbox = new _PictureBox();            
            Bitmap bmpNew = null;
            if (pic.dz.ToLower().StartsWith("http://"))
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(pic.dz);
                req.KeepAlive = false;
                HttpWebResponse res = null;
                try
                {
                    res = (HttpWebResponse)req.GetResponse();
                    Stream stream = res.GetResponseStream();
                    bmpNew = new System.Drawing.Bitmap(stream);
                    picbox.Image = bmpNew;
                    picbox.Size = new System.Drawing.Size(bmpNew.Width + 8, bmpNew.Height);
                }
                catch (System.Exception)
                {
                }
                if (res != null)
                {
                    res.Close();
                }

            }
            else if (File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + pic.dz))
            {
                bmpNew = new System.Drawing.Bitmap(obdato.pageclass.filepath + Path.DirectorySeparatorChar + pic.dz);
                picbox.Image = bmpNew;
                picbox.Size = new System.Drawing.Size(bmpNew.Width, bmpNew.Height);
            }

            int x = 0, y = 0;
            if (pic.x >= 0)
            {
                x = pic.x;
            }
            else
            {
                if (pic.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        pic.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }

            if (pic.y >= 0)
            {
                y = pic.y;
            }
            else
            {
                if (pic.hh == 1)
                {
                    y = this.frmhhtop;
                }
                else
                {
                    y = this.frmtop;
                }
            }
            picbox.Location = new System.Drawing.Point(x, y);
            //size
            if (pic.w != 0 && pic.h != 0)
            {
                picbox.Size = new System.Drawing.Size(pic.w, pic.h);
            }
            else if (bmpNew != null)
            {
                // With only w, the height keeps the image's aspect ratio; with only h, the width
                // does. Example: w 100 on a 200 x 80 image gives 100 x 40, and h 40 on the same
                // image also gives 100 x 40.
                if (pic.w != 0 && pic.h == 0)
                {
                    //宽度限制
                    double proportion = (double)pic.w / (double)bmpNew.Width;
                    picbox.Size = new System.Drawing.Size(pic.w, (int)(bmpNew.Height * proportion));
                }
                else if (pic.w == 0 && pic.h != 0)
                {
                    //高度限制
                    double proportion = (double)pic.h / (double)bmpNew.Height;
                    picbox.Size = new System.Drawing.Size((int)(bmpNew.Width * proportion), pic.h);
                }
                else
                {
                    // With neither w nor h, a picture that would pass the form's right edge is
                    // shrunk proportionally to end there. Example: Left 40, width 300 and form
                    // width 240 give a factor of 200 / 300, so the width becomes 200 and the
                    // height two thirds of the original.
                    if (picbox.Width + picbox.Left > this.Width)
                    {
                        double proportion = (double)(this.Width - picbox.Left) / (double)picbox.Width;
                        picbox.Size = new System.Drawing.Size((int)(picbox.Width * proportion), (int)(picbox.Height * proportion));
                    }
                }
            }
            picbox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // The cursor moves past the picture; unlike the other helpers, frmleft adds only xsep
            // and no 10-pixel gap.
            this.frmhhtop = picbox.Top + picbox.Height + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = picbox.Top;
            this.frmleft = picbox.Left + picbox.Width + this.xsep;
            picbox.__Tag = pic.id;
            picbox.__Name = pic.id;

            return picbox;
        }

        /// <summary>
        /// Builds a link label by the shared x and y rule. A non-zero w sets the width and keeps
        /// the default height; otherwise the full text is measured in the link's font, and the
        /// control gets 10 extra pixels of width and 2 of height. __Name is the item index that
        /// hashselect uses as key, and __Tag is the item id.
        /// </summary>
        public _LinkLabel setlinkcontrol(link link)
        {
            _LinkLabel llink = new _LinkLabel();
            int x = 0, y = 0;
            //列
            if (link.x >= 0)
            {
                x = link.x;
            }
            else
            {
                if (link.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        link.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }
            //行
            if (link.y >= 0)
            {
                y = link.y;
            }
            else if (link.hh == 1)
            {
                y = frmhhtop;
            }
            else
            {
                y = frmtop;
            }
            llink.Location = new System.Drawing.Point(x, y);
            llink.Font = obdato.LoadXmlParse.getFontSizeStyle(link.s, link.style);
            //size
            if (link.w != 0)
            {
                llink.Size = new System.Drawing.Size(link.w, llink.Height);
            }
            else
            {
                //自动截断
                int labWidth = this.Width - x;
                this.getDrawString(link.mc, labWidth);
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString(link.mc, llink.Font);
                llink.Size = new System.Drawing.Size((int)size.Width + 10, (int)size.Height + 2);
            }

            // The next row starts 5 + hsep below the link, and the next control on the row starts
            // 10 + xsep after it.
            this.frmhhtop = y + llink.Height + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = y;
            this.frmleft = x + llink.Width + 10 + this.xsep;
            llink.__Tag = link.id;
            llink.__Name = this.iindex.ToString();
            llink.Text = link.mc;


            return llink;
        }

        /// <summary>
        /// Builds a button by the shared x and y rule. With both w and h it uses them; otherwise
        /// the caption is measured in the form font, any w or h that is 0 or less is replaced by
        /// the measurement, and 10 pixels of width and 8 of height are added. Example: w 80, h 0
        /// and a caption 13 pixels high give 90 x 21.
        /// </summary>
        public _Button setbtncontrol(btn btn)
        {
            _Button button = new _Button();
            int x = 0, y = 0;
            //列
            if (btn.x >= 0)
            {
                x = btn.x;
            }
            else
            {
                if (btn.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        btn.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }
            //行
            if (btn.y >= 0)
            {
                y = btn.y;
            }
            else if (btn.hh == 1)
            {
                y = frmhhtop;
            }
            else
            {
                y = frmtop;
            }
            button.Location = new System.Drawing.Point(x, y);

            //size
            if (btn.w != 0 && btn.h != 0)
            {
                button.Size = new System.Drawing.Size(btn.w, btn.h);
            }
            else
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString(btn.mc, this.Font);
                SizeF bsize = new SizeF();
                bsize.Width = btn.w <= 0 ? (int)size.Width : btn.w;
                bsize.Height = btn.h <= 0 ? (int)size.Height : btn.h;
                button.Size = new System.Drawing.Size((int)bsize.Width + 10, (int)bsize.Height + 8);
            }

            // frmhhtop uses button.Top, which equals y since Location was set above.
            this.frmhhtop = button.Top + button.Height + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = y;
            this.frmleft = x + button.Width + 10 + this.xsep;
            button.__Tag = btn.id;
            button.__Name = this.iindex.ToString();
            button.Text = btn.mc;

            return button;
        }

        /// <summary>
        /// Builds a combo box by the shared x and y rule. A missing width becomes the primary
        /// screen width less 5 and less x, and a missing height the height of the text TF in the
        /// form font plus 8. Example: screen width 240 and x 40 give a width of 195. Items come
        /// from the strValue of each listComboBoxContent entry in order, and defvalue, when not
        /// null, becomes the shown text.
        /// </summary>
        public _ComboBox setcomboboxcontrol(combobox cbox)
        {
            _ComboBox combox = new _ComboBox();
            int x = 0, y = 0;
            //列
            if (cbox.x >= 0)
            {
                x = cbox.x;
            }
            else
            {
                if (cbox.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        cbox.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }
            //行
            if (cbox.y >= 0)
            {
                y = cbox.y;
            }
            else if (cbox.hh == 1)
            {
                y = frmhhtop;
            }
            else
            {
                y = frmtop;
            }
            combox.Location = new System.Drawing.Point(x, y);

            //size
            if (cbox.w != 0 && cbox.h != 0)
            {
                combox.Size = new System.Drawing.Size(cbox.w, cbox.h);
            }
            else if (cbox.w == 0 && cbox.h != 0)
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString("TF", this.Font);
                combox.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 5 - x, cbox.h);
            }
            else if (cbox.w != 0 && cbox.h == 0)
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString("TF", this.Font);
                combox.Size = new System.Drawing.Size(cbox.w, (int)size.Height + 8);
            }
            else
            {
                Graphics g = this.CreateGraphics();
                SizeF size = g.MeasureString("TF", this.Font);
                combox.Size = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - 5 - x, (int)size.Height + 8);
            }

            this.frmhhtop = combox.Top + combox.Height + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = y;
            this.frmleft = x + combox.Width + 10 + this.xsep;
            combox.__Tag = cbox.id;
            combox.__Name = this.iindex.ToString();
            for (int i = 0; i < cbox.listComboBoxContent.Count; i++)
            {
                combox.Items.Add(((ComboBoxContent)cbox.listComboBoxContent[i]).strValue);
            }
            //显示控制
            if (cbox.defvalue != null)
                combox.Text = cbox.defvalue;
            return combox;
        }

        /// <summary>
        /// LR 0 makes the entry's first button the left soft key: its caption, a Click routed to
        /// frmOther, and the hashmenu key left. A second LR 0 entry on one page makes Hashtable.Add
        /// throw, which ends the page build in loadAppData's catch. LR 1 replaces menuItemRight
        /// with a new item built from the buttons, and loadAppData then appends the fixed items
        /// after them. Other LR values, and an LR 0 entry with no buttons, change nothing.
        /// </summary>
        public void setmenucontrol(obdato.menu menu)
        {
            if (menu.LR == 0)
            {
                if (menu.listlbutton.Count > 0)
                {
                    menubutton mb = (menubutton)menu.listlbutton[0];
                    this.menuItemLeft.Text = mb.mc;
                    menuItemLeft.Click -= new System.EventHandler(this.frmExit);
                    menuItemLeft.Click -= new System.EventHandler(this.frmOther);
                    menuItemLeft.Click += new System.EventHandler(this.frmOther);
                    this.hashmenu.Add("left", mb);
                }
            }
            else if (menu.LR == 1)
            {
                this.menuItemRight = getMenuItem(menu.listlbutton);
                this.menuItemRight.Text = "选项";
            }
        }

        /// <summary>
        /// Builds a menu with one child per menubutton, each clicking into frmOther, and records
        /// button i under key i, which is that child's position. These keys must stay equal to the
        /// positions in menuItemRight, because frmOpenint and frmOpenbr look buttons up by
        /// position.
        /// </summary>
        public System.Windows.Forms.MenuItem getMenuItem(System.Collections.ArrayList listbtn)
        {
            System.Windows.Forms.MenuItem itemMenu = new System.Windows.Forms.MenuItem();
            {
                System.Windows.Forms.MenuItem item;
                menubutton mb;
                for (int i = 0; i < listbtn.Count; i++)
                {
                    mb = (menubutton)listbtn[i];
                    item = new System.Windows.Forms.MenuItem();
                    item.Text = mb.mc;
                    item.Click += new System.EventHandler(this.frmOther);
                    itemMenu.MenuItems.Add(item);
                    this.hashmenu.Add(i.ToString(), mb);
                }
            }
            return itemMenu;
        }

        /// <summary>
        /// Builds a text box by the shared x and y rule. Width defaults to 120 when w is 0 or less,
        /// height is raised to at least 20, and Multiline is set only when the given h exceeds 20.
        /// Example: w 0 and h 0 give a 120 x 20 single-line box; h 60 gives a 60-pixel multi-line
        /// one. __Name and __Tag are the item id, and defvalue fills the text.
        /// </summary>
        public _TextBox seteditcontrol(obdato.edit edit)
        {
            _TextBox text = new _TextBox();

            int x = 0, y = 0;
            //列
            if (edit.x >= 0)
            {
                x = edit.x;
            }
            else
            {
                if (edit.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        edit.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }
            //行
            if (edit.y >= 0)
            {
                y = edit.y;
            }
            else if (edit.hh == 1)
            {
                y = frmhhtop;
            }
            else
            {
                y = frmtop;
            }
            text.Location = new System.Drawing.Point(x, y);
            int width = edit.w, height = edit.h;
            if (width <= 0)
            {
                width = 120;
            }
            if (height < 20)
            {
                height = 20;
            }
            text.Size = new System.Drawing.Size(width, height);
            if (edit.h > 20)
            {
                text.Multiline = true;
            }
            this.frmhhtop = text.Top + text.Height + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = text.Top;
            this.frmleft = text.Left + text.Width + 10 + this.xsep;
            text.__Tag = edit.id;
            text.Text = edit.defvalue;
            text.__Name = edit.id;

            return text;
        }

        /// <summary>
        /// Builds one radio button per entry of mc and returns them for loadAppData to add. The
        /// start is rbtn.x and rbtn.y, or the cursor's frmleft and frmtop if either is negative.
        /// Each option is checked when its text equals defvalue and is 30 pixels wider than its
        /// text; after the loop the cursor is set from the last option.
        /// </summary>
        public System.Collections.ArrayList setrbtncontrol(obdato.rbtn rbtn)
        {
            int x = rbtn.x;
            int y = rbtn.y;
            //列
            if (rbtn.x < 0 || rbtn.y < 0)
            {
                x = this.frmleft;
                y = this.frmtop;
            }

            Graphics g = this.CreateGraphics();
            SizeF rsize;
            System.Collections.ArrayList listRadioButton = new System.Collections.ArrayList();
            _RadioButton radioButton = new _RadioButton();
            int radioheight = 0;
            int width = 0;
            int oldheight = 0;
            for (int i = 0; i < rbtn.mc.Count; i++)
            {
                radioButton = new _RadioButton();
                rsize = g.MeasureString(rbtn.mc[i].ToString(), this.Font);
                // Option height is the text height plus 5 when the text is taller than h, and h
                // plus 10 otherwise. Example: text 13 high with h 0 gives 18; with h 20 it gives
                // 30.
                if ((int)rsize.Height > rbtn.h)
                {
                    radioheight = (int)rsize.Height + 5;
                }
                else
                {
                    radioheight = rbtn.h + 10;
                }
                // The test is exact string equality, so every option whose text equals defvalue is
                // checked.
                if (rbtn.defvalue.Equals(rbtn.mc[i].ToString()))
                {
                    radioButton.Checked = true;
                }
                //换行
                if ((x + rsize.Width + 20 > panel3.Width && rbtn.hs == 0) || rbtn.hs == 1)
                {
                    // A new row starts before an option when hs is 1, or when hs is 0 and the
                    // option would pass panel3's right edge. x returns to rbtn.x if positive, else
                    // 0, and y moves down by the previous option's height plus hsep. For the first
                    // option of a flowing group the row starts from frmhhtop, so frmhhtop 50 and
                    // hsep 4 put it at 54.
                    if (rbtn.x > 0)
                    {
                        x = rbtn.x;
                    }
                    else
                    {
                        x = 0;
                    }
                    if (i == 0 && rbtn.y < 0)
                    {
                        y = frmhhtop;
                    }
                    y = y + oldheight + hsep;
                }
                oldheight = radioheight;
                radioButton.Location = new System.Drawing.Point(x, y);
                width = (int)rsize.Width + 30;
                radioButton.Size = new System.Drawing.Size(width, radioheight);
                radioButton.__Name = rbtn.id + i.ToString();
                radioButton.Text = rbtn.mc[i].ToString();
                radioButton.__Tag = rbtn.id;

                listRadioButton.Add(radioButton);
                // The next option starts after this one's width, which includes the 30 pixels of
                // padding, plus hsep.
                x = x + (int)rsize.Width + 30 + this.hsep;
            }
            // With an empty mc list nothing is returned, and the cursor is taken from the unplaced
            // button at 0, 0 with height 0: frmtop 0 and frmhhtop 5 + hsep.
            frmhhtop = radioButton.Top + radioheight + 5 + this.hsep;
            this.frmhhleft = x;
            this.frmtop = radioButton.Top;
            this.frmleft = radioButton.Left + width + 10 + this.xsep;
            return listRadioButton;
        }

        /// <summary>
        /// Builds a single check box by the shared x and y rule. Its size starts from w and h when
        /// both are positive, else from the measured caption; height is that height plus 5 when it
        /// exceeds h, else h, and width is that width plus 30 when it exceeds w, else w. Example:
        /// no w or h and a caption measuring 50 x 13 give 80 x 18. Any non-empty defvalue checks
        /// it.
        /// </summary>
        public _CheckBox setcbtncontrol(obdato.cbtn cbtn)
        {
            int x = cbtn.x;
            int y = cbtn.y;
            Graphics g = this.CreateGraphics();
            SizeF rsize;
            System.Collections.ArrayList listRadioButton = new System.Collections.ArrayList();
            if (cbtn.w > 0 && cbtn.h > 0)
            {
                rsize = new System.Drawing.SizeF(cbtn.w, cbtn.h);
            }
            else
            {
                rsize = g.MeasureString(cbtn.mc, this.Font);
            }
            _CheckBox radioButton = new _CheckBox();
            int radioheight = 0;
            int width = 0;
            //列
            if (cbtn.x >= 0)
            {
                x = cbtn.x;
            }
            else
            {
                if (cbtn.hh == 1)
                {
                    x = 0;
                }
                else
                {
                    if (this.frmleft >= this.Width)
                    {
                        x = 0;
                        cbtn.hh = 1;
                    }
                    else
                    {
                        x = this.frmleft;
                    }
                }
            }
            //行
            if (cbtn.y >= 0)
            {
                y = cbtn.y;
            }
            else if (cbtn.hh == 1)
            {
                y = frmhhtop;
            }
            else
            {
                y = frmtop;
            }
            radioButton.Location = new System.Drawing.Point(x, y);
            if ((int)rsize.Height > cbtn.h)
            {
                radioheight = (int)rsize.Height + 5;
            }
            else
            {
                radioheight = cbtn.h;
            }

            if ((int)rsize.Width > cbtn.w)
            {
                width = (int)rsize.Width + 30;
            }
            else
            {
                width = cbtn.w;
            }

            if (cbtn.defvalue.Length > 0)
            {
                radioButton.Checked = true;
            }

            // The cursor is moved from the computed width and height, so it does not depend on
            // Size being assigned below.
            this.frmhhtop = radioButton.Top + radioheight + 5 + this.hsep;
            this.frmhhleft = 0;
            this.frmtop = radioButton.Top;
            this.frmleft = radioButton.Left + width + 10 + this.xsep;

            radioButton.Size = new System.Drawing.Size(width, radioheight);
            radioButton.__Name = cbtn.id;
            radioButton.Text = cbtn.mc;
            radioButton.__Tag = cbtn.id;
            listRadioButton.Add(radioButton);
            x = x + width;

            return radioButton;
        }

        /// <summary>
        /// Marquee for the header help text. While the label's right edge is still past the form's
        /// right edge, it waits 30 ticks and then moves 2 pixels left per tick. Once the end is in
        /// view, it counts iTime back down to 0 and jumps back to Left 0, where the 30-tick wait
        /// starts again. Example: a label 400 wide on a form 240 wide scrolls until Left is -160,
        /// which takes 80 moves.
        /// </summary>
        public void timer_help_Tick(object sender, System.EventArgs e)
        {
            if (this.label1.Width - this.Width <= -this.label1.Left)
            {
                if (this.iTime <= 0)
                {
                    this.label1.Left = 0;
                }
                else
                {
                    this.iTime--;
                }
            }
            else
            {
                if (this.iTime < 30)
                {
                    this.iTime++;
                }
                else
                {
                    this.label1.Left = this.label1.Left - 2;
                }
            }
        }

        /// <summary>
        /// Runs the icon slide, one step per 10 ms tick. For iStepCount ticks every icon moves 10
        /// pixels, left when isRight is true and right otherwise, with icons wrapping across the
        /// ends and the icon that reaches the center slot growing to 38 pixels. Then select moves
        /// one app in the slide direction with wrap-around, the timer stops, and loadAppData shows
        /// the newly selected app.
        /// </summary>
        public void timeryw_Tick(Object sender, System.EventArgs e)
        {
            if (this.imove < this.iStepCount)
            {
                this.imove++;
                if (this.isRight)
                {
                    // Moving left with count 6 and length 250: the icon at 150 goes to 140, 130,
                    // 120 and 110, where it is enlarged and set to 100; the center icon shrinks at
                    // 60; the icon at 20 reaches 0 on the second tick, re-enters at 250 and ends
                    // at 230. Each icon thus lands on the slot one place to its left.
                    foreach (_PictureBox l in this.panel5.Controls)
                    {
                        if (!l.__Name.Equals("picBoxLeft") && !l.__Name.Equals("picBoxRight"))
                        {
                            l.Left -= 10;
                            // For 4 apps an icon wraps once it is at 40 or less. For 2 or 3 apps,
                            // an icon at 80 or less that has not just hit 60 jumps to length + 40.
                            if (l.Left <= 0 || (l.Left <= 40 && this.count == 4))
                            {
                                l.Left = this.length;
                            }
                            else if (l.Left == 60)
                            {
                                l.Height = 28;
                                l.Width = 28;
                                l.Top = 15;
                            }
                            else if (l.Left == 110)
                            {
                                l.Height = 38;
                                l.Width = 38;
                                l.Top = 5;
                                l.Left = 100;
                            }
                            else if (this.count == 3 || this.count == 2)
                            {
                                if (l.Left <= 80)
                                {
                                    l.Left = this.length + 40;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Moving right mirrors this: the icon at 60 goes to 70, 80, 90 and 100 and is
                    // enlarged there; the former center icon ends at 140 and is set to 150; with
                    // count 6 the icon at 230 reaches 250 on the second tick, drops to 0 and ends
                    // at 20.
                    foreach (_PictureBox l in panel5.Controls)
                    {
                        if (!l.__Name.Equals("picBoxLeft") && !l.__Name.Equals("picBoxRight"))
                        {
                            l.Left += 10;
                            // Counts 2, 3 and 4 skip the wrap to 0: for 2 and 3 apps an icon wraps
                            // from length + 40 to 80, and for 4 apps from length to 40.
                            if (l.Left >= this.length && this.count != 2 && this.count != 3 && this.count != 4)
                            {
                                l.Left = 0;
                            }
                            else if (l.Left == 140)
                            {
                                l.Height = 28;
                                l.Width = 28;
                                l.Top = 15;
                                l.Left = 150;
                            }
                            else if (l.Left >= this.length + 40 && (this.count == 2 || this.count == 3))
                            {
                                l.Left = 80;
                            }
                            else if (l.Left == 100)
                            {
                                l.Height = 38;
                                l.Width = 38;
                                l.Top = 5;
                                l.Left = 100;
                            }
                            else if (l.Left >= this.length && this.count == 4)
                            {
                                l.Left = 40;
                            }
                        }
                    }
                }
            }
            else
            {
                // Example: with 6 apps, moving left from select 5 wraps to 0, and moving right
                // from select 0 wraps to 5.
                if (this.isRight)
                {
                    this.select++;
                    if (this.select >= this.count)
                    {
                        this.select = 0;
                    }
                }
                else
                {
                    this.select--;
                    if (this.select < 0)
                    {
                        this.select = this.count - 1;
                    }
                }
                this.imove = 0;
                // Disabling the timer ends the slide; the key and click handlers ignore arrows and
                // icon clicks while it is enabled.
                this.timeryw.Enabled = false;
                this.loadAppData(this.select);
                // Undoes a two-slot jump set by picClick.
                this.iStepCount = 4;
            }
        }

        public void frmEdit_LostFocus(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Lets the arrows leave the list: Up on the first row or Down on the last is passed on so
        /// focus moves to the neighbouring control, and Return runs the focused row's action
        /// through frmOther. Every key then goes to frmEdit_KeyUp, so Left and Right switch apps
        /// from inside the list as well. With no focused row only that last step runs.
        /// </summary>
        public void listView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            _ListView listview = (_ListView)sender;
            if (listview.FocusedItem != null)
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    if (listview.FocusedItem.Index == 0)
                    {
                        frmEdit_KeyDown(sender, e);
                    }
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    if (listview.FocusedItem.Index == (listview.Items.Count - 1))
                    {
                        frmEdit_KeyDown(sender, e);
                    }
                }
                else if (e.KeyCode == System.Windows.Forms.Keys.Return)
                {
                    frmOther(sender, e);
                }
            }
            frmEdit_KeyUp(sender, e);
        }

        /// <summary>
        /// Passes Up and Down to the focus walker, except when the control last focused was a
        /// _Button or the page has no focusable controls.
        /// </summary>
        public void frmEdit_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (objText is _Button || this.tabcount < 1)
            {
            }
            else
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Up || e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    frmIndex_KeyDown(sender, e);
                }
            }
        }

        public void frmEdit_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {

        }

        /// <summary>
        /// Wired to KeyUp of page controls, so on release Left and Right go to frmIndex_KeyDown to
        /// switch apps, but only when no slide is running and more than one app is loaded.
        /// </summary>
        public void frmEdit_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (this.timeryw.Enabled || this.appcount <= 1)
            {

            }
            else
            {
                if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                    frmIndex_KeyDown(sender, e);
                }
            }
        }

        /// <summary>
        /// Moves focus through panel3 and switches apps; it is wired to KeyUp of the form and
        /// panel3 and is reached from the control handlers. First tabindex is pulled back into
        /// range: below 0 it becomes the last position with the scrollbar at its maximum, and past
        /// the end it becomes 0 with the scrollbar at 0. Up and Down then step it, and Left and
        /// Right start an icon slide. Callers that pass a null sender send only Left or Right,
        /// which never reach the sender checks in the Up and Down branches.
        /// </summary>
        public void frmIndex_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (panel3.Controls.Count > 0)
            {
                Control control = new Control();
                if (this.tabindex < 0)
                {
                    this.tabindex = this.panel3.Controls.Count - 1;
                    if (this.vScrollBar1.Visible)
                        this.vScrollBar1.Value = vScrollBar1.Maximum;
                }
                if (this.tabindex >= this.panel3.Controls.Count)
                {
                    this.tabindex = 0;
                    if (this.vScrollBar1.Visible)
                        this.vScrollBar1.Value = 0;
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Up)
                {
                    if (!sender.GetType().Name.Equals("_CheckBox"))
                    {
                        // Steps back, wrapping to the last position, for as long as
                        // LoadXmlParse.GetControlFocus returns true for the index, and keeps the
                        // control it reports for the index where it stops. Landing on a label or
                        // picture while the page has focusable controls repeats the whole step, so
                        // those are passed over.
                        do
                        {
                            this.tabindex--;
                            if (this.tabindex < 0)
                            {
                                this.tabindex = this.panel3.Controls.Count - 1;
                            }
                        } while (obdato.LoadXmlParse.GetControlFocus(tabindex, out control, panel3.Controls));//跳过这几个控件
                        if (this.tabcount > 0)
                        {
                            if (control.GetType().Name.Equals("_Label"))
                            {
                                this.frmIndex_KeyDown(sender, e);
                            }
                            else if (control.GetType().Name.Equals("_PictureBox"))
                            {
                                this.frmIndex_KeyDown(sender, e);
                            }
                        }
                    }

                    // A label or picture never takes focus; the key is marked handled instead.
                    if (control.GetType().Name.Equals("_Label"))
                    {
                        e.Handled = true;
                    }
                    else if (control.GetType().Name.Equals("_PictureBox"))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        control.Focus();
                    }
                }
                if (e.KeyCode == System.Windows.Forms.Keys.Down)
                {
                    if (!sender.GetType().Name.Equals("_CheckBox"))
                    {
                        // Same walk, forward; wrapping to 0 also scrolls back to the top.
                        do
                        {
                            this.tabindex++;
                            if (this.tabindex >= this.panel3.Controls.Count)
                            {
                                this.tabindex = 0;
                                if (this.vScrollBar1.Visible)
                                    this.vScrollBar1.Value = 0;
                            }
                        } while (obdato.LoadXmlParse.GetControlFocus(tabindex, out control, panel3.Controls));//跳过这几个控件
                        if (this.tabcount > 0)
                        {
                            if (control.GetType().Name.Equals("_Label"))
                            {
                                this.frmIndex_KeyDown(sender, e);
                            }
                            else if (control.GetType().Name.Equals("_PictureBox"))
                            {
                                this.frmIndex_KeyDown(sender, e);
                            }
                        }
                    }
                    if (control.GetType().Name.Equals("_Label"))
                    {
                        e.Handled = true;
                    }
                    else if (control.GetType().Name.Equals("_PictureBox"))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        control.Focus();
                        e.Handled = true;
                    }
                }

                // Left or Right while a non-empty text box has focus stop here, so the arrows stay
                // with the text and no slide starts.
                if (e.KeyCode == System.Windows.Forms.Keys.Left || e.KeyCode == System.Windows.Forms.Keys.Right)
                {
                    if (panel3.Controls[this.tabindex] is _TextBox && panel3.Controls[this.tabindex].Text.Length > 0)
                    {
                        return;
                    }
                }
            }
            if (this.timeryw.Enabled)
            {

            }
            else
            {
                // Each slide first shrinks the center icon, then sets the direction and starts
                // timeryw; the page for the new app is loaded when the slide ends.
                if (this.appcount > 1)
                {
                    if (e.KeyCode == System.Windows.Forms.Keys.Left)
                    {
                        midpic();
                        this.isRight = false;
                        this.timeryw.Enabled = true;
                    }
                    if (e.KeyCode == System.Windows.Forms.Keys.Right)
                    {
                        midpic();
                        this.isRight = true;
                        this.timeryw.Enabled = true;
                    }
                }
                else if (this.appcount == 1)
                {
                    // With a single app, Left and Right are turned into Up and Down key events and
                    // passed to frmEdit_KeyUp.
                    if (e.KeyCode == System.Windows.Forms.Keys.Left)
                    {
                        System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Up);
                        frmEdit_KeyUp(sender, ee);
                    }
                    if (e.KeyCode == System.Windows.Forms.Keys.Right)
                    {
                        System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Down);
                        frmEdit_KeyUp(sender, ee);
                    }
                }
            }
        }

        /// <summary>
        /// Shrinks the icon in the center slot at x 100 to the 28-pixel size of the others before a
        /// slide, so that timeryw_Tick enlarges only the icon that arrives there.
        /// </summary>
        public void midpic()
        {
            foreach (_PictureBox pic in this.panel5.Controls)
            {
                if (pic.Left == 100)
                {
                    pic.Height = 28;
                    pic.Width = 28;
                    pic.Top = 15;
                }
            }
        }

        /// <summary>
        /// Runs when a page control gains focus. A control reaching below panel3 scrolls the page
        /// down, and one above its top scrolls it up, by whole 20-pixel steps rounded up; the
        /// scrollbar's ValueChanged then moves every control. Example: Top 250, Height 20 and panel
        /// height 240 leave 30 pixels hidden, so 2 steps. It then copies the control's __TabIndex
        /// into tabindex, updates the help text and records the control in objText.
        /// </summary>
        private void frmIndex_GotFocus(object sender, System.EventArgs e)
        {
            Control cnt = (Control)sender;
            if (cnt.Top + cnt.Height > this.panel3.Height)
            {
                int multiple = (cnt.Height + cnt.Top - this.panel3.Height) / 20;
                if ((cnt.Height + cnt.Top - this.panel3.Height) % 20 > 0)
                {
                    multiple = multiple + 1;
                }
                if (this.vScrollBar1.Visible)
                    this.vScrollBar1.Value = this.vScrollBar1.Value + multiple;
            }
            else if (cnt.Top < 0)
            {
                int cnty = -cnt.Top;
                int multiple = cnty / 20;
                if (cnty % 20 > 0)
                {
                    multiple = multiple + 1;
                }
                if (this.vScrollBar1.Visible)
                    this.vScrollBar1.Value = this.vScrollBar1.Value - multiple;
            }
            // The scrollbar itself is left out, so focusing it does not change tabindex.
            if (!cnt.GetType().Name.Equals("VScrollBar"))
            {
                if (cnt.GetType().Name.Equals("_Button"))
                {
                    this.tabindex = ((_Button)cnt).__TabIndex;
                }
                else if (cnt.GetType().Name.Equals("_TextBox"))
                {
                    this.tabindex = ((_TextBox)cnt).__TabIndex;
                }
                else if (cnt.GetType().Name.Equals("_RadioButton"))
                {
                    this.tabindex = ((_RadioButton)cnt).__TabIndex;
                }
                else if (cnt.GetType().Name.Equals("_LinkLabel"))
                {
                    this.tabindex = ((_LinkLabel)cnt).__TabIndex;
                }
                else if (cnt.GetType().Name.Equals("_CheckBox"))
                {
                    this.tabindex = ((_CheckBox)cnt).__TabIndex;
                }
                else if (cnt.GetType().Name.Equals("_ComboBox"))
                {
                    // A combo box whose data has a menu puts that menu's first button on the right
                    // soft-key menu while it has focus. Its hashmenu key is the item count before
                    // Add, which is the position it gets, the rule frmOpenint and frmOpenbr look
                    // buttons up by; frmIndex_LostFocus removes it again.
                    this.tabindex = ((_ComboBox)cnt).__TabIndex;
                    appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.appinfoid];
                    interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                    combobox cbox = (combobox)LoadXmlParse.GetStructByControl(((_ComboBox)cnt).__Tag, intface);
                    if (cbox.menu != null && cbox.menu.listlbutton.Count > 0)
                    {
                        System.Windows.Forms.MenuItem item = new System.Windows.Forms.MenuItem();
                        menubutton mb = (menubutton)cbox.menu.listlbutton[0];
                        item.Text = mb.mc;
                        item.Click += new System.EventHandler(this.frmOther);
                        this.hashmenu.Add(this.Menu.MenuItems[1].MenuItems.Count.ToString(), mb);
                        this.Menu.MenuItems[1].MenuItems.Add(item);
                    }
                }

                this.SetHelpLabel();
                this.SetTextRule();
                objText = sender;
            }
        }

        /// <summary>
        /// Undoes the combo box menu entry added on focus. Matching is by caption: every hashmenu
        /// entry whose mc equals the button's mc is dropped, and every right-menu item whose text
        /// matches it after trimming and lower-casing is removed.
        /// </summary>
        private void frmIndex_LostFocus(object sender, System.EventArgs e)
        {
            Control cnt = (Control)sender;
            if (!cnt.GetType().Name.Equals("VScrollBar"))
            {
                if (cnt.GetType().Name.Equals("_ComboBox"))
                {
                    this.tabindex = ((_ComboBox)cnt).__TabIndex;
                    appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.appinfoid];
                    interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                    combobox cbox = (combobox)LoadXmlParse.GetStructByControl(((_ComboBox)cnt).__Tag, intface);
                    //在菜单添加
                    if (cbox != null && cbox.menu != null && cbox.menu.listlbutton.Count > 0)
                    {
                        menubutton mb = (menubutton)cbox.menu.listlbutton[0];
                        System.Collections.ArrayList key = new System.Collections.ArrayList(this.hashmenu.Keys);
                        for (int i = 0; i < key.Count; i++)
                        {
                            menubutton mbtemp = (menubutton)this.hashmenu[key[i]];
                            if (mbtemp.mc == mb.mc)
                            {
                                this.hashmenu.Remove(key[i]);
                            }
                        }
                        for (int i = 0; i < this.Menu.MenuItems[1].MenuItems.Count; i++)
                        {
                            if (this.Menu.MenuItems[1].MenuItems[i].Text.ToLower().Trim() == mb.mc.ToLower().Trim())
                            {
                                this.Menu.MenuItems[1].MenuItems.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        private void SetTextRule()
        {
        }

        /// <summary>
        /// Forwards a Right key to frmIndex_KeyDown with the same guards as picClick; the null
        /// sender never reaches the sender checks, which sit in the Up and Down branches.
        /// </summary>
        private void picBoxRight_Click(object sender, System.EventArgs e)
        {
            if (this.timeryw.Enabled || this.appcount <= 1)
            {

            }
            else
            {
                System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right);
                this.frmIndex_KeyDown(null, ee);
            }
        }

        /// <summary>
        /// Forwards a Left key the same way.
        /// </summary>
        private void picBoxLeft_Click(object sender, System.EventArgs e)
        {
            if (this.timeryw.Enabled || this.appcount <= 1)
            {

            }
            else
            {
                System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left);
                this.frmIndex_KeyDown(null, ee);
            }
        }

        /// <summary>
        /// Wraps str into lines no wider than len pixels in the form font by inserting CRLF before
        /// each character that would make the text too wide. MeasureString reports the widest line
        /// of the text so far, and earlier lines were already kept within len, so the test in
        /// effect checks the current line. Example: if each character measures 12 pixels and len is
        /// 100, lines hold 8 characters. A first character wider than len yields a leading CRLF,
        /// and an empty string returns empty.
        /// </summary>
        public string getDrawString(string str, int len)
        {
            char[] ch = str.ToCharArray();
            Graphics g = this.CreateGraphics();
            SizeF size;
            size = new SizeF();
            string newstr = "";
            for (int i = 0; i < ch.Length; i++)
            {

                size = g.MeasureString(newstr + ch[i].ToString(), this.Font);
                if (size.Width > len)
                {
                    newstr = newstr + "\r\n" + ch[i].ToString();
                }
                else
                {
                    newstr = newstr + ch[i].ToString();
                }
            }
            g.Dispose();

            return newstr;
        }

        /// <summary>
        /// Turns a click on a side icon into a slide: the icons at 60 and 150 are one slot left and
        /// right, those at 20 and 190 two slots. For the two-slot cases select is moved by one app
        /// here and iStepCount set to 8, so the slide covers 80 pixels and its end moves select
        /// once more. Example: 6 apps, select 0, clicking the icon at 20 moves select to 5 here and
        /// to 4 when the slide ends, which is that icon's app. The center icon and icons at other x
        /// values do nothing.
        /// </summary>
        public void picClick(object sender, System.EventArgs e)
        {
            if (this.timeryw.Enabled || this.appcount <= 1)
            {

            }
            else
            {
                _PictureBox pb = (_PictureBox)sender;
                if (pb.Left == 20)
                {
                    iStepCount = 8;
                    select--;
                    if (select < 0)
                    {
                        select = this.count - 1;
                    }
                    System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left);
                    this.frmIndex_KeyDown(null, ee);
                }
                else if (pb.Left == 60)
                {
                    System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left);
                    this.frmIndex_KeyDown(null, ee);
                }
                else if (pb.Left == 150)
                {
                    System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right);
                    this.frmIndex_KeyDown(null, ee);
                }
                else if (pb.Left == 190)
                {
                    iStepCount = 8;
                    select++;
                    if (select >= this.count)
                    {
                        select = 0;
                    }
                    System.Windows.Forms.KeyEventArgs ee = new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right);
                    this.frmIndex_KeyDown(null, ee);
                }
            }
        }

        /// <summary>
        /// Shows a farewell message box and ends the application; reached from the exit menu item,
        /// the default left soft key and action -1.
        /// </summary>
        public void frmExit(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("感谢使用moin！\r\nhttp://www.product.example");
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Closes this form; reached through action 0.
        /// </summary>
        public void frmClose(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs the action behind a clicked menu item, link, button or list row. The left soft key
        /// uses hashmenu's left entry; a right-menu item uses the hashmenu button with the same
        /// caption, the last match found winning. Other controls are mapped to their data through
        /// hashselect, and buttons and links also supply check. The action id is then split on
        /// commas and each part runs in order, and a part that matches no branch shows an error
        /// message box.
        /// </summary>
        public void frmOther(object sender, System.EventArgs e)
        {
            action ac = new action();
            string check = "0";
            if (sender.GetType().Name.Equals("MenuItem"))
            {
                System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
                if (mi.GetHashCode() == this.menuItemLeft.GetHashCode())
                {
                    ac = ((menubutton)this.hashmenu["left"]).ac;
                }
                else
                {
                    // Only items directly under menuItemRight are searched, and the search stops
                    // at the first one that is the clicked item.
                    for (int i = 0; i < this.menuItemRight.MenuItems.Count; i++)
                    {
                        if (mi.Equals(this.menuItemRight.MenuItems[i]))
                        {
                            System.Collections.ArrayList key = new System.Collections.ArrayList(this.hashmenu.Keys);
                            for (int j = 0; j < key.Count; j++)
                            {
                                if (((menubutton)this.hashmenu[key[j]]).mc == mi.Text)
                                {
                                    ac = ((menubutton)this.hashmenu[key[j]]).ac;
                                }
                            }
                            break;
                        }
                    }
                }
            }
            else
            {
                objectclass stru = LoadXmlParse.GetStructByControl(sender, hashselect);
                if (stru != null)
                {
                    if (sender.GetType().Name.Equals("_Button"))
                    {
                        ac = ((btn)stru).ac;
                        check = ((btn)stru).check;
                    }
                    else if (sender.GetType().Name.Equals("_LinkLabel"))
                    {
                        ac = ((link)stru).ac;
                        check = ((link)stru).check;
                    }
                    else if (sender.GetType().Name.Equals("_ListView"))
                    {
                        // For a list row the absolute item index is (page - 1) * page size + row.
                        // Example: page size 5, page 3 and focused row 1 give items[11]. The first
                        // _ListView in panel3 is used, and nothing is resolved when it has no
                        // focused row.
                        listbox listbox = (listbox)stru;
                        for (int i = 0; i < this.panel3.Controls.Count; i++)
                        {
                            if (this.panel3.Controls[i].GetType().Name.Equals("_ListView"))
                            {
                                _ListView listview = (_ListView)panel3.Controls[i];
                                if (listview.FocusedItem == null)
                                {
                                    break;
                                }
                                // An empty page string gives size 0, so the index is just the row.
                                int pageSize = string.IsNullOrEmpty(listbox.page) ? 0 : int.Parse(listbox.page);
                                ac = ((item)listbox.items[(this.iPageNo - 1) * pageSize + listview.FocusedItem.Index]).ac;
                                listview.__PageNo = iPageNo;
                                break;
                            }
                        }
                    }

                }
            }
            // Nothing runs when the resolved action has no id.
            if (ac.id != null)
            {
                // Example: an id of 17,0 sends the message and then closes the form.
                string[] _action = (ac.id).Split(',');
                for (int i = 0; i < _action.Length; i++)
                {
                    if (_action[i].Equals("-1"))
                    {
                        frmExit(sender, e);
                    }
                    else if (_action[i].Equals("0"))
                    {
                        frmClose(sender, e);
                    }
                    else if (_action[i].Equals("2"))
                    {
                        // Action 2 opens another interface through frmOpenint, passing check so
                        // the page can be validated first.
                        frmOpenint(sender, e, check);

                    }
                    else if (_action[i].Equals("11"))
                    {
                        this.frmHistory(sender, e);
                    }
                    else if (_action[i].Equals("15"))
                    {
                        try
                        {
                            // Values for these steps are read from the page's controls by
                            // GetActionParameter, with keys lower-cased before lookup; an empty
                            // number skips the call.
                            string dh = GetActionParameter(ac, "TEL", parameterType.First);
                            if (dh != "")
                            {
                                CActions.CallPhone(dh);
                            }
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else if (_action[i].Equals("16"))
                    {
                        try
                        {
                            string fn = GetActionParameter(ac, "N", parameterType.First);
                            string jc = GetActionParameter(ac, "TIL", parameterType.First);
                            string bm = GetActionParameter(ac, "DIV", parameterType.First);
                            string zw = GetActionParameter(ac, "COR", parameterType.First);
                            string gzdz = GetActionParameter(ac, "ADR", parameterType.First);
                            string yzbm = GetActionParameter(ac, "ZIP", parameterType.First);
                            // All joins every listed value with commas, while First takes only the
                            // first.
                            string sjhm = GetActionParameter(ac, "TEL", parameterType.All);
                            string yddh = GetActionParameter(ac, "M", parameterType.All);
                            string hm = GetActionParameter(ac, "FAX", parameterType.All);
                            string mail = GetActionParameter(ac, "EM", parameterType.All);
                            string wz = GetActionParameter(ac, "URL", parameterType.First);
                            CActions.SaveContact(fn, jc, bm, zw, gzdz, yzbm, sjhm, yddh, hm, mail, wz);
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else if (_action[i].Equals("17"))
                    {
                        try
                        {
                            string dh = GetActionParameter(ac, "SM", parameterType.All);
                            string nr = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SendSMS(dh, nr);
                        }
                        catch (System.Exception)
                        {

                        }
                    }
                    else if (_action[i].Equals("18"))
                    {
                        try
                        {
                            string dh = GetActionParameter(ac, "SM", parameterType.All);
                            string fdh = "";
                            string nr = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SaveSmsToDraft(dh, fdh, nr, 1);
                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                        }
                        catch (System.Exception)
                        {
                            System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                        }
                    }
                    else if (_action[i].Equals("19"))
                    {
                        try
                        {
                            string dh = GetActionParameter(ac, "TO", parameterType.All);
                            string tm = GetActionParameter(ac, "SUB", parameterType.First);
                            string nr = GetActionParameter(ac, "TXT", parameterType.All);
                            string dztm = "";
                            CActions.SendEMail(dztm, tm, nr, dh);
                        }
                        catch (System.Exception)
                        {
                            System.Windows.Forms.MessageBox.Show("发送邮件失败!");
                        }
                    }
                    else if (_action[i].Equals("20"))
                    {
                        try
                        {
                            string dh = GetActionParameter(ac, "TO", parameterType.All);
                            string tm = GetActionParameter(ac, "SUB", parameterType.First);
                            string nr = GetActionParameter(ac, "TXT", parameterType.All);
                            // Saves through the first Pocket Outlook e-mail account; with no
                            // account the index throws and the failure message is shown.
                            using (Microsoft.WindowsMobile.PocketOutlook.OutlookSession outLooK = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession())
                            {
                                CActions.SaveEmailtodraft(((Microsoft.WindowsMobile.PocketOutlook.Account)outLooK.EmailAccounts[0]).Name, dh, tm, nr);
                            }
                            System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                        }
                        catch (System.Exception)
                        {
                            System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                        }
                    }
                    else if (_action[i].Equals("21"))
                    {
                        try
                        {
                            string dh = GetActionParameter(ac, "TO", parameterType.All);
                            string tm = GetActionParameter(ac, "SUB", parameterType.First);
                            string nr = GetActionParameter(ac, "TXT", parameterType.All);
                            CActions.SendMMS(dh, tm, nr);
                        }
                        catch (System.Exception)
                        {
                            System.Windows.Forms.MessageBox.Show("彩信发送失败!");
                        }
                    }
                    else if (_action[i].Equals("22"))
                    {
                        try
                        {
                            string sub = GetActionParameter(ac, "SUB", parameterType.First);
                            string dz = GetActionParameter(ac, "dz", parameterType.First).Trim();
                            System.Collections.ArrayList zdm = new System.Collections.ArrayList(ac.hashParameter.Keys);
                            // The query always begins with ver= and the value from
                            // GetIMEI.GetIMEINumber; then every parameter key except SUB, sub and
                            // dz is added as &key=value with the value URL-encoded, in Hashtable
                            // enumeration order, which need not match the order the keys were
                            // added.
                            string canshu = "ver=" + GetIMEI.GetIMEINumber();
                            for (int k = 0; k < zdm.Count; k++)
                            {
                                if (canshu.Equals(""))
                                {
                                    if ((string)zdm[k] != "SUB" && (string)zdm[k] != "sub" && (string)zdm[k] != "dz")
                                    {
                                        canshu = canshu + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(ac, ((string)zdm[k]), parameterType.First));
                                    }
                                }
                                else
                                {
                                    if ((string)zdm[k] != "SUB" && (string)zdm[k] != "sub" && (string)zdm[k] != "dz")
                                    {
                                        canshu = canshu + "&" + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(ac, ((string)zdm[k]), parameterType.First));
                                    }
                                }
                            }
                            if (dz.Equals(""))
                            {
                                System.Windows.Forms.MessageBox.Show("网址不能为空");
                                // break leaves the loop over action ids, so an empty address also
                                // skips any later steps.
                                break;
                            }
                            else
                            {
                                if (canshu != "")
                                {
                                    // An address with a ? after its first character gets & before
                                    // the query, and any other gets ?. Example: list.jsp?a=1 gets
                                    // &ver= and the rest appended, while list.jsp gets ?ver=.
                                    if (dz.IndexOf("?") > 0)
                                    {
                                        dz = dz + "&";
                                    }
                                    else
                                    {
                                        dz = dz + "?";
                                    }
                                    dz = dz + canshu;
                                }
                            }
                            // Asks for confirmation, showing the name and the full address; only
                            // OK stores the bookmark.
                            System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("名称: " + sub + "\n网址: " + dz, "存为书签", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                CActions.KeepURL(sub, dz);
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    else if (_action[i].Equals("23") || _action[i].Equals("1"))
                    {
                        try
                        {
                            // Builds the same query as the bookmark step but leaves out dz and
                            // brw. With check 1 the current app's start page is first validated by
                            // GetbrPostData, and a false result stops here. A brw value of 1 sends
                            // the address to the browser through CActions.OpenIE; otherwise
                            // LoadInterface posts the page and shows the reply as a new page.
                            string dz = GetActionParameter(ac, "dz", parameterType.First).Trim();
                            System.Collections.ArrayList zdm = new System.Collections.ArrayList(ac.hashParameter.Keys);
                            string canshu = "ver=" + GetIMEI.GetIMEINumber();
                            bool blope = true;
                            bool bl = true;
                            if (check.Equals("1"))
                            {
                                appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.listapp[this.select]];
                                interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                                LoadXmlParse.GetbrPostData(out blope, "", intface, panel3.Controls);
                            }
                            if (blope)
                            {
                                for (int k = 0; k < zdm.Count; k++)
                                {
                                    if ((string)zdm[k] != "dz" && (string)zdm[k] != "brw")
                                    {
                                        if (!canshu.Equals(""))
                                        {
                                            canshu = canshu + "&";
                                        }
                                        canshu = canshu + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(ac, ((string)zdm[k]), parameterType.First));
                                    }
                                    if ((string)zdm[k] == "brw" && CActions.URLEncoding(GetActionParameter(ac, ((string)zdm[k]), parameterType.First)).Equals("1"))
                                    {
                                        bl = false;
                                    }
                                }
                                if (dz.Equals(""))
                                {
                                    System.Windows.Forms.MessageBox.Show("网址不能为空");
                                    break;
                                }
                                else
                                {
                                    if (canshu != "")
                                    {
                                        if (dz.IndexOf("?") > 0)
                                        {
                                            dz = dz + "&";
                                        }
                                        else
                                        {
                                            dz = dz + "?";
                                        }
                                        dz = dz + canshu;
                                    }
                                }
                                if (bl)
                                {

                                    LoadInterface(dz);
                                }
                                else
                                {
                                    CActions.OpenIE(dz);

                                }
                            }
                        }
                        catch (System.Exception)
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
        /// Variant of the control-based overload that reads values from hashDecodeResult instead of
        /// the page's controls; frmOpenrule uses it with the table from OpenRule. The key is
        /// lower-cased and trimmed before every lookup, so parameter keys must be stored in lower
        /// case. dz returns the table entry keyed by dz's value, or dz itself; brw and faceid
        /// return their raw strings. For other keys the stored parameter list is mapped through the
        /// table, with missing entries as empty strings. Example: values a and b with only a mapped
        /// to 1 give "1," for All.
        /// </summary>
        private string GetActionParameter(action ac, string key, System.Collections.Hashtable hashDecodeResult, parameterType Type)
        {
            if (ac.hashParameter.ContainsKey(key.ToLower().Trim()))
            {
                if (key.ToLower().Trim() == "dz" || key.ToLower().Trim() == "brw" || key.ToLower().Trim() == "faceid")
                {
                    if (key.ToLower().Trim() == "dz")
                    {
                        if (hashDecodeResult.ContainsKey(ac.hashParameter[key.ToLower().Trim()]))
                        {
                            return (string)hashDecodeResult[ac.hashParameter[key.ToLower().Trim()]];
                        }
                        else if (ac.hashParameter.ContainsKey("dz"))
                        {
                            return (string)ac.hashParameter["dz"];
                        }
                        else
                        {
                            return "";
                        }

                    }
                    else
                    {
                        return (string)ac.hashParameter[key.ToLower().Trim()];
                    }
                }
                System.Collections.ArrayList para = (System.Collections.ArrayList)ac.hashParameter[key.ToLower().Trim()];
                if (para.Count == 0)
                {
                    return "";
                }
                if (Type == parameterType.First)
                {
                    obdato.parameter par = (obdato.parameter)para[0];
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
                    string str = "";
                    for (int i = 0; i < para.Count; i++)
                    {
                        obdato.parameter par = (obdato.parameter)para[i];
                        if (i > 0)
                        {
                            string s;
                            if (hashDecodeResult.ContainsKey(par.value))
                            {
                                s = (string)hashDecodeResult[par.value];
                            }
                            else
                            {
                                s = "";
                            }
                            str = str + "," + s;
                        }
                        else
                        {
                            string s;
                            if (hashDecodeResult.ContainsKey(par.value))
                            {
                                s = (string)hashDecodeResult[par.value];
                            }
                            else
                            {
                                s = "";
                            }
                            str = s;
                        }
                    }

                    return str;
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
        /// Reads an action parameter from the page: each parameter's value names a control, and
        /// LoadXmlParse.GetControlByName returns that control's value. dz is looked up the same way
        /// but falls back to the raw dz string when nothing comes back, while brw and faceid return
        /// their raw strings. Missing keys and empty lists give an empty string, and All joins the
        /// values with commas in list order.
        /// </summary>
        private string GetActionParameter(action ac, string key, parameterType Type)
        {
            if (ac.hashParameter.ContainsKey(key.ToLower().Trim()))
            {
                if (key.ToLower().Trim() == "dz" || key.ToLower().Trim() == "brw" || key.ToLower().Trim() == "faceid")
                {
                    if (key.ToLower().Trim() == "dz")
                    {
                        string value = (string)ac.hashParameter["dz"];
                        string inputvalue = "";
                        obdato.LoadXmlParse.GetControlByName(value, out inputvalue, panel3.Controls);
                        if (inputvalue == "")
                        {
                            return value;
                        }
                        else
                        {
                            return inputvalue;
                        }
                    }
                    else
                    {
                        return (string)ac.hashParameter[key.ToLower().Trim()];
                    }
                }
                System.Collections.ArrayList para = (System.Collections.ArrayList)ac.hashParameter[key.ToLower().Trim()];
                if (para.Count == 0)
                {
                    return "";
                }
                if (Type == parameterType.First)
                {
                    obdato.parameter par = (obdato.parameter)para[0];
                    string value;
                    obdato.LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
                    return value;
                }
                else if (Type == parameterType.All)
                {
                    string str = "";
                    for (int i = 0; i < para.Count; i++)
                    {
                        obdato.parameter par = (obdato.parameter)para[i];
                        if (i > 0)
                        {
                            string value;
                            obdato.LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
                            str = str + "," + value;
                        }
                        else
                        {
                            string value;
                            obdato.LoadXmlParse.GetControlByName(par.value, out value, panel3.Controls);
                            str = value;
                        }
                    }
                    return str;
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
        /// Opens an address taken from a menu item or a control: the dz parameter, replaced by the
        /// named control's value when that is non-empty, together with the brw flag. With brw 1 the
        /// address passes through CActions.GetVerURL and is opened in iexplore.exe via
        /// CreateProcess; otherwise LoadInterface shows the reply as a page. Errors are caught and
        /// dropped.
        /// </summary>
        public void frmOpenbr(object sender, System.EventArgs e)
        {
            try
            {
                bool postdata = false;
                string url = "";
                menubutton mb = new menubutton();
                if (sender.GetType().Name.Equals("MenuItem"))
                {
                    System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
                    if (mi.GetHashCode() == this.menuItemLeft.GetHashCode())
                    {
                        mb = (menubutton)this.hashmenu["left"];
                        if (mb.ac.hashParameter.ContainsKey("dz"))
                        {
                            url = (string)mb.ac.hashParameter["dz"];
                            if (url != "")
                            {
                                string us = "";
                                LoadXmlParse.GetControlByName(url, out us, panel3.Controls);
                                if (us != "")
                                {
                                    url = us;
                                }
                            }
                        }
                        if (mb.ac.hashParameter.ContainsKey("brw") && ((string)mb.ac.hashParameter["brw"]).Trim().Equals("1"))
                        {
                            postdata = true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < this.menuItemRight.MenuItems.Count; i++)
                        {
                            if (mi.Equals(this.menuItemRight.MenuItems[i]))
                            {
                                // Key i must be the clicked item's position in menuItemRight.
                                mb = (menubutton)this.hashmenu[i.ToString()];
                                if (mb.ac.hashParameter.ContainsKey("dz"))
                                {
                                    url = (string)mb.ac.hashParameter["dz"];
                                    if (url != "")
                                    {
                                        string us = "";
                                        LoadXmlParse.GetControlByName(url, out us, panel3.Controls);
                                        if (us != "")
                                        {
                                            url = us;
                                        }
                                    }
                                }
                                if (mb.ac.hashParameter.ContainsKey("brw") && ((string)mb.ac.hashParameter["brw"]).Trim() == "1")
                                {
                                    postdata = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    url = LoadXmlParse.GetControlDz(sender, out postdata, hashselect);
                }
                if (postdata)
                {
                    url = CActions.GetVerURL(url);
                    CreateProcess("iexplore.exe", url, System.IntPtr.Zero, System.IntPtr.Zero, 0, 0, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                }
                else
                {
                    LoadInterface(url);
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Loads a page from a URL. GetbrPostData checks the current app's start page and builds
        /// post data from panel3, and a false result stops here. Otherwise GetHttpXml fetches XML
        /// with that post data, its interface is shown in a modal frmMain, and the current page is
        /// rebuilt once the dialog closes.
        /// </summary>
        private void LoadInterface(string url)
        {
            bool bl = true;
            appinfo appinfo = (appinfo)pageclass.hashapp[pageclass.listapp[this.select]];
            interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
            string postdata = LoadXmlParse.GetbrPostData(out bl, url, intface, panel3.Controls);

            if (bl)
            {
                string xml = LoadXmlParse.GetHttpXml(url, postdata);
                interfaceinfo face = LoadXmlParse.GetInterfaceByXml(xml);
                frmMain form = new frmMain(face.vbItemList);
                form.ShowDialog();
                form.Dispose();
                this.loadAppData(this.select);
            }
        }

        /// <summary>
        /// Opens the interface named by faceid. From a menu item, the parameters are a shallow copy
        /// of the button's table, so removing faceid, dz and brw and replacing values leaves the
        /// button's own table intact; each remaining key then takes the value of the control named
        /// by its first parameter. From a control, GetPageData returns the id and the values. Type
        /// 3 goes to frmOpenrule, type 2 shows text in a message box, and any other type opens
        /// frmMain and copies the values it returns into this page's controls.
        /// </summary>
        public void frmOpenint(object sender, System.EventArgs e, string check)
        {
            try
            {
                string interfaceid = "";
                System.Collections.Hashtable hashParameter = new System.Collections.Hashtable();
                if (sender.GetType().Name.Equals("MenuItem"))
                {
                    menubutton mb = new menubutton();
                    System.Windows.Forms.MenuItem mi = (System.Windows.Forms.MenuItem)sender;
                    if (mi.GetHashCode() == this.menuItemLeft.GetHashCode())
                    {
                        mb = (menubutton)this.hashmenu["left"];
                    }
                    else
                    {
                        for (int i = 0; i < this.menuItemRight.MenuItems.Count; i++)
                        {
                            if (mi.Equals(this.menuItemRight.MenuItems[i]))
                            {
                                mb = (menubutton)this.hashmenu[i.ToString()];
                                break;
                            }
                        }
                    }
                    if (mb.ac.hashParameter.ContainsKey("faceid"))
                    {
                        interfaceid = (string)mb.ac.hashParameter["faceid"];
                    }
                    System.Collections.Hashtable parameter = (System.Collections.Hashtable)mb.ac.hashParameter.Clone();
                    if (parameter.ContainsKey("faceid"))
                    {
                        parameter.Remove("faceid");
                    }
                    if (parameter.ContainsKey("dz"))
                    {
                        parameter.Remove("dz");
                    }
                    if (parameter.ContainsKey("brw"))
                    {
                        parameter.Remove("brw");
                    }
                    hashParameter = parameter;

                    System.Collections.ArrayList key = new System.Collections.ArrayList(hashParameter.Keys);
                    for (int i = 0; i < key.Count; i++)
                    {
                        string value = "";
                        LoadXmlParse.GetControlByName(((obdato.parameter)((System.Collections.ArrayList)hashParameter[key[i]])[0]).value, out value, panel3.Controls);
                        hashParameter[key[i]] = value;
                    }
                }
                else
                {
                    interfaceid = LoadXmlParse.GetPageData(sender, out hashParameter, panel3.Controls, hashselect);
                }
                appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.listapp[this.select]];
                interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[interfaceid];
                if (intface.type.Equals("3"))
                {
                    frmOpenrule(interfaceid, intface, intface.ac);
                    return;
                }
                else if (intface.type.Equals("2"))
                {
                    bool blope = true;

                    interfaceinfo appintface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                    // With check 1 the start page is validated first, and a false result skips the
                    // message.
                    if (check.Equals("1"))
                    {
                        LoadXmlParse.GetbrPostData(out blope, "", appintface, panel3.Controls);
                    }
                    if (blope)
                    {
                        label label;
                        if (hashParameter.Count > 0)
                        {
                            for (int i = 0; i < intface.vbItemList.Count; i++)
                            {
                                if (intface.vbItemList[i] is label)
                                {
                                    label = (obdato.label)intface.vbItemList[i];
                                    // Writes the values into the interface's own label objects, so
                                    // the substituted text stays on that interface for later uses.
                                    if (hashParameter.Contains(label.id))
                                    {
                                        ((obdato.label)intface.vbItemList[i]).mc = hashParameter[label.id].ToString();
                                    }
                                }
                            }
                        }
                        System.Windows.Forms.MessageBox.Show(obdato.LoadXmlParse.frmShow(intface.vbItemList));
                    }
                    return;
                }
                else
                {
                    bool blope = true;
                    interfaceinfo appintface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                    if (check.Equals("1"))
                    {
                        LoadXmlParse.GetbrPostData(out blope, "", appintface, panel3.Controls);
                    }
                    if (blope)
                    {
                        frmMain form = new frmMain(interfaceid, hashParameter);
                        form.ShowDialog();
                        System.Collections.Hashtable hashValue = new System.Collections.Hashtable();
                        // hashControlValueForIndexForm is read before Dispose; SetDefValues then
                        // writes those values into panel3's controls.
                        if (form.hashControlValueForIndexForm.Count > 0)
                        {
                            hashValue = form.hashControlValueForIndexForm;
                        }
                        form.Dispose();
                        if (hashValue.Count > 0)
                        {
                            Graphics g = this.CreateGraphics();
                            obdato.LoadXmlParse.SetDefValues(hashValue, g, this.Font, panel3.Controls);
                        }
                    }
                    return;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs a rule interface. LoadXmlParse.OpenRule receives the form's top-level Controls and
        /// returns a table of values plus, through out and ref, a page id, an action and a flag.
        /// The action comes from OpenRule if it set one, else from strac if that has an id, and it
        /// runs only when the table has entries or the flag is set. Steps mirror frmOther, but
        /// parameter values come from the table, steps 0 and 11 are skipped, and an empty address
        /// ends the whole call.
        /// </summary>
        public void frmOpenrule(string interfaceid, interfaceinfo intfaceinfo, action strac)
        {
            try
            {
                string pageid;

                obdato.action ruleac = null;
                obdato.action ac = null;
                bool rule = false;
                System.Collections.Hashtable hashValue = LoadXmlParse.OpenRule(interfaceid, this.Controls, out pageid, strac, ref ruleac, ref rule);
                if (ruleac != null)
                {
                    ac = ruleac;
                }
                else if (strac.id != null)
                {
                    ac = strac;
                }
                else
                {
                    ac = null;
                }
                if (ac != null)
                {
                    if (hashValue.Count > 0 || rule)
                    {
                        obdato.action _ac = ac;

                        #region 事件处理1

                        if (_ac.id != null)
                        {
                            string[] _action = (_ac.id).Split(',');
                            for (int i = 0; i < _action.Length; i++)
                            {
                                if (_action[i].Equals("-1"))
                                {
                                    System.Windows.Forms.MessageBox.Show("感谢使用moin！\r\nhttp://www.product.example");
                                    System.Windows.Forms.Application.Exit();
                                }
                                else if (_action[i].Equals("0"))
                                {
                                    continue;
                                }
                                else if (_action[i].Equals("2"))
                                {
                                    try
                                    {
                                        // Step 2 opens faceid: type 3 recurses into this method,
                                        // type 2 shows its text, and otherwise each parameter
                                        // other than faceid, dz and brw takes the table value
                                        // keyed by its first parameter's value, null when the
                                        // table lacks it. A target that is the app's start page is
                                        // just reloaded with those values; any other opens
                                        // frmMain, reloads the page and copies back the values the
                                        // dialog returns.
                                        string interfaceid1 = "";
                                        if (_ac.hashParameter.ContainsKey("faceid"))
                                        {
                                            interfaceid1 = (string)_ac.hashParameter["faceid"];
                                        }
                                        if (!interfaceid1.Equals(""))
                                        {
                                            appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.listapp[this.select]];
                                            interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[interfaceid1];
                                            if (intface.type.Equals("3"))
                                            {
                                                frmOpenrule(interfaceid1, intface, intface.ac);
                                                continue;
                                            }
                                            else if (intface.type.Equals("2"))
                                            {
                                                System.Windows.Forms.MessageBox.Show(obdato.LoadXmlParse.frmShow(intface.vbItemList));
                                                continue;
                                            }
                                            else
                                            {
                                                System.Collections.Hashtable hashParameter = new System.Collections.Hashtable();
                                                System.Collections.Hashtable parameter = (System.Collections.Hashtable)_ac.hashParameter.Clone();
                                                if (parameter.ContainsKey("faceid"))
                                                {
                                                    parameter.Remove("faceid");
                                                }
                                                if (parameter.ContainsKey("dz"))
                                                {
                                                    parameter.Remove("dz");
                                                }
                                                if (parameter.ContainsKey("brw"))
                                                {
                                                    parameter.Remove("brw");
                                                }
                                                System.Collections.ArrayList key = new System.Collections.ArrayList(parameter.Keys);
                                                for (int j = 0; j < key.Count; j++)
                                                {
                                                    hashParameter.Add(key[j], hashValue[((obdato.parameter)((System.Collections.ArrayList)parameter[key[j]])[0]).value]);
                                                }
                                                if (!appinfo.ff.Equals(interfaceid1))
                                                {
                                                    frmMain form = new frmMain(interfaceid1, hashParameter);
                                                    form.ShowDialog();
                                                    System.Collections.Hashtable hash_value = new System.Collections.Hashtable();
                                                    if (form.hashControlValueForIndexForm.Count > 0)
                                                    {
                                                        hash_value = form.hashControlValueForIndexForm;
                                                    }
                                                    form.Dispose();
                                                    loadAppData(this.select);
                                                    if (hash_value.Count > 0)
                                                    {
                                                        Graphics g = this.CreateGraphics();
                                                        obdato.LoadXmlParse.SetDefValues(hash_value, g, this.Font, panel3.Controls);
                                                    }
                                                }
                                                else
                                                {
                                                    loadAppData(this.select);
                                                    if (hashParameter.Count > 0)
                                                    {
                                                        Graphics g = this.CreateGraphics();
                                                        obdato.LoadXmlParse.SetDefValues(hashParameter, g, this.Font, panel3.Controls);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("11"))
                                {
                                    continue;
                                }
                                else if (_action[i].Equals("15"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "TEL", hashValue, parameterType.First);
                                        if (dh != "")
                                        {
                                            CActions.CallPhone(dh);
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("16"))
                                {
                                    try
                                    {
                                        string fn = GetActionParameter(_ac, "N", hashValue, parameterType.First);
                                        string jc = GetActionParameter(_ac, "TIL", hashValue, parameterType.First);
                                        string bm = GetActionParameter(_ac, "DIV", hashValue, parameterType.First);
                                        string zw = GetActionParameter(_ac, "COR", hashValue, parameterType.First);
                                        string gzdz = GetActionParameter(_ac, "ADR", hashValue, parameterType.First);
                                        string yzbm = GetActionParameter(_ac, "ZIP", hashValue, parameterType.First);
                                        string sjhm = GetActionParameter(_ac, "TEL", hashValue, parameterType.All);
                                        string yddh = GetActionParameter(_ac, "M", hashValue, parameterType.All);
                                        string hm = GetActionParameter(_ac, "FAX", hashValue, parameterType.All);
                                        string mail = GetActionParameter(_ac, "EM", hashValue, parameterType.All);
                                        string wz = GetActionParameter(_ac, "URL", hashValue, parameterType.First);
                                        CActions.SaveContact(fn, jc, bm, zw, gzdz, yzbm, sjhm, yddh, hm, mail, wz);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("17"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "SM", hashValue, parameterType.All);
                                        string nr = GetActionParameter(_ac, "TXT", hashValue, parameterType.All);
                                        CActions.SendSMS(dh, nr);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("18"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "SM", hashValue, parameterType.All);
                                        string fdh = "";
                                        string nr = GetActionParameter(_ac, "TXT", hashValue, parameterType.All);
                                        CActions.SaveSmsToDraft(dh, fdh, nr, 1);
                                        System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                                    }
                                    catch (System.Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("19"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "TO", hashValue, parameterType.All);
                                        string tm = GetActionParameter(_ac, "SUB", hashValue, parameterType.First);
                                        string nr = GetActionParameter(_ac, "TXT", hashValue, parameterType.All);
                                        string dztm = "";
                                        CActions.SendEMail(dztm, tm, nr, dh);
                                    }
                                    catch (System.Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show("发送邮件失败!");
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("20"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "TO", hashValue, parameterType.All);
                                        string tm = GetActionParameter(_ac, "SUB", hashValue, parameterType.First);
                                        string nr = GetActionParameter(_ac, "TXT", hashValue, parameterType.All);
                                        using (Microsoft.WindowsMobile.PocketOutlook.OutlookSession outLooK = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession())
                                        {
                                            CActions.SaveEmailtodraft(((Microsoft.WindowsMobile.PocketOutlook.Account)outLooK.EmailAccounts[0]).Name, dh, tm, nr);
                                        }
                                        System.Windows.Forms.MessageBox.Show("成功保存至草稿箱!");
                                    }
                                    catch (System.Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show("保存至草稿箱失败!");
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("21"))
                                {
                                    try
                                    {
                                        string dh = GetActionParameter(_ac, "TO", hashValue, parameterType.All);
                                        string tm = GetActionParameter(_ac, "SUB", hashValue, parameterType.First);
                                        string nr = GetActionParameter(_ac, "TXT", hashValue, parameterType.All);
                                        CActions.SendMMS(dh, tm, nr);
                                    }
                                    catch (System.Exception)
                                    {
                                        System.Windows.Forms.MessageBox.Show("彩信发送失败!");
                                    }
                                    continue;
                                }

                                else if (_action[i].Equals("22"))
                                {
                                    try
                                    {
                                        // Same query building as frmOther's bookmark step, with
                                        // values taken from hashValue.
                                        string sub = GetActionParameter(_ac, "SUB", hashValue, parameterType.First);
                                        string dz = GetActionParameter(_ac, "dz", hashValue, parameterType.First).Trim();
                                        System.Collections.ArrayList zdm = new System.Collections.ArrayList(_ac.hashParameter.Keys);
                                        string canshu = "ver=" + GetIMEI.GetIMEINumber();
                                        for (int k = 0; k < zdm.Count; k++)
                                        {
                                            if (canshu.Equals(""))
                                            {
                                                if ((string)zdm[k] != "SUB" && (string)zdm[k] != "sub" && (string)zdm[k] != "dz")
                                                {
                                                    canshu = canshu + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(_ac, ((string)zdm[k]), hashValue, parameterType.First));
                                                }
                                            }
                                            else
                                            {
                                                if ((string)zdm[k] != "SUB" && (string)zdm[k] != "sub" && (string)zdm[k] != "dz")
                                                {
                                                    canshu = canshu + "&" + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(_ac, ((string)zdm[k]), hashValue, parameterType.First));
                                                }
                                            }
                                        }
                                        if (dz.Equals(""))
                                        {
                                            System.Windows.Forms.MessageBox.Show("网址不能为空");
                                            return;
                                        }
                                        else
                                        {
                                            if (canshu != "")
                                            {
                                                if (dz.IndexOf("?") > 0)
                                                {
                                                    dz = dz + "&";
                                                }
                                                else
                                                {
                                                    dz = dz + "?";
                                                }
                                                dz = dz + canshu;
                                            }
                                        }
                                        System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show("名称: " + sub + "\n网址: " + dz, "存为书签", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.None, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                                        if (result == System.Windows.Forms.DialogResult.OK)
                                        {
                                            CActions.KeepURL(sub, dz);
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else if (_action[i].Equals("23") || _action[i].Equals("1"))
                                {
                                    try
                                    {
                                        // Same as frmOther's address step, with values taken from
                                        // hashValue and no validation of the page.
                                        string dz = GetActionParameter(_ac, "dz", hashValue, parameterType.First).Trim();
                                        System.Collections.ArrayList zdm = new System.Collections.ArrayList(_ac.hashParameter.Keys);
                                        string canshu = "ver=" + GetIMEI.GetIMEINumber();
                                        bool bl = true;

                                        bool blope = true;
                                        if (blope)
                                        {
                                            for (int k = 0; k < zdm.Count; k++)
                                            {
                                                if ((string)zdm[k] != "dz" && (string)zdm[k] != "brw")
                                                {
                                                    if (!canshu.Equals(""))
                                                    {
                                                        canshu = canshu + "&";
                                                    }
                                                    canshu = canshu + (string)zdm[k] + "=" + CActions.URLEncoding(GetActionParameter(_ac, ((string)zdm[k]), hashValue, parameterType.First));
                                                }
                                                // Both overloads return brw as its raw string, so
                                                // the flag is the same whichever one reads it.
                                                if ((string)zdm[k] == "brw" && CActions.URLEncoding(GetActionParameter(_ac, ((string)zdm[k]), parameterType.First)).Equals("1"))
                                                {
                                                    bl = false;
                                                }
                                            }
                                            if (dz.Equals(""))
                                            {
                                                System.Windows.Forms.MessageBox.Show("网址不能为空");
                                                return;
                                            }
                                            else
                                            {
                                                if (canshu != "")
                                                {
                                                    if (dz.IndexOf("?") > 0)
                                                    {
                                                        dz = dz + "&";
                                                    }
                                                    else
                                                    {
                                                        dz = dz + "?";
                                                    }
                                                    dz = dz + canshu;
                                                }
                                            }

                                            if (bl)
                                            {
                                                LoadInterface(dz);
                                            }
                                            else
                                            {
                                                CActions.OpenIE(dz);
                                            }
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    continue;
                                }
                                else
                                {
                                    System.Windows.Forms.MessageBox.Show("文件错误");
                                }
                            }
                        }

                        #endregion

                    }
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Moves every page control except the scrollbar by 20 pixels per step of change. Example:
        /// a value going from 2 to 5 moves the controls 60 pixels up, and from 5 to 2 moves them 60
        /// down.
        /// </summary>
        private void vScrollBar1_ValueChanged(object sender, EventArgs e)
        {
            foreach (Control cnt in panel3.Controls)
            {
                if (!(cnt is System.Windows.Forms.ScrollBar))
                {
                    cnt.Top = cnt.Top - (this.vScrollBar1.Value - this.iCurrScrollValue) * 20;
                }
            }

            this.iCurrScrollValue = this.vScrollBar1.Value;
        }

        /// <summary>
        /// Shows a CodeHistory dialog for the current app's start page, given its tc; errors are
        /// ignored.
        /// </summary>
        private void frmHistory(object sender, System.EventArgs e)
        {
            try
            {
                appinfo appinfo = (obdato.appinfo)pageclass.hashapp[pageclass.appinfoid];
                interfaceinfo intface = (interfaceinfo)appinfo.hashfaceinfo[appinfo.ff];
                CodeHistory ch = new CodeHistory(intface.tc);
                ch.ShowDialog();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the previous page of list rows: for each _ListView in panel3 it lowers iPageNo,
        /// clears rows and images, and re-adds items from (page - 1) * size up to page * size.
        /// Example: size 5, going from page 3 to 2 shows items 5 to 9. Previous is disabled on page
        /// 1, and Next is enabled.
        /// </summary>
        private void menuItemPro_Click(object sender, EventArgs e)
        {
            if (this.iPageNo > 1)
            {

                for (int i = 0; i < this.panel3.Controls.Count; i++)
                {
                    switch (this.panel3.Controls[i].GetType().Name)
                    {
                        case "_ListView":
                            _ListView list = (_ListView)this.panel3.Controls[i];
                            list.Items.Clear();
                            this.iPageNo--;
                            list.__PageNo = this.iPageNo;
                            int begin = this.iPageNo - 1;
                            // The page size comes from the last list box built, which int.Parse
                            // needs to be a numeric string.
                            int pageSize = int.Parse(this.listbox.page);
                            int imgcount = 0;
                            this.imglist.Images.Clear();
                            for (int j = 0; j < this.listbox.items.Count; j++)
                            {
                                if (j >= pageSize * begin && j < pageSize * this.iPageNo)
                                {
                                    item item = (obdato.item)this.listbox.items[j];
                                    System.Collections.ArrayList columns = item.column;
                                    System.Windows.Forms.ListViewItem lvitem = new System.Windows.Forms.ListViewItem();
                                    for (int k = 0; k < this.listbox.columns.Count; k++)
                                    {
                                        column column = GetlistColumn((column)this.listbox.columns[k], columns);
                                        if (k == 0)
                                        {
                                            if (column.pic.Length > 0)
                                            {
                                                //列表index
                                                //HTTP处理
                                                if (column.pic.ToLower().StartsWith("http://"))
                                                {
                                                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(column.pic);
                                                    req.KeepAlive = false;
                                                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                    Stream stream = res.GetResponseStream();
                                                    Bitmap bmpNew = new System.Drawing.Bitmap(stream);
                                                    this.imglist.Images.Add(bmpNew);
                                                    res.Close();
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                                else if (File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic))
                                                {
                                                    Bitmap bmpNew = new System.Drawing.Bitmap(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic);
                                                    this.imglist.Images.Add(bmpNew);
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                            }
                                            lvitem.Text = column.mc;
                                        }
                                        else
                                        {
                                            lvitem.SubItems.Add(column.mc);
                                        }
                                    }
                                    list.Items.Add(lvitem);
                                }
                            }
                            if (this.iPageNo == 1)
                            {
                                this.menuItemPro.Enabled = false;
                            }
                            this.menuItemNext.Enabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the next page. The page count is the item count divided by the page size, rounded
        /// up: 12 items at 5 per page give 3. begin takes the page number before the increment, so
        /// items from begin * size up to page * size are shown: from page 1, items 5 to 9; from
        /// page 2, items 10 and 11. Next is disabled on the last page, and Previous is enabled.
        /// </summary>
        private void menuItemNext_Click(object sender, EventArgs e)
        {
            int pageSize = int.Parse(this.listbox.page);
            int pageCount = this.listbox.items.Count % pageSize == 0 ? this.listbox.items.Count / pageSize : this.listbox.items.Count / pageSize + 1;
            if (pageCount > iPageNo)
            {
                for (int i = 0; i < this.panel3.Controls.Count; i++)
                {
                    switch (this.panel3.Controls[i].GetType().Name)
                    {
                        case "_ListView":
                            _ListView list = (_ListView)this.panel3.Controls[i];
                            list.Items.Clear();
                            int begin = this.iPageNo++;
                            list.__PageNo = this.iPageNo;
                            int imgcount = 0;
                            this.imglist.Images.Clear();
                            for (int j = 0; j < this.listbox.items.Count; j++)
                            {
                                if (j < pageSize * this.iPageNo && j >= pageSize * begin)
                                {
                                    item item = (obdato.item)this.listbox.items[j];
                                    System.Collections.ArrayList columns = item.column;
                                    System.Windows.Forms.ListViewItem lvitem = new System.Windows.Forms.ListViewItem();
                                    for (int k = 0; k < this.listbox.columns.Count; k++)
                                    {
                                        column column = GetlistColumn((column)this.listbox.columns[k], columns);
                                        if (k == 0)
                                        {
                                            if (column.pic.Length > 0)
                                            {
                                                //列表index
                                                if (column.pic.ToLower().StartsWith("http://"))
                                                {
                                                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(column.pic);
                                                    req.KeepAlive = false;
                                                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                                                    Stream stream = res.GetResponseStream();
                                                    Bitmap bmpNew = new System.Drawing.Bitmap(stream);
                                                    this.imglist.Images.Add(bmpNew);
                                                    res.Close();
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                                else if (File.Exists(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic))
                                                {
                                                    Bitmap bmpNew = new System.Drawing.Bitmap(obdato.pageclass.filepath + Path.DirectorySeparatorChar + column.pic);
                                                    this.imglist.Images.Add(bmpNew);
                                                    lvitem.ImageIndex = imgcount++;
                                                }
                                            }
                                            lvitem.Text = column.mc;
                                        }
                                        else
                                        {
                                            lvitem.SubItems.Add(column.mc);
                                        }
                                    }
                                    list.Items.Add(lvitem);
                                }
                            }
                            if (pageCount == iPageNo)
                            {
                                this.menuItemNext.Enabled = false;
                            }
                            this.menuItemPro.Enabled = true;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Downloads new data through CFileOperation.DownLoadNewXml and shows it in frmMain.
        /// appinfoid is blanked first so that a choice made in the dialog can be detected; if none
        /// was made, the old id is restored. The whole form reloads only when the app id or
        /// pageclass.filepath changed.
        /// </summary>
        private void menuItemDownLoad_Click(object sender, EventArgs e)
        {
            string _appid = pageclass.appinfoid;
            string path = pageclass.filepath;
            obdato.pageclass.appinfoid = "";
            this.intface = obdato.CFileOperation.DownLoadNewXml();
            frmMain form = new frmMain(this.intface);
            form.ShowDialog();
            form.Dispose();
            if (obdato.pageclass.appinfoid.Length == 0)
            {
                obdato.pageclass.appinfoid = _appid;
            }
            if (!pageclass.appinfoid.Equals(_appid) || !pageclass.filepath.Equals(path))
            {
                frmIndex_Load(null, null);
            }
        }

        /// <summary>
        /// Lets the user pick other data through frmMain with the interface from CheckConfigInfo,
        /// then clears pageclass and always reloads the form.
        /// </summary>
        private void menuItemCompanyList_Click(object sender, EventArgs e)
        {
            pageclass.appinfoid = "";
            interfaceinfo intface = obdato.CFileOperation.CheckConfigInfo();

            frmMain form = new frmMain(intface);
            form.ShowDialog();
            form.Dispose();
            ClearPageclass();
            frmIndex_Load(null, null);
        }

        /// <summary>
        /// Checks for an update and, when CheckUpdate returns an address, opens it in iexplore.exe
        /// after CActions.GetVerURL; an exception there shows a no-network message.
        /// </summary>
        private void menuItemLevelUp_Click(object sender, EventArgs e)
        {
            string strUrl = "";
            bool boolExist = CheckUpdate(out strUrl);
            if (boolExist)
            {
                try
                {
                    strUrl = CActions.GetVerURL(strUrl);
                    CreateProcess("iexplore.exe", strUrl, System.IntPtr.Zero, System.IntPtr.Zero, 0, 0, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero, System.IntPtr.Zero);
                }
                catch
                {
                    System.Windows.Forms.MessageBox.Show("不能连接网络");
                }
            }
        }


        private bool CheckUpdate(out string strUrl)
        {
            strUrl = "";
            string xmlFileName = "http://update.example/project/MobileBarCode/update.jsp?os=windowsmobile&ot=plain&ver=" + GetIMEI.GetIMEINumber() + "_" + obdato.pageclass.CurrVersion;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(xmlFileName);
            req.KeepAlive = false;
            try
            {
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                System.Text.Encoding code = System.Text.Encoding.UTF8;
                Stream stream = res.GetResponseStream();
                StreamReader SR = new StreamReader(stream, code);
                string exist = SR.ReadLine();
                string LastVersion = SR.ReadLine();
                string url = SR.ReadLine();
                res.Close();
                if (!exist.StartsWith("exist"))
                {
                    req = (HttpWebRequest)WebRequest.Create(xmlFileName);
                    res = (HttpWebResponse)req.GetResponse();
                    stream = res.GetResponseStream();
                    SR = new StreamReader(stream, code);
                    exist = SR.ReadLine();
                    LastVersion = SR.ReadLine();
                    url = SR.ReadLine();
                    res.Close();
                }

                if (exist.Replace("exist=", "").Trim().Equals("1"))
                {
                    if (!LastVersion.Replace("lastversion=", "").Equals(obdato.pageclass.CurrVersion))
                    {
                        if (url.Length > 0)
                        {
                            strUrl = url.Replace("url=http://", "");
                            return true;
                        }
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("已经是最新版本", "信息提示");
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("访问网络出现问题,无法取得更新信息", "信息提示");
                return false;
            }
            return false;
        }

        /// <summary>
        /// Shows the settings dialog modally; exceptions are ignored.
        /// </summary>
        private void menuItemSet_Click(object sender, EventArgs e)
        {
            try
            {
                FormSet form = new FormSet();
                form.ShowDialog();
                form.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the about dialog modally; exceptions are ignored.
        /// </summary>
        private void menuItemAbout_Click(object sender, EventArgs e)
        {
            try
            {
                FormAbout form = new FormAbout();
                form.ShowDialog();
                form.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Windows CE CreateProcess from CoreDll.DLL, used to start iexplore.exe with an address as
        /// its command line. Every attribute, environment and info pointer is passed as null, and
        /// no flags are set; the callers do not check the return value.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine, System.IntPtr lpProcessAttributes,
            System.IntPtr lpThreadAttributes, int boolInheritHandles, int dwCreationFlags, System.IntPtr lpEnvironment,
            System.IntPtr lpszCurrentDir, System.IntPtr si, System.IntPtr pi);



        /// <summary>
        /// Empties the shared app data so the next parse or selection starts clean: the ids are
        /// blanked and hashapp and listapp are cleared. SetXmlLoad calls it before every parse, and
        /// the company switch calls it after its dialog.
        /// </summary>
        private void ClearPageclass()
        {
            pageclass.appinfoid = "";
            pageclass.company_id = "";
            pageclass.hashapp.Clear();
            pageclass.listapp.Clear();
        }
    }
}
