/*
 * Declares mostly passive data classes: each element class derives from objectclass, keeps its
 * settings in fields or property-backed fields given defaults by its constructor, and answers
 * packXML with an empty string. Several elements carry their own action, whose parameter table
 * starts empty, and a Hashtable of submitted values, while datainfo indexes appinfo and
 * interfaceinfo objects by their id. GZIP is the one class with real logic: inflate parses a gzip
 * header, sizes its output from the trailer, then decodes DEFLATE blocks through static bit-reader
 * state shared by readBits, readCode, decodeCodeLengths and createHuffmanTree. _ListView extends
 * the Windows Forms ListView with paging fields and a listbox.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsMobile.PocketOutlook;

namespace obdato
{
	/// <summary>
	/// The constructor clears the inherited up to 0, whereas objectclass starts it at 1, and sets
	/// vs to 1 with every other field at zero or empty.
	/// </summary>
	public class label:objectclass
	{
		private int ib;//是否加粗
		public int b
		{
			get{return ib;}
			set{ib = value;}
		}
		
		private string strmc;//内容
		public string mc
		{
			get{return strmc;}
			set{strmc = value;}
		}
		
		private int istrs;//字体大小
		public int s
		{
			get{return istrs;}
			set{istrs = value;}
		}
		
		private string strstyle;//颜色
		public string style
		{
			get{return strstyle;}
			set{strstyle = value;}
		}
		
		private int ivs;//是否垂直
		public int vs
		{
			get{return ivs;}
			set{ivs = value;}
		}
		
		private int ihsep;//垂直方向间距
		public int hsep
		{
			get{return ihsep;}
			set{ihsep = value;}
		}
		
		private int ipos;//多label
		public int pos
		{
			get{return ipos;}
			set{ipos = value;}
		}

		private int isep;
		public int sep
		{
			get{return isep;}
			set{isep = value;}
		}


		public label()
		{
			this.up=0;
			this.ib = 0;
			this.mc = "";
			this.istrs = 0;
			this.strstyle = "";
			this.vs = 1;
			this.hsep = 0;
			this.pos = 0;
			this.isep = 0;
		}

		/// <summary>
		/// Ignores value and returns an empty string; every element class in this file does the
		/// same, so none of them produces XML here.
		/// </summary>
		public override string packXML(string value)
		{
			return "";
		}
	}

	/// <summary>
	/// Adds one string, dz, which starts empty; position and size come from objectclass.
	/// </summary>
	public class pic:objectclass
	{
		private string strdz;//url
		public string dz
		{
			get{return strdz;}
			set{strdz = value;}
		}

		public pic()
		{
			this.dz = "";
		}

		public override string packXML(string value)
		{
			return "";
		}
	}

	/// <summary>
	/// A new link starts with check "0", style "1", an empty controlid table and its own action, so
	/// callers can add entries at once without null checks.
	/// </summary>
	public class link:objectclass
	{
		private int ibr;//是否换行
		public int br
		{
			get{return ibr;}
			set{ibr = value;}
		}
		
		private string strmc;//显示值
		public string mc
		{
			get{return strmc;}
			set{strmc = value;}
		}
		
		private int istrs;//字体大小
		public int s
		{
			get{return istrs;}
			set{istrs=value;}
		}
		
		private string strstyle;//下划线否
		public string style
		{
			get{return strstyle;}
			set{strstyle=value;}
		}
		
		private string strdz;//url
		public string dz
		{
			get{return strdz;}
			set{strdz = value;}
		}
		
		private string strfaceid;//跳转id=faceid
		public string faceid
		{
			get{return strfaceid;}
			set{strfaceid=value;}
		}
		
		private string strcheck;//是否点击变色
		public string check
		{
			get{return strcheck;}
			set{strcheck = value;}
		}
		
		private Hashtable listcontrolid;//提交的变量
		public Hashtable controlid
		{
			get{return listcontrolid;}
			set{listcontrolid = value;}
		}
		
		public action ac; 

		public link()
		{
			this.check = "0";
			this.br = 0;
			this.mc = "";
			this.istrs = 0;
			this.strstyle = "1";
			this.dz = "";
			this.faceid = "";
			this.controlid = new Hashtable();
			this.ac = new action();
		}

		public override string packXML(string value)
		{
			return "";
		}
	}
	
	/// <summary>
	/// Unlike the other elements, most string settings here start as null rather than empty, and
	/// menu starts null, so readers must test for null; only mc, dz, faceid, controlid, ac and
	/// listComboBoxContent are ready for use after construction.
	/// </summary>
	public class combobox:objectclass
	{
		private string strFontSize;//字体大小
		public string FontSize
		{
			get{return strFontSize;}
			set{strFontSize=value;}
		}

		private string strFontColor;//字体颜色
		public string FontColor
		{
			get{return strFontColor;}
			set{strFontColor=value;}
		}

		private string strFontStyle;//字体风格
		public string FontStyle
		{
			get{return strFontStyle;}
			set{strFontStyle=value;}
		}

		private string strLineWidth;//边线宽度
		public string LineWidth
		{
			get{return strLineWidth;}
			set{strLineWidth = value;}
		}
		
		private string strLineColor;//边线颜色
		public string LineColor
		{
			get{return strLineColor;}
			set{strLineColor=value;}
		}

		private string strFocusedLineWidth;//聚焦时边线宽度
		public string FocusedLineWidth
		{
			get{return strFocusedLineWidth;}
			set{strFocusedLineWidth = value;}
		}
		
		private string strFocusedLineColor;//聚焦时边线颜色
		public string FocusedLineColor
		{
			get{return strFocusedLineColor;}
			set{strFocusedLineColor=value;}
		}

		/// <summary>
		/// An untyped ArrayList, so entries must be cast when read back.
		/// </summary>
		public ArrayList listComboBoxContent;//内容list

		private int ibr;//是否换行
		public int br
		{
			get{return ibr;}
			set{ibr = value;}
		}
		
		private string strmc;//显示值
		public string mc
		{
			get{return strmc;}
			set{strmc = value;}
		}

		private string strdz;//url
		public string dz
		{
			get{return strdz;}
			set{strdz = value;}
		}
		
		private string strfaceid;//跳转id=faceid
		public string faceid
		{
			get{return strfaceid;}
			set{strfaceid=value;}
		}

		private Hashtable listcontrolid;//提交的变量
		public Hashtable controlid
		{
			get{return listcontrolid;}
			set{listcontrolid = value;}
		}
		public action ac; 

		private string strdefvalue;//默认值
		public string defvalue
		{
			get{return strdefvalue;}
			set{strdefvalue = value;}
		}


		public string hide;

		public string name;

		/// <summary>
		/// pos and sep are strings here, while label holds its pos and sep as ints.
		/// </summary>
		public string pos;

		public string sep;

		public menu menu;

		public combobox()
		{
			this.br = 0;
			this.mc = "";
			this.dz = "";
			this.faceid = "";
			this.controlid = new Hashtable();
			this.ac = new action();
			this.strdefvalue = null;
			this.strLineWidth=null;
			this.strLineColor=null;
			this.strFocusedLineWidth=null;
			this.strFocusedLineColor=null;
			this.strFontSize=null;
			this.strFontColor=null;
			this.strFontStyle=null;
			this.hide=null;
			this.pos = null;
			this.sep = null;
			this.menu = null;
			this.listComboBoxContent = new ArrayList();
		}
		
		public override string packXML(string value)
		{
			return "";
		}
		

	}

	/// <summary>
	/// Two public strings with no initialisation, so both start null; being internal, it is visible
	/// only inside this assembly.
	/// </summary>
	internal class  ComboBoxContent
	{
		public string strID;
		public string strValue;

		public ComboBoxContent()
		{
		}
	}

	/// <summary>
	/// 单选按钮
	/// </summary>
	public class btn:objectclass
	{
		private int ibr;//是否换行
		public int br
		{
			get{return ibr;}
			set{ibr = value;}
		}
		
		private string strmc;//显示值
		public string mc
		{
			get{return strmc;}
			set{strmc = value;}
		}
		
		private string strdz;//url
		public string dz
		{
			get{return strdz;}
			set{strdz = value;}
		}
		
		private string strfaceid;//跳转id=faceid
		public string faceid
		{
			get{return strfaceid;}
			set{strfaceid=value;}
		}
		
		private string strcheck;//是否点击变色
		public string check
		{
			get{return strcheck;}
			set{strcheck= value;}
		}
		
		private Hashtable listcontrolid;//提交的变量
		public Hashtable controlid
		{
			get{return listcontrolid;}
			set{listcontrolid = value;}
		}
		public action ac; 

		/// <summary>
		/// Set up like link, with check "0" and its own empty controlid and action, but without
		/// size or style fields.
		/// </summary>
		public btn()
		{
			this.check = "0";
			this.br = 0;
			this.mc = "";
			this.dz = "";
			this.faceid = "";
			this.controlid = new Hashtable();
			this.ac = new action();
		}
		
		public override string packXML(string value)
		{
			return "";
		}
	}
	

	public class menubutton: objectclass
	{
		private int ibr;
		private string strmc;
		private string strfaceid;
		private string strdz;
		private string strac;
		public action ac;
		private Hashtable listcontrolid;
		public int br
		{
			get{return ibr;}
			set{ibr=value;}
		}
		
		public string mc
		{
			get{return strmc;}
			set{strmc=value;}
		}
		
		public string faceid
		{
			get{return strfaceid;}
			set{strfaceid=value;}
		}
		
		public string dz
		{
			get{return strdz;}
			set{strdz=value;}
		}

		public Hashtable controlid
		{
			get{return listcontrolid;}
			set{listcontrolid = value;}
		}

		/// <summary>
		/// mc is not set here and starts null, while faceid and dz start empty; each button gets
		/// its own action and controlid table.
		/// </summary>
		public menubutton()
		{
			this.br = 0;
			this.faceid = "";
			this.dz = "";
			this.ac = new action();
			this.controlid = new Hashtable();
		}

		public override string packXML(string value)
		{
			return "";
		}
	}
	public class menu : objectclass
	{
		public const int left = 0;//返回文字为左侧
		public const int right = 1;//返回文字为右侧
		private int iLR;
		public int LR
		{
			get{return iLR;}
			set{iLR=value;}
		}
		private ArrayList lbutton; //菜单
		public ArrayList listlbutton
		{
			get{return lbutton;}
			set{lbutton=value;}
		}
		/// <summary>
		/// Stores the argument in LR without comparing it to left or right, so any int is kept.
		/// </summary>
		public menu (int _leftOrRight)
		{
			LR = _leftOrRight;
			lbutton = new ArrayList();
		}

		/// <summary>
		/// Appends to the current list with no check for duplicates or null entries; if listlbutton
		/// has been set to null, this throws NullReferenceException.
		/// </summary>
		public void addMenuButton(menubutton _m)
		{
			lbutton.Add(_m);
		}

		public override string packXML(string value)
		{
			return "";
		}


	}

	/// <summary>
	/// 用来接收用户输入的元素的抽象类
	/// </summary>
	public class edit:objectclass
	{
		private string strcheckrules;//校验
		public string checkrules
		{
			get{return strcheckrules;}
			set{strcheckrules=value;}
		}
		
		private string strerr;//错误提示
		public string err
		{
			get{return strerr;}
			set{strerr=value;}
		}
		
		private string strname;//字段名
		public string name
		{
			get{return strname;}
			set{strname=value;}
		}
		
		private int ibt;//某种样式
		public int bt
		{
			get{return ibt;}
			set{ibt=value;}
		}
		
		private string strdefvalue;//初始值
		public string defvalue
		{
			get{return strdefvalue;}
			set{strdefvalue=value;}
		}
		private label llabel;//title标签
		public label ilabel
		{
			get{return llabel;}
			set{llabel=value;}
		}
		
		private menu mmenu;//菜单
		public menu imenu
		{
			get{return mmenu;}
			set{mmenu=value;}
		}

		/// <summary>
		/// imenu and ilabel start null and stay so until assigned; the string fields start empty
		/// and bt at 0.
		/// </summary>
		public edit()
		{
			this.mmenu = null;
			this.ilabel = null;
			this.name = "";
			this.checkrules = "";
			this.err = "";
			this.bt = 0;
			this.defvalue = "";
		}

		public override string packXML(string value)
		{
			return "";
		}
	}

	/// <summary>
	/// 用来接受选择框 的抽象类
	/// </summary>
	public class cbtn:objectclass
	{
		private int ihs;//水平还是垂直
		public int hs
		{
			get{return ihs;}
			set{ihs=value;}
		}
		
		/// <summary>
		/// Here mc is a single string, whereas rbtn keeps mc as an ArrayList, so code handling both
		/// must treat them differently.
		/// </summary>
		private string listmc;//显示数组
		public string mc
		{
			get{return listmc;}
			set{listmc=value;}
		}
		
		private string strdefvalue;//预选值
		public string defvalue
		{
			get{return strdefvalue;}
			set{strdefvalue=value;}
		}

		public cbtn()
		{
			this.hs = 0;
			this.mc = "";
			this.defvalue = "";
		}

		public override string packXML(string value)
		{
			return "";
		}
	}
	
	/// <summary>
	/// 用来接受单选框的抽象类
	/// </summary>
	public class rbtn : objectclass
	{
		private int ihs;//水平还是垂直
		public int hs
		{
			get{return ihs;}
			set{ihs=value;}
		}
		
		private ArrayList listmc;//显示数组
		public ArrayList mc
		{
			get{return listmc;}
			set{listmc=value;}
		}
		
		private string strdefvalue;//预选值
		public string defvalue
		{
			get{return strdefvalue;}
			set{strdefvalue=value;}
		}


		public rbtn()
		{
			this.hs = 0;
			this.mc = new ArrayList();
			this.defvalue = "";
		}

		public override string packXML(string value)
		{
			return "";
		}



	}
	
	public class appinfo
	{
		private string strtitle;
		public string title
		{
			get{return strtitle;}
			set{strtitle=value;}
		} 

		private string strmc;
		public string mc
		{
			get{return strmc;}
			set{strmc=value;}
		} 

		private string strid;
		public string id
		{
			get{return strid;}
			set{strid=value;}
		} 
		
		private string strurl;
		public string url
		{
			get{return strurl;}
			set{strurl=value;}
		}

		private string strpic;
		public string pic
		{
			get{return strpic;}
			set{strpic=value;}
		}

		private string strtab;
		public string tab
		{
			get{return strtab;}
			set{strtab=value;}
		}

		private string strhelp;
		public string help
		{
			get{return strhelp;}
			set{strhelp=value;}
		}

		private string strff;
		public string ff
		{
			get{return strff;}
			set{strff=value;}
		}

		private Hashtable hashintfaceinfo;//本地存储的界面信息
		public Hashtable hashfaceinfo
		{
			get{return hashintfaceinfo;}
			set{hashintfaceinfo=value;}
		}
		
		private Hashtable hashrule;
		public Hashtable rule
		{
			get{return hashrule;}
			set{hashrule=value;}
		}
		
		public appinfo()
		{
			this.title = "";
			this.mc = "";
			this.id = "";
			this.url = "";
			this.pic = "";
			this.tab = "";
			this.help = "";
			this.ff = "";
			this.hashfaceinfo = new Hashtable();
			this.rule = new Hashtable();			
		}

		/// <summary>
		/// Stores the arguments as given, nulls included, but always creates fresh hashfaceinfo and
		/// rule tables, so those are never shared between instances.
		/// </summary>
		public appinfo(string _title,string _mc,string _id,string _url,string _pic,string _tab,string _help,string _ff)
		{
			title =_title;
			mc =_mc;
			id =_id;
			url =_url;
			tab = _tab;
			help = _help;
			ff = _ff;
			pic = _pic;
			hashfaceinfo = new Hashtable();
			rule = new Hashtable();
		}
		
		/// <summary>
		/// Does not read sDir; it returns a new appinfo with every string empty and both tables
		/// empty.
		/// </summary>
		public static appinfo loadApp(string sDir)
		{
			return new appinfo();
		}

	}
	
	public class datainfo
	{
		private Hashtable hashApp;
		/// <summary>
		/// 应用信息--key为应用id
		/// </summary>
		public Hashtable hApp
		{
			get{return hashApp;}
			set{hashApp=value;}
		}
		
		private Hashtable hashFace;
		/// <summary>
		/// 本地应用界面缓冲--key为界面id
		/// </summary>
		public Hashtable hFace
		{
			get{return hashFace;}
			set{hashFace=value;}
		}

		/// <summary>
		/// 构造
		/// </summary>
		public datainfo()
		{
			this.hApp = new Hashtable();
			this.hFace = new Hashtable();
		}

		/// <summary>
		/// Keys the table by _pApp.id; Hashtable.Add throws ArgumentException if that id is already
		/// present and ArgumentNullException if it is null, so each id can be added once.
		/// </summary>
		public void addApp(appinfo _pApp)
		{
			hApp.Add(_pApp.id,_pApp);
		}
		
		/// <summary>
		/// Same rule as addApp, keyed by the id field of the interfaceinfo.
		/// </summary>
		public void addFace(interfaceinfo _pFace)
		{
			hFace.Add(_pFace.id,_pFace);
		}

	}

	public class interfaceinfo
	{

		public ArrayList vbItemList;
		public int hsep;
		public int xsep;

		/// <summary>
		/// facevalue ---{id+":"+value}
		/// </summary>
		public Hashtable hFaceValue;

		public string id = "";
		public string bc="";
		public string ruleid = "";
		public string sb="0";
		public string al = "";
		public string faceid="";
		public string type="0";
		public string dz="";
		public string tc="";
		public string help="";
		public action ac = new action();

		/// <summary>
		/// The type string picks the layout: for "3" it sets al to "1" and leaves vbItemList null;
		/// for any other value vbItemList is created and al stays empty. hFaceValue is created
		/// either way, and a null argument makes type.Equals throw NullReferenceException.
		/// </summary>
		public interfaceinfo(string _faceType)
		{

			type=_faceType;
	
			if(type.Equals("3"))
			{
				this.hFaceValue = new Hashtable();
				this.al = "1";
			}
			else
			{
				this.hFaceValue = new Hashtable();
				this.vbItemList = new ArrayList();
			}
		}
		
		/// <summary>
		/// Ignores filename and faceid and passes an empty type, so the result takes the non-"3"
		/// branch with an empty vbItemList.
		/// </summary>
		public static interfaceinfo interfaceFromFile(string filename,string faceid)
		{
			string type="";
			return new interfaceinfo(type);
		}

		/// <summary>
		/// Ignores xml; the result is the same empty non-"3" interfaceinfo as interfaceFromFile.
		/// </summary>
		public static interfaceinfo interfaceFromXML(string xml)
		{
			return new interfaceinfo("");
		}
	}
	
	public class rule
	{
		private string strid;
		public string id
		{
			get{return strid;}
			set{strid=value;}
		}

		private int itype;//html("0") , jsp("1") , servlet("2")
		public int type
		{
			get{return itype;}
			set{itype=value;}
		}
		
		private ArrayList strh;
		public ArrayList h
		{
			get{return strh;}
			set{strh=value;}
		}
		
		private string strs;
		public string s
		{
			get{return strs;}
			set{strs=value;}
		}
		
		private Hashtable hashr;
		public Hashtable r
		{
			get{return hashr;}
			set{hashr=value;}
		}

		public ArrayList listRule;
		
		private string strt;
		public string t
		{
			get{return strt;}
			set{strt=value;}
		}

		public action ac;

		private string strfaceid;
		public string faceid
		{
			get{return strfaceid;}
			set{strfaceid=value;}
		}
		
		private string strdz;
		public string dz
		{
			get{return strdz;}
			set{strdz=value;}
		}

		private string strywid;
		public string ywid
		{
			get{return strywid;}
			set{strywid=value;}
		}

		private Hashtable hashControl;
		public Hashtable control
		{
			get{return hashControl;}
			set{hashControl=value;}
		}

		/// <summary>
		/// Every collection and the action are created here and strings start empty, so a new rule
		/// can be filled without null checks.
		/// </summary>
		public rule()
		{
			this.ywid = "";
			this.type = 0;
			this.h = new ArrayList();
			this.s = "";
			this.r = new Hashtable();
			this.listRule = new ArrayList();
			this.t = "";
			this.ac = new action();
			this.faceid = "";
			this.strdz = "";
			this.control = new Hashtable();
		}

	}

	public class listbox:objectclass
	{
		/// <summary>
		/// These fields hide the objectclass fields of the same names, and up is a string here
		/// rather than an int; code holding a listbox through an objectclass reference reads the
		/// base fields, not these.
		/// </summary>
		public string id="";  
		/// <summary>
		/// x and y start at -100 instead of the base default of 0.
		/// </summary>
		public int x=-100; 
		public int y=-100; 
		public int w=60;  
		public int h=20;  
		public string c1=""; 
		public string style="";  
		public string b="";  
		public string vs=""; 
		public string line="";  
		public string page=""; 
		public string up=""; 
		public string fcolor="";  
		/// <summary>
		/// Has no initialiser, so it starts at 0; isfull likewise starts false.
		/// </summary>
		public int s;       

		public action ac;
		public bool isfull;//为了用于更新的时候判定
		
		public ArrayList items;//listbox里的item的list
		public ArrayList columns;//listbox里的column的list

		/// <summary>
		/// Only ac, items and columns are created here; the field initialisers set everything else.
		/// </summary>
		public listbox()
		{
			this.ac = new action();
			this.items = new ArrayList();//listbox里的item的list
			this.columns = new ArrayList();//listbox里的column的list
		}
		public override string packXML(string value)
		{
			return "";
		}
	}
	public class column
	{
		public string id="";
		public string mc="";
		public string s="";
		public string c1="";
		public string style="";
		public string multiline="";
		public string pic="";
		/// <summary>
		/// w and h default to 60 and 20, the same as listbox and item.
		/// </summary>
		public int w=60;
		public int h=20;
		public string fix="";
		public string hh="";
	}
	public class item
	{
		public string id="";
		public string columnid="";
		public string mc=""; 
		public string pic="";  
		public int w=60;  
		public int h=20;  
		/// <summary>
		/// Unlike listbox, nothing creates ac, so it stays null until assigned.
		/// </summary>
		public action ac;
		public ArrayList column;

		public item()
		{
			this.column = new ArrayList();
		}

	}

	//com 类
	/// <summary>
	/// action action描述类
	/// </summary>
	public class action
	{
		public string id;
		public Hashtable hashParameter;

		/// <summary>
		/// id starts null while hashParameter starts as an empty table, so parameters can be added
		/// at once but id must be checked.
		/// </summary>
		public action()
		{
			this.id = null;
			this.hashParameter = new Hashtable();
		}
	}
	
	public class parameter
	{
		public string name;
		public string value;
		public string strInternalName;
		/// <summary>
		/// All three strings start null.
		/// </summary>
		public parameter()
		{
			this.name = null;
			this.value = null;
			this.strInternalName = null;
		}
	}

	/// <summary>
	/// All decoding state lives in static fields, so inflate must not run on two threads at once,
	/// and readBits, readCode and decodeCodeLengths only work while an inflate call has set that
	/// state up.
	/// </summary>
	public class GZIP
	{	
		static private int FTEXT_MASK = 1;
		static private int FHCRC_MASK = 2;
		static private int FEXTRA_MASK = 4;
		static private int FNAME_MASK = 8;
		static private int FCOMMENT_MASK = 16;
		
		static private int BTYPE_NONE   = 0x0;
		static private int BTYPE_FIXED  = 0x1;
		static private int BTYPE_DYNAMIC = 0x2;
		static private int BTYPE_RESERVED = 0x3;

		/// <summary>
		/// Sizes the per-length arrays in createHuffmanTree; index 0 there holds symbols with no
		/// code.
		/// </summary>
		static private int MAX_BITS = 16;
		/// <summary>
		/// Highest symbol index of each alphabet, passed as maxCode to createHuffmanTree, so the
		/// fixed literal table covers 288 symbols and the distance table 32.
		/// </summary>
		static private int MAX_CODE_LITERALS = 287;
		static private int MAX_CODE_DISTANCES = 31;
		/// <summary>
		/// The code-length alphabet has 19 symbols, so its highest index is 18.
		/// </summary>
		static private int MAX_CODE_LENGTHS = 19 - 1;
		/// <summary>
		/// Literal symbol that ends a block; smaller symbols are output bytes and larger ones start
		/// a length/distance pair.
		/// </summary>
		static private int EOB_CODE = 256;

		static private int[] LENGTH_EXTRA_BITS =  {
			0, 0, 0, 0, 0, 0, 0, 0, 1, 1,
			1, 1, 2, 2, 2, 2, 3, 3, 3, 3,
			4, 4, 4, 4, 5, 5, 5, 5, 0, 99, 99
		}; //99==invalid

		/// <summary>
		/// Base match length for each symbol above 256, indexed by symbol minus 257, to which the
		/// extra bits from LENGTH_EXTRA_BITS are added; symbol 266 gives index 9, base 13 and one
		/// extra bit, so 13 or 14.
		/// </summary>
		static private int[] LENGTH_VALUES = {
			3, 4, 5, 6, 7, 8, 9, 10, 11, 13,
			15, 17, 19, 23, 27, 31, 35, 43, 51, 59,
			67, 83, 99, 115, 131, 163, 195, 227, 258, 0, 0
		}; //0 for invalid code

		static private int[] DISTANCE_EXTRA_BITS = {
			0, 0, 0, 0, 1, 1, 2, 2, 3, 3,
			4, 4, 5, 5, 6, 6, 7, 7, 8, 8,
			9, 9, 10, 10, 11, 11, 12, 12, 13, 13
		};
		/// <summary>
		/// Base distance per distance symbol, extended by DISTANCE_EXTRA_BITS; symbol 4 gives base
		/// 5 and one extra bit, so 5 or 6.
		/// </summary>
		private static int[] DISTANCE_VALUES = {
			1, 2, 3, 4, 5, 7, 9, 13, 17, 25,
			33, 49, 65, 97, 129, 193, 257, 385, 513, 769,
			1025, 1537, 2049, 3073, 4097, 6145, 8193, 12289, 16385, 24577
		};
		
		/// <summary>
		/// Order in which the 3-bit lengths of the code-length alphabet appear in a dynamic block
		/// header; each one read is stored in the slot this table names.
		/// </summary>
		static private int[] DYNAMIC_LENGTH_ORDER = {
			16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11,
			4, 12, 3, 13, 2, 14, 1, 15
		};

		/// <summary>
		/// Index of the next byte of the input to load.
		/// </summary>
		private static int gzipIndex = 0;
		/// <summary>
		/// The byte currently being consumed bit by bit.
		/// </summary>
		private static int gzipByte = 0;
		/// <summary>
		/// Bits of gzipByte already used; 0 means the next read loads a new byte.
		/// </summary>
		private static int gzipBit = 0;


		/// <summary>
		/// Returns the decoded bytes, or null if any exception arises, for example reading past the
		/// end of gzip or writing past the output array.
		/// </summary>
		static public byte[] inflate(byte[] gzip)
		{
			try{
				//parse gzip headers
				gzipBit=gzipByte=gzipIndex=0;
				// The bit reader is reset just before this, so each call starts at byte 0. The two
				// signature bytes are read as one little-endian value; on a match the
				// compression-method byte is skipped, leaving the flags byte next.
				if(readBits(gzip, 16) == 0x8b1f)
					readBits(gzip, 8);
				int flags = readBits(gzip, 8);
				gzipIndex+=6; //skip mtime, xfl, os
				// A two-byte little-endian length precedes the extra field, and gzipIndex jumps
				// over that many bytes.
				if((flags & FEXTRA_MASK) > 0)
					gzipIndex+=readBits(gzip, 16);
				// Name and comment are zero-terminated; each loop stops after consuming the zero
				// byte.
				if((flags & FNAME_MASK) > 0)
					while(gzip[gzipIndex++]>0);
				if((flags & FCOMMENT_MASK) > 0)
					while(gzip[gzipIndex++]>0);
				if((flags & FHCRC_MASK) > 0)
					gzipIndex+=2;
				int gzipDataIndex = gzipIndex;
				gzipIndex = gzip.Length-4; //get the decompressed data size from the last complete byte, gauranteed by the gzip 32bit trailer
				// Reads the last four bytes as a little-endian 32-bit size, so the output array is
				// exactly the length the trailer declares; data that decodes longer overruns it,
				// and inflate returns null.
				byte[] output = new byte[readBits(gzip, 16)|readBits(gzip, 16)<<16];

				int outputIndex = 0;
				int last = 0;int type;
				// Back to the first compressed byte; the trailer read consumed 32 bits, so gzipBit
				// is 0 and the first block header starts on a byte boundary.
				gzipIndex = gzipDataIndex;

				do{
				    //read block header
					last = readBits(gzip, 1); //last block flag
					type = readBits(gzip, 2); //block type
					if(type==BTYPE_NONE) //uncompressed block
					{
						// The header bits came from a byte that gzipIndex has already passed, so
						// clearing gzipBit drops the rest of that byte and the stored length is
						// read from the next whole byte.
						gzipBit = 0;
						int len = readBits(gzip, 16);
						// Skips the 16-bit complement of the length without comparing it.
						readBits(gzip, 16);
						Array.Copy(gzip, gzipIndex, output, outputIndex, len);
						gzipIndex+=len;
						outputIndex+=len;
						continue;
					}
					//prepare trees
					int[] literalTree;
					int[] distanceTree;
					if(type==BTYPE_DYNAMIC)
					{
						//get trees sizes
						int literalCount = readBits(gzip, 5) + 257;
						int distanceCount = readBits(gzip, 5) + 1;
						int lengthCount = readBits(gzip, 4) + 4;

						//read code lengths for code length alphabet
						byte[] lengthLengths = new byte[MAX_CODE_LENGTHS+1];
						// Slots not reached keep length 0 and so get no code.
						for(int i=0;i<lengthCount;i++) 
							lengthLengths[DYNAMIC_LENGTH_ORDER[i]] = (byte)readBits(gzip, 3);

						//decode code lengths for the dynamic trees
						int[] lengthTree = createHuffmanTree(lengthLengths, MAX_CODE_LENGTHS);
						// Literal and distance lengths are decoded one after the other from the
						// same stream with the same tree; maxCode is count minus one because
						// createHuffmanTree includes maxCode itself.
						literalTree = createHuffmanTree(decodeCodeLengths(gzip, lengthTree, literalCount), literalCount-1);
						distanceTree = createHuffmanTree(decodeCodeLengths(gzip, lengthTree, distanceCount), distanceCount-1);
					}
					else
					{
						//init fixed huffman tree
						byte[] lengths = new byte[MAX_CODE_LITERALS+1];
						for(int i=0 ;i<144; i++) 
							lengths[i]=8;
						for(int i=144;i<256;i++) 
							lengths[i]=9;
						for(int i=256;i<280;i++) 
							lengths[i]=7;
						for(int i=280;i<288;i++) 
							lengths[i]=8;
						literalTree = createHuffmanTree(lengths, MAX_CODE_LITERALS);
						lengths = new byte[MAX_CODE_DISTANCES+1];
						for(int i=0;i<lengths.Length;i++) 
							lengths[i]=5;
						distanceTree = createHuffmanTree(lengths, MAX_CODE_DISTANCES);
					}

					//read literal and distance codes until end-of-block code
					int code = 0;int extraBits;
					while((code=readCode(gzip, literalTree)) != EOB_CODE)
					{
						if(code > EOB_CODE)
						{
							// Turns the symbol into an index into the length tables, so 257
							// becomes 0.
							code -= (EOB_CODE+1);

							//decode distance
							int length = LENGTH_VALUES[code];
							if((extraBits=LENGTH_EXTRA_BITS[code])>0)
							{
								length += readBits(gzip, extraBits);
							}
							code = readCode(gzip, distanceTree);
							int distance = DISTANCE_VALUES[code];
							if((extraBits=DISTANCE_EXTRA_BITS[code])>0)
							{
								distance += readBits(gzip, extraBits);
							}
							//copy data
							int pos = outputIndex-distance;
							// Array.Copy treats overlapping ranges as if the source were saved
							// first, so one copy longer than distance would not repeat the
							// pattern. Each pass copies distance bytes from pos and doubles
							// distance, since the run after pos is now twice as long. Example with
							// distance 1 and length 5: copy 1, then length 4 and distance 2; copy
							// 2, then length 2 and distance 4; the loop ends and the last copy
							// adds 2, for 5 bytes in all.
							for(;distance<length;length-=distance, distance<<=1)
							{
								Array.Copy(output, pos, output, outputIndex, distance);
								outputIndex+=distance;
							}
							Array.Copy(output, pos, output, outputIndex, length);
							outputIndex+=length;
						}
						else 
						{
							output[outputIndex++]=(byte)code;
						}
					}
				}while(last==0); //end
				return output;
			}
			catch(Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Returns the next n bits, least significant first; n may span several bytes. Example:
		/// with gzipBit 3 and n 6, the five remaining bits of the current byte fill bits 0-4, the
		/// next byte is loaded and shifted left by 5, gzipBit becomes 1, and the mask keeps 6 bits.
		/// </summary>
		private static  int readBits(byte[] gzip, int n)
		{
			int @byte;
			if(gzipBit!=0)
				@byte=gzipByte>>gzipBit;
			else
				gzipByte=@byte=(gzip[gzipIndex++]&0xff);
			int result = @byte;
			for(int bit=8-gzipBit;bit<n;bit+=8)
			{
				gzipByte=gzip[gzipIndex++]&0xff;
				result|= gzipByte<<bit;
			}
			// When gzipBit plus n is a multiple of 8 the last loaded byte is used up, and the next
			// call loads a fresh one.
			gzipBit=((gzipBit+n)%8);
			return  result & ((1<<n)-1);
		}

		private static  int readCode(byte[] gzip, int[] tree)
		{
			// Each tree entry holds the child for a 0 bit in its high 16 bits and the child for a
			// 1 bit in its low 16 bits; a leaf has the sign bit set, which ends the loop, and
			// carries its symbol in the low 16 bits.
			int node = tree[0];
			while(node>=0)
			{
				// Bits are taken one at a time from the same position readBits uses, so the two
				// calls can be mixed freely.
				if(gzipBit==0) gzipByte=gzip[gzipIndex++]&0xff;
				node = (gzipByte & (1<<gzipBit))==0?tree[node>>16]:tree[node&0xffff];
				if(++gzipBit == 8) {gzipBit=0;}
			}
			return node&0xffff;
		}

		/// <summary>
		/// Fills count lengths: symbols 0-15 are lengths, 16 repeats the previous length 3-6 times,
		/// 17 writes 3-10 zeros and 18 writes 11-138 zeros, as the extra-bit reads below give.
		/// </summary>
		private static  byte[] decodeCodeLengths(byte[] gzip, int[] lengthTree, int count)
		{
			//decode code lengths from the stream, using the specified tree
			byte[] lengths = new byte[count];
			int i = 0;int code=0; int lastLength = 0;
			while(i<count)
			{
				code = readCode(gzip, lengthTree);
				if(code>=16) //need to repeat
				{
					int repeat = 0;
					if(code==16)
					{
						repeat=3+readBits(gzip, 2);
						code=lastLength;
					}
					else
					{
						if(code==17)
							repeat=3+readBits(gzip, 3);
						else
							repeat=11+readBits(gzip, 7);
						code=0;
					}

					// If a repeat runs past count, the write throws IndexOutOfRangeException and
					// inflate returns null.
					for(;repeat-->0;lengths[i++]=(byte)code);
				}
				else
					lengths[i++]=(byte)code;
				// After 17 or 18 this becomes 0, so a following 16 repeats zeros.
				lastLength=code;
			}
			return lengths;
		}

		//convert a list of codelengths (one per huffman code), into an efficient bitwise huffman tree
		private static  int[] createHuffmanTree(byte[] bits, int maxCode)
		{
			/* reference: algorithm copied from puff.c decode huffman code length table construct function
			* refer to puff.c node memory management code to take out even this little memory use
			*/

			// count number of codes of each length
			int[] counters = new int[MAX_BITS+1];
			int i;
			// A length above MAX_BITS falls outside counters and throws IndexOutOfRangeException.
			for (i = 0; i < bits.Length; i++)
				counters[bits[i]]++;

			// Length 0 means no code, so that count is cleared before first codes are computed.
			int code = 0; counters[0]=0;
			int[] firstCodes = new int[MAX_BITS+1];
			for (i = 1; i <= MAX_BITS; i++)
			{
				// Example: lengths 2, 1, 3, 3 for symbols 0-3 give counts 1, 1, 2 at lengths 1-3
				// and first codes 0, 2, 6, so symbol 1 gets 0, symbol 0 gets 10, and symbols 2 and
				// 3 get 110 and 111.
				firstCodes[i] = code = ((code + counters[i-1])<<1);//o(1) algorithm
				//each number we find is a sample, the first found number of this length 
				//we're looking for an interval, but we dont know where or how long it is, only the length of the number
				//as we count / construct the tree, we fill in the intervals for the other numbers
				//for example, first code of length 3 is 2, then the first code of length four is start at 5 (fifth number) because there are only 2 other 3 codes
				//4, 1, 2, 0, at lengths 1-4 available.... 
				//0110, 0111 - 1010, 1011 - 1110, 1111

				//once the tree is filled, we can lookup codes very quickly IF we get the lengths right
			}

			// Entry 0 is the root and can never be a child, so a child index of 0 means that
			// branch has not been built yet.
			int[] tree = new int[(maxCode<<1)+MAX_BITS];
			int nextNode = 1;
			for (int n = 0; n <= maxCode; n++)
			{
				int len = bits[n];
				if (len != 0)
				{
					// The post-increment gives symbols of equal length consecutive codes in
					// increasing symbol order.
					code = firstCodes[len]++;
					// walk the tree adding nodes as we need
					int lastNode = 0;int bit;int node;
					//add nodes to the tree
					for (int i2 = len-1; i2>=0; i2--)
					{
						//only MSB the rest will be caught by the HuffmanTreeLookup function
						bit = code & (1 << i2);
						if (bit==0)
						{
							//left node
							if((node=(tree[lastNode]>>16))==0)//only as many MSB nodes as it takes to get down a 'branch'
							{
								tree[lastNode] |= nextNode<<16;
								lastNode = nextNode++;
							}
							else
								lastNode = node;
						}
						else
						{
							//right node
							if((node=(tree[lastNode]&0xffff))==0)
							{
								tree[lastNode] |= nextNode;
								lastNode = nextNode++;
							}
							else
								lastNode = node;
						}

					}

					// The final node becomes a leaf: the sign bit set makes readCode stop, and the
					// low 16 bits hold symbol n.
					tree[lastNode]= unchecked((int)0x80000000)|n;
				}
			}
			return tree;
		}
	}
	
	
	#region _ListView

	/// <summary>
	/// _ListView类，把winForm里的ListView增强，增加属性
	/// </summary>
	public class _ListView : ListView
	{
		public _ListView()
		{

		}
	/// <summary>
	/// _listview名字
	/// </summary>
		private string __strName = "";
		/// <summary>
		/// __Name and __Tag are separate from the inherited Name and Tag and start empty.
		/// </summary>
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// _listview里tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}
		
		/// <summary>
		/// 是第几页
		/// </summary>
		public int __iPageNo = 0;
		/// <summary>
		/// The public field __iPageNo and this property read and write the same value, as do
		/// __iPage and __PageCount.
		/// </summary>
		public int __PageNo
		{
			get{return __iPageNo;}
			set{__iPageNo = value;}
		}

		/// <summary>
		/// _listview一共几页
		/// </summary>
		public int __iPage = 0;
		public int __PageCount
		{
			get{return __iPage;}
			set{__iPage = value;}
		}
		

		/// <summary>
		/// 需要根据listbox生成
		/// </summary>
		public listbox __listbox = new listbox();

		/// <summary>
		/// listbox
		/// </summary>
		public listbox __list
		{
			get{return __listbox;}
			set{__listbox = value;}
		}
		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}

		

	}
	#endregion
}
