/*
 * Loads an encrypted, gzip-compressed configuration XML into shared tables on pageclass, turning
 * each app element into an appinfo with its interfaces, rules and control descriptions. At run
 * time it reads those descriptions back against a live form. loadXmlData decrypts and parses the
 * file, then saveapp, saverule, saveinterface and the savenode readers build plain objects, and
 * savenodeaction builds the action tables the lookups consult. GetControlByName matches on-screen
 * controls to layout ids by tag prefix; GetbrPostData, GetPageData and GetControlDz use it to
 * gather values and targets. OpenRule, ShowIdenFrm and ShowInfo run the scanning flow and act on
 * each decoded code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Xml;
using System.Runtime.InteropServices;
using System.Drawing;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Net;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Resources;

namespace obdato
{
    /// <summary>
    /// Every method works on XmlNodes, on pageclass statics, or on a control collection passed in.
    /// loadXmlData must run before the run-time lookups, because they read pageclass.hashapp, which
    /// in this class only saveapp fills.
    /// </summary>
    public class LoadXmlParse
    {

        /// <summary> 
        /// 根据条码类型，调用手机浏览器进行连接
        /// </summary> 
        [DllImport("CoreDll.DLL", SetLastError = true)]
        static extern int CreateProcess(string imageName, string cmdLine,
                IntPtr lpProcessAttributes, IntPtr lpThreadAttributes,
                int boolInheritHandles, int dwCreationFlags,IntPtr lpEnvironment,
                IntPtr lpszCurrentDir, IntPtr si, IntPtr pi);



        /// <summary> 
        /// 发送短信
        /// </summary> 
        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        public static extern int SendSMSMsg(string ToMobile, string Txt);



        /// <summary>
        /// GetHttpXml creates its request against this endpoint.
        /// </summary>
        public static string strUrl = "http://www.barcode-service.example/apps/WSReturnXML.jsp";
        ArrayList codeid = new ArrayList();
        ArrayList alXml = new ArrayList();
        
     
        /*读取主程序通信录xml*/
        public static void loadXmlData()
        {
            // Reads pageclass.filepath joined with pageclass.xmlName and picks a key. It decrypts
            // with CFileOperation.AuthCodeLC, trims with getXmlWithoutImei, inflates with GZIP and
            // parses the text. The children of the first config element then fill
            // pageclass.company_id and, through saveapp, pageclass.hashapp and pageclass.listapp.
            // A missing file exits the application silently, and unparseable XML shows a message
            // before exiting.
            byte[] mainxml;

            string strxml = "";
            string filename = pageclass.filepath + Path.DirectorySeparatorChar + pageclass.xmlName;
            if (File.Exists(filename))
            {
                // The file is first read as text only so its first characters can be tested; the
                // bytes that are decrypted are read again below through
                // CXMLParse.ReadEncryptMainXMLFile.
                StreamReader sr = new StreamReader(filename);
                strxml = sr.ReadToEnd();
                sr.Close();
                string imei;
                // A file whose text starts with "IN" is decrypted with the fixed key string below;
                // any other file uses the IMEI from GetIMEI.GetIMEINumber, so its key depends on
                // the device it runs on.
                if (strxml.StartsWith("IN"))
                { imei = "YOUR_XML_KEY"; }
                else
                { imei = GetIMEI.GetIMEINumber(); }
                mainxml = CXMLParse.ReadEncryptMainXMLFile(filename);
                ////解密
                byte[] data = CFileOperation.AuthCodeLC(mainxml, Encoding.UTF8.GetBytes(imei));
                // The key's length in characters is passed, not its UTF-8 byte count; the two only
                // differ when the key holds non-ASCII characters.
                byte[] xmlwidthout = CFileOperation.getXmlWithoutImei(data, imei.Length);
                byte[] results = GZIP.inflate(xmlwidthout);//解压
                strxml = System.Text.Encoding.UTF8.GetString(results, 0, results.Length);

                // Drops anything before the first '<' so LoadXml sees markup first: "ab<config>"
                // becomes "<config>". When '<' is at index 0 or missing, IndexOf gives 0 or -1,
                // and the text is left as it is.
                if (strxml.IndexOf("<") > 0)
                    strxml = strxml.Substring(strxml.IndexOf("<"));
                XmlDocument xmldoc = new XmlDocument();
              
                // LoadXml throws XmlException on malformed text. The catch shows a message and
                // requests exit. The return is needed because Application.Exit does not stop this
                // method, and the code below would otherwise read an empty document.
                try
                {
                    xmldoc.LoadXml(strxml);
                }
                catch
                {
                    MessageBox.Show("XML文件书写不正确");
                    Application.Exit();
                    return;
                }
                // Item(0) is null when the document has no config element, so the ChildNodes
                // access would then throw; only the direct children of that first config element
                // are examined, and their names are compared in lower case.
                XmlNodeList nodelistxml = xmldoc.GetElementsByTagName("config").Item(0).ChildNodes;
                XmlNode xnode;
                for (int i = 0; i < nodelistxml.Count; i++)
                {
                    xnode = nodelistxml.Item(i);
                    // Children other than companyid and app, including comments, are ignored;
                    // several app elements are handed to saveapp one after another in document
                    // order.
                    switch (xnode.Name.ToLower())
                    {
                        case "companyid":
                            pageclass.company_id = xnode.InnerText.Trim();
                            break;
                        case "app":
                            saveapp(xnode);
                            break;

                    }
                }
            }
            else
            {
                // Without the configuration file the method only requests exit, with no message,
                // and pageclass stays unfilled.
                Application.Exit();
            }
        }



        /// <summary>
        /// 保存界面信息
        /// </summary>
        public static void saveapp(XmlNode xmlnode)
        {
            // Collects one app element into a new appinfo. Scalar children become trimmed text,
            // interface children become interfaceinfo objects keyed by lower-cased id, and rule
            // children accumulate in one Hashtable attached at the end. The finished appinfo is
            // stored in pageclass.hashapp under its id.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            appinfo myappinfo = new appinfo();
            // The table starts empty and saverule hands back the same instance after adding to it,
            // so the rules from every rule child end up together; a repeated rule id makes
            // Hashtable.Add throw ArgumentException.
            Hashtable hash=new Hashtable();
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "title":
                        myappinfo.title = node.InnerText.Trim();
                        break;
                    case "mc":
                        myappinfo.mc = node.InnerText.Trim();
                        break;
                    case "id":
                        myappinfo.id = node.InnerText.ToLower().Trim();
                        // The id goes into listapp as soon as it is read, lower-cased and trimmed
                        // like the field; an id child that appears twice is appended twice while
                        // the field keeps the last value.
                        pageclass.listapp.Add(node.InnerText.ToLower().Trim());
                        break;
                    case "url":
                        myappinfo.url = node.InnerText.Trim();
                        break;
                    case "pic":
                        myappinfo.pic = node.InnerText.Trim();
                        break;
                    case "tab":
                        myappinfo.tab = node.InnerText.Trim();
                        break;
                    case "help":
                        myappinfo.help = node.InnerText.Trim();
                        break;
                    case "ff":
                        myappinfo.ff = node.InnerText.ToLower().Trim();
                        break;
                    case "interface":
                        // An interface child without an id attribute is skipped entirely. Ids are
                        // lower-cased for the key, so lookups such as GetRuleByTextControl must
                        // pass lower-case interface ids.
                        if (node.Attributes["id"] != null)
                        {
                            myappinfo.hashfaceinfo.Add(node.Attributes["id"].Value.ToLower(), saveinterface(node));
                        }
                        break;
                    case "rule":
                        hash = saverule(node, hash);
                        break;
                }
            }
            myappinfo.rule = hash;
            // The app is registered only after every child has been read, so an exception while
            // parsing a child leaves no partial app in hashapp, although listapp may already hold
            // its id.
            pageclass.hashapp.Add(myappinfo.id, myappinfo);
        }


        /// <summary>
        /// 保存逻辑处理信息
        /// </summary>
        public static  Hashtable saverule(XmlNode xmlnode,Hashtable hashrul)
        { 
        
            // Turns one rule element into a rule object and adds it to hashrul under its
            // lower-cased id attribute, or under "" when that is absent. Known children fill
            // fields, and h-prefixed children become body lines. Every other element becomes a
            // prompt, stored in the r table and listed in document order in listRule, which
            // OpenRule later pairs with scan results by position.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            rule myrule = new rule();

            myrule.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "ywid":
                        myrule.ywid = node.InnerText.Trim();
                        break;
                    case "type":
                        // The type text must be an integer; otherwise int.Parse throws
                        // FormatException, and nothing between here and loadXmlData catches it.
                        myrule.type = int.Parse(node.InnerText.Trim());
                        break;
                    case "s"://状态
                        myrule.s = node.InnerText.Trim();
                        break;
                    case "t"://标题
                        myrule.t = node.InnerText.Trim();
                        break;
                    case "ac":
                        myrule.ac = savenodeaction(node);
                        break;
                    default:
                        // Any child whose lower-cased name begins with h goes to the h list, so a
                        // child named help or hint becomes a body line rather than a prompt. Text
                        // and comment nodes fail both tests, because their names start with '#'
                        // and they are not elements.
                        if (node.Name.ToLower().StartsWith("h"))//主体
                        {
                            myrule.h.Add(node.InnerText.Trim());
                        }
                        else if (node.NodeType == XmlNodeType.Element && !myrule.r.ContainsKey(node.Name))
                        {
                            myrule.r.Add(node.Name, node.InnerText.Trim());//提示
                            myrule.listRule.Add(node.Name);
                        }
                        break;
                }
            }
            // The same table is returned so saveapp can pass it through successive calls; a second
            // rule with the same id, including two rules without ids, makes Add throw
            // ArgumentException.
            hashrul.Add(myrule.id,myrule);
            return hashrul;
        }

        /// <summary>
        /// 保存界面布局信息
        /// </summary>
        public static interfaceinfo saveinterface(XmlNode xmlnode)
        {
            // Builds an interfaceinfo from an interface element. Control children become objects
            // in vbItemList in document order, and other known children fill fields. Unknown
            // element children are kept in hFaceValue by lower-cased name, first occurrence
            // winning. Both saveapp and GetInterfaceByXml rely on this reader.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            // The type attribute reaches the constructor as a string, "1" when absent; the id is
            // lower-cased, or "" when absent, and GetbrPostData then writes no interface block for
            // it.
            interfaceinfo myinterfaceinfo = new interfaceinfo(xmlnode.Attributes["type"] != null ? xmlnode.Attributes["type"].Value : "1");
            myinterfaceinfo.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            ArrayList myarrail = new ArrayList();
           
            int i = 0;
            // Any exception while reading children, such as int.Parse on a non-numeric hsep, is
            // swallowed: the remaining children are skipped, but the items collected so far are
            // still assigned below and returned.
            try
            {
                for (i = 0; i < nodelist.Count; i++)
                {
                    node = nodelist.Item(i);
                    switch (node.Name.ToLower())
                    {
                        case "hsep":
                            myinterfaceinfo.hsep = int.Parse(node.InnerText.Trim());
                            break;
                        case "xsep":
                            myinterfaceinfo.xsep = int.Parse(node.InnerText.Trim());
                            break;
                        case "label":
                            myarrail.Add(savenodelabel(node));
                            break;
                        case "pic":
                            myarrail.Add(savenodepic(node));
                            break;
                        case "link":
                            myarrail.Add(savenodelink(node));
                            break;
                        case "btn":
                            myarrail.Add(savenodebtn(node));
                            break;
                        // A menu child yields one menu object per child of the menu element, and
                        // these are appended one by one to vbItemList rather than nested in a
                        // sub-list.
                        case "menu":
                            ArrayList back;
                            back=savenodemenu(node);
                            for (int j = 0; j < back.Count; j++)
                            {
                                myarrail.Add(back[j]);
                            }
                            break;
                        case "edit":
                            myarrail.Add(savenodeedit(node));
                            break;
                        case "rbtn":
                            myarrail.Add(savenoderbtn(node));
                            break;
                        case "cbox":
                            myarrail.Add(savenodeComboBox(node));
                            break;
                        case "cbtn":
                            myarrail.Add(savenodecbtn(node));
                            break;
                        case "listbox":
                            myarrail.Add(savelistbox(node));
                            break;
                        case "bc":
                            myinterfaceinfo.bc = node.InnerText.Trim();
                            break;
                        case "ruleid":
                            myinterfaceinfo.ruleid = node.InnerText.Trim();
                            break;
                        case "sb":
                            myinterfaceinfo.sb = node.InnerText.Trim();
                            break;
                        case "al":
                            myinterfaceinfo.al = node.InnerText.Trim();
                            break;
                        case "faceid":
                            myinterfaceinfo.faceid = node.InnerText.ToLower().Trim();
                            break;
                        case "dz":
                            myinterfaceinfo.dz = node.InnerText.Trim();
                            break;
                        case "ac":
                            myinterfaceinfo.ac = savenodeaction(node);
                            break;
                        case "tc":
                            myinterfaceinfo.tc = node.InnerText.Trim();
                            break;
                        case "help":
                            myinterfaceinfo.help = node.InnerText.Trim();
                            break;
                        default:
                            // Only element nodes are kept, so comments create no entries; keys are
                            // trimmed and lower-cased, and a repeated name keeps its first text.
                            if (node.NodeType == XmlNodeType.Element && !myinterfaceinfo.hFaceValue.ContainsKey(node.Name.ToLower().Trim()))
                            {
                                myinterfaceinfo.hFaceValue.Add(node.Name.ToLower().Trim(), node.InnerText.Trim());
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            myinterfaceinfo.vbItemList = myarrail;
            return myinterfaceinfo;
        }
        /// <summary>
        /// 保存label节点信息
        /// </summary>
        public static label savenodelabel(XmlNode xmlnode)
        {
            // Reads a label's attributes first, then lets child elements named b, hsep, up and vs
            // overwrite the same fields: <label b="2"><b>4</b></label> ends with b = 4. Missing x
            // and y become -100; missing w, h, b, hsep, s, pos, sep and up become 0; vs becomes 1
            // and style "". Any numeric value that is not an integer makes int.Parse throw.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            label mylabel = new label();
            mylabel.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mylabel.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 0;
            mylabel.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mylabel.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mylabel.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mylabel.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);
            mylabel.b = xmlnode.Attributes["b"] == null ? 0 : int.Parse(xmlnode.Attributes["b"].Value);
            mylabel.vs = xmlnode.Attributes["vs"] == null ? 1 : int.Parse(xmlnode.Attributes["vs"].Value);
            mylabel.hsep = xmlnode.Attributes["hsep"] == null ? 0 : int.Parse(xmlnode.Attributes["hsep"].Value);
            mylabel.s = xmlnode.Attributes["s"] == null ? 0 : int.Parse(xmlnode.Attributes["s"].Value);
            mylabel.style = xmlnode.Attributes["style"] == null ? "" : xmlnode.Attributes["style"].Value;
            mylabel.pos = xmlnode.Attributes["pos"] == null ? 0 : int.Parse(xmlnode.Attributes["pos"].Value);
            mylabel.sep = xmlnode.Attributes["sep"] == null ? 0 : int.Parse(xmlnode.Attributes["sep"].Value);
            // mc and hh are read only from children, never from attributes; frmShow later builds
            // display text from the mc and hh of label items.
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "b"://文本大小
                        mylabel.b = int.Parse(node.InnerText.Trim());
                        break;
                    case "hsep"://距左边
                        mylabel.hsep = int.Parse(node.InnerText.Trim());
                        break;
                    case "up"://是否更新
                        mylabel.up = int.Parse(node.InnerText.Trim());
                        break;
                    case "vs":
                        mylabel.vs = int.Parse(node.InnerText.Trim());
                        break;
                    case "mc"://显示内容
                        mylabel.mc = node.InnerText.Trim();
                        break;
                    case "hh":
                        mylabel.hh = int.Parse(node.InnerText.Trim());
                        break;
                }
            }
            return mylabel;
        }
        /// <summary>
        /// 保存pic节点的信息
        /// </summary>
        public static pic savenodepic(XmlNode xmlnode)
        {
            // Reads position and size attributes with the label defaults, -100 for missing x and y
            // and 0 for w and h; dz and hh come only from children, and other children are
            // ignored.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            pic mypic = new pic();
            mypic.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mypic.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mypic.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mypic.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mypic.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);


            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "dz": 
                        mypic.dz = node.InnerText.Trim();
                        break;
                    case "hh":
                        mypic.hh = int.Parse(node.InnerText.Trim());
                        break;
                }
            }
            return mypic;
        }
        /// <summary>
        /// 保存link节点的信息
        /// </summary>
        public static link savenodelink(XmlNode xmlnode)
        {
            // Builds a link from attributes and children. up defaults to 0, so GetbrPostData
            // includes a link only when up is explicitly 1. The brw child is stored in the field
            // br. The ac child becomes the action that GetStructDz and GetPageData read.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            link mylink = new link();
            mylink.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mylink.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 0;
            mylink.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mylink.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mylink.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mylink.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);
            mylink.s = xmlnode.Attributes["s"] == null ? 0 : int.Parse(xmlnode.Attributes["s"].Value);
            mylink.style = xmlnode.Attributes["style"] == null ? "" : xmlnode.Attributes["style"].Value;





            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "check":
                        mylink.check = node.InnerText.Trim();
                        break;
                    case "up":
                        mylink.up = int.Parse(node.InnerText.Trim());
                        break;
                    case "brw":
                        mylink.br = int.Parse(node.InnerText.Trim());
                        break;
                    case "mc":
                        mylink.mc = node.InnerText.Trim();
                        break;
                    case "dz":
                        mylink.dz = node.InnerText.Trim();
                        break;
                    case "help":
                        mylink.help = node.InnerText.Trim();
                        break;
                    case "hh":
                        mylink.hh = int.Parse(node.InnerText.Trim());
                        break;
                    case "faceid":
                        mylink.faceid = node.InnerText.ToLower().Trim();
                        break;
                    case "ac":
                        mylink.ac = savenodeaction(node);
                        break;
                    default:
                        // Any other element child is recorded in controlid as lower-cased name and
                        // trimmed text; a repeated name keeps its first text.
                        if (node.NodeType == XmlNodeType.Element && !mylink.controlid.ContainsKey(node.Name.ToLower().Trim()))
                        {
                            mylink.controlid.Add(node.Name.ToLower().Trim(), node.InnerText.Trim());
                        }
                        break;
                }
            }
            return mylink;
        }
        /// <summary>
        /// 保存btn节点的信息
        /// </summary>
        public static btn savenodebtn(XmlNode xmlnode)
        {
            // Handles btn elements like savenodelink, with the same up default and the same
            // treatment of brw, ac and extra children, but reads no s or style attributes.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            btn mybtn = new btn();
            mybtn.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mybtn.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 0;
            mybtn.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mybtn.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mybtn.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mybtn.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);


            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "check":
                        mybtn.check = node.InnerText.Trim();
                        break;
                    case "up":
                        mybtn.up = int.Parse(node.InnerText.Trim());
                        break;
                    case "brw":
                        mybtn.br = int.Parse(node.InnerText.Trim());
                        break;
                    case "mc":
                        mybtn.mc = node.InnerText.Trim();
                        break;
                    case "dz":
                        mybtn.dz = node.InnerText.Trim();
                        break;
                    case "faceid":
                        mybtn.faceid = node.InnerText.ToLower().Trim();
                        break;
                    case "help":
                        mybtn.help = node.InnerText.Trim();
                        break;
                    case "hh":
                        mybtn.hh = int.Parse(node.InnerText.Trim());
                        break;
                    case "ac":
                        mybtn.ac = savenodeaction(node);
                        break;
                    default:
                        // Extra element children become name/text pairs in controlid, with the
                        // first text kept for a repeated name, as in links.
                        if (node.NodeType == XmlNodeType.Element && !mybtn.controlid.ContainsKey(node.Name.ToLower().Trim()))
                        {
                            mybtn.controlid.Add(node.Name.ToLower().Trim(), node.InnerText.Trim());
                        }
                        break;
                }
            }
            return mybtn;
          
            
        }
        /// <summary>
        /// 保存menu节点的信息
        /// </summary>
        public static ArrayList savenodemenu(XmlNode xmlnode) 
        {
            // Each child of the menu element becomes one menu. A child named left gets lr 1 and
            // every other child, including a comment node, gets 0. setmenubtn then reads its
            // buttons. The list keeps document order; saveinterface appends every entry, while the
            // cbox focus path keeps only the first.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            menu mymenu;
            ArrayList listmenu=new ArrayList();
            //choose lr
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                int iLR;
                if (node.Name.ToLower().Equals("left"))
                {
                    iLR = 1;
                }
                else
                {
                    iLR = 0;  
                }
                //menu
                mymenu = setmenubtn(node, iLR);
                listmenu.Add(mymenu);
            }
            return listmenu;
        }
        /// <summary>
        /// 保存menu节点的信息
        /// </summary>
        public static menu setmenubtn(XmlNode xmlnode,int lr)
        {
            // Builds one menu on side lr and adds a menubutton for every child node of xmlnode;
            // children that are not m elements, and m elements with no children, are still added
            // with their default values.
            XmlNode node;
            XmlNodeList nodelist;
            XmlNodeList nodelist1=xmlnode.ChildNodes;
            menu myminenu = new menu(lr);
            myminenu.LR = lr;
            for (int j = 0; j < nodelist1.Count; j++)
            {
                node = nodelist1.Item(j);
                menubutton menubtn = new menubutton();

                // The inner loop runs once per child of node while switching on node's own name,
                // so an m element's children are read as many times as it has children. Overwrites
                // and the ContainsKey guard give the same values on each pass.
                for (int k = 0; k < node.ChildNodes.Count; k++)
                {
                    switch (node.Name.ToLower())
                    {
                        case "m":
                            // An m element must carry an mc attribute; without one
                            // Attributes["mc"] is null and reading Value throws
                            // NullReferenceException.
                            menubtn.mc = node.Attributes["mc"].Value;
                            nodelist = node.ChildNodes;
                            for (int l = 0; l < nodelist.Count; l++)
                            {
                                switch (nodelist.Item(l).Name.ToLower()) 
                                {
                                    case "brw":
                                        menubtn.br = int.Parse(nodelist.Item(l).InnerText.Trim());
                                        break;
                                    case "faceid":
                                        menubtn.faceid = nodelist.Item(l).InnerText.ToLower().Trim();
                                        break;
                                    case "dz":
                                        menubtn.dz = nodelist.Item(l).InnerText.Trim();
                                        break;
                                    case "ac":
                                        menubtn.ac = savenodeaction(nodelist.Item(l));
                                        break;
                                    default:
                                        if (nodelist.Item(l).NodeType == XmlNodeType.Element && !menubtn.controlid.ContainsKey(nodelist.Item(l).Name.ToLower().Trim()))
                                        {
                                            menubtn.controlid.Add(nodelist.Item(l).Name.ToLower().Trim(), nodelist.Item(l).InnerText.Trim());
                                        }
                                        break;
                                }
                            }
                            break;
                    }
                }

                // Buttons are added in child order; the menu's side comes from the caller and is
                // not read from xmlnode.
                myminenu.addMenuButton(menubtn);
            }
            return myminenu;
        }
        /// <summary>
        /// 保存edit节点的信息
        /// </summary>
        public static edit savenodeedit(XmlNode xmlnode) 
        {
            // Reads an edit element. up defaults to 1 here, unlike labels, links and buttons, so
            // GetbrPostData sends an edit's value unless the layout says otherwise. checkrules
            // holds a regular expression that GetbrPostData and GetRuleByTextControl test the text
            // against. err, or else name, supplies the failure message.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            edit myedit = new edit();

            myedit.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            myedit.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 1;
            myedit.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            myedit.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            myedit.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            myedit.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);


            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "up":
                        myedit.up = int.Parse(node.InnerText.Trim());
                        break;
                    case "checkrules":
                        myedit.checkrules = node.InnerText.Trim();
                        break;
                    case "err":
                        myedit.err = node.InnerText.Trim();
                        break;
                    case "help":
                        myedit.help = node.InnerText.Trim();
                        break;
                    case "name":
                        myedit.name = node.InnerText.Trim();
                        break;
                    case "hh":
                        myedit.hh = int.Parse(node.InnerText.Trim());
                        break;
                    case "bt":
                        myedit.bt = int.Parse(node.InnerText.Trim());
                        break;
                    case "v":
                        myedit.defvalue = node.InnerText.Trim();
                        break;
                    case "label":
                        // A nested label child is parsed into ilabel, so it never becomes a
                        // separate entry in the interface's vbItemList.
                        myedit.ilabel = savenodelabel(node);
                        break;
                    case "focus":
                        // The first child of focus is expected to hold the buttons' container as
                        // its own first child; that grandchild is given to setmenubtn with lr
                        // fixed at 1 whatever its name. An empty focus makes ChildNodes[0] return
                        // null and the next access throw.
                        myedit.imenu = setmenubtn(node.ChildNodes[0].ChildNodes[0],1);

                        break;
                }
            }
            return myedit;
        }

        /// <summary>
        /// 保存listbox节点的信息
        /// </summary>
        public static listbox savelistbox(XmlNode xmlnode)
        {
            // Builds a listbox from attributes and children; up, b, vs, line, page and fcolor stay
            // strings, and isfull is set only when fullload's text is exactly "1". Later readers
            // parse page with int.Parse, so a listbox whose rows can be selected needs a numeric
            // page.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            listbox mylistbox = new listbox();
            mylistbox.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mylistbox.x =xmlnode.Attributes["x"]==null?-100:int.Parse(xmlnode.Attributes["x"].Value);
            mylistbox.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mylistbox.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mylistbox.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);
            mylistbox.s = xmlnode.Attributes["s"] != null ? int.Parse(xmlnode.Attributes["s"].Value) : 0;
            mylistbox.c1 = xmlnode.Attributes["c1"] != null ? xmlnode.Attributes["c1"].Value : "";
            mylistbox.style = xmlnode.Attributes["style"] != null ? xmlnode.Attributes["style"].Value : "";

            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "fullload":
                        mylistbox.isfull = node.InnerText.Trim().Equals("1");
                        break;
                    case  "ac":
                        mylistbox.ac = savenodeaction(node);
                        break;
                    case "up":
                        mylistbox.up = node.InnerText.Trim();
                        break;
                    case "b":
                        mylistbox.b = node.InnerText.Trim();
                        break;
                    case "vs":
                        mylistbox.vs = node.InnerText.Trim();
                        break;
                    case "line":
                        mylistbox.line = node.InnerText.Trim();
                        break;
                    case "page":
                        mylistbox.page = node.InnerText.Trim();
                        break;
                    case "fcolor":
                        mylistbox.fcolor = node.InnerText.Trim();
                        break;
                    // Order matters here. Each item starts with the listbox's ac as read so far
                    // and takes column templates from the columns read so far, so ac and columns
                    // must come before items to have any effect. An item child named exactly ac
                    // replaces that item's action; every other child becomes a column keyed by its
                    // element name.
                    case "items":
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            item myitem=new item ();
                            myitem.id = node.ChildNodes[j].Attributes["id"] == null ? "" : node.ChildNodes[j].Attributes["id"].Value.ToLower();
                            myitem.ac =mylistbox.ac ;
                            for (int k = 0; k < node.ChildNodes[j].ChildNodes.Count; k++)
                            {
                                if (node.ChildNodes[j].ChildNodes[k].Name.Trim().Equals("ac"))
                                {
                                    myitem.ac = savenodeaction(node.ChildNodes[j].ChildNodes[k]);
                                }
                                else
                                {
                                    myitem.column.Add(getColumnInfo(node.ChildNodes[j].ChildNodes[k].Name.Trim(),
                                                                    node.ChildNodes[j].ChildNodes[k],
                                                                    mylistbox.columns));
                                }
                            }
                            mylistbox.items.Add(myitem);
                        }
                        break;
                    case "columns":
                        for (int j = 0; j < node.ChildNodes.Count; j++)
                        {
                            // Each column child needs an id attribute, or Attributes["id"] is null
                            // and this throws; ids are lower-cased and trimmed, so item children
                            // must use lower-case names to match them in getColumnInfo.
                            mylistbox.columns.Add(getColumnInfo(node.ChildNodes[j].Attributes["id"].Value.ToLower().Trim(),
                                                                node.ChildNodes[j],
                                                                null));
                        }
                        break;
                }
            }
            return mylistbox;
        }


        public static column getColumnInfo(string name, XmlNode xmlnode, ArrayList alColumns)
        {
            // Builds one column. With a template list, the pic of the first template whose id
            // equals name is copied. Attributes then override id, s, c1, w and style, keeping the
            // column's own defaults when absent. Children supply mc, multiline, pic, fix and hh.
            // Example: template price with pic p.png plus <price><mc>9</mc></price> gives id
            // price, pic p.png, mc 9.
            column c = new column();

            
            if (alColumns != null)
            {
                foreach (column tempC in alColumns)
                {
                    // The comparison is exact and case-sensitive, and name is the item child's
                    // element name as written, so an element named Price does not match a template
                    // stored as price.
                    if (tempC.id.Equals(name))
                    {
                        c.pic = tempC.pic;
                        break;
                    }
                }
            }

            // Without an id attribute the column takes name, unchanged, as its id; with one, the
            // attribute value is lower-cased.
            c.id = xmlnode.Attributes["id"] == null ? name : xmlnode.Attributes["id"].Value.ToLower();
            c.s = xmlnode.Attributes["s"] == null ? c.s : xmlnode.Attributes["s"].Value;
            c.c1 = xmlnode.Attributes["c1"] == null ? c.c1 : xmlnode.Attributes["c1"].Value;
            c.w = xmlnode.Attributes["w"] == null ? c.w : int.Parse(xmlnode.Attributes["w"].Value);
            c.style = xmlnode.Attributes["style"] == null ? c.style : xmlnode.Attributes["style"].Value;

            for (int i = 0; i < xmlnode.ChildNodes.Count; i++)
            {
                XmlNode node = xmlnode.ChildNodes.Item(i);
                switch (node.Name.ToLower())
                {
                    case "mc":
                        c.mc = node.InnerText.Trim();
                        break;
                    case "multiline":
                        c.multiline = node.InnerText.Trim();
                        break;
                    case "pic":
                        c.pic = node.InnerText.Trim();
                        break;
                    case "fix":
                        c.fix = node.InnerText.Trim();
                        break;
                    case "hh":
                        c.hh = node.InnerText.Trim();
                        break;
                }
            }
            return c;
        }



        /// <summary>
        /// 保存ac节点的信息
        /// </summary>
        public static action savenodeaction(XmlNode xmlnode)
        {
            // Turns an ac element into an action. Its id attribute is lower-cased, or left null
            // when absent, and OpenRule handles null separately. dz, brw and faceid children
            // become plain strings in hashParameter, first occurrence kept. Every other child
            // becomes an ArrayList of parameter objects under its lower-cased name, with repeats
            // appended in order.
            action action = new action();

            action.id =xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : null;
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "dz":
                        action.hashParameter=setHashtable(action.hashParameter,"dz", node.InnerText.Trim());
                        break;
                    case "brw"://浏览器
                        action.hashParameter = setHashtable(action.hashParameter, "brw", node.InnerText.Trim());
                        break;
                    case "faceid":
                        action.hashParameter = setHashtable(action.hashParameter, "faceid", node.InnerText.ToLower().Trim());
                        break;
                    default:
                        // Non-element children also reach this branch, so a text node placed
                        // directly inside ac is stored under "#text"; such nodes have a null
                        // Attributes collection, which is why it is tested before reading name.
                        string name = node.Name.ToLower().Trim();
                        if (action.hashParameter.ContainsKey(name))
                        {
                            ArrayList alPara = (ArrayList)action.hashParameter[name];
                            parameter p = new parameter();
                            if (node.Attributes != null)
                            {
                                p.strInternalName = node.Attributes["name"] != null ? node.Attributes["name"].Value : null;
                            }
                            p.value = node.InnerText.Trim();
                            p.name = name;
                            alPara.Add(p);
                        }
                        else
                        {
                            // Example: <q name="n1">x</q><q>y</q> gives hashParameter["q"] holding
                            // two parameters, value x with strInternalName n1, then value y with
                            // null; GetControlValusInAction later uses only the first one's value.
                            ArrayList alPara=new ArrayList();
                            parameter p = new parameter();
                            if (node.Attributes != null)
                            {
                                p.strInternalName = node.Attributes["name"] != null ? node.Attributes["name"].Value : null;
                            }
                            p.value = node.InnerText.Trim();
                            p.name = name;
                            alPara.Add(p);
                            action.hashParameter = setHashtable(action.hashParameter, name, alPara);
                        }
                        break;
                }
            }
            return action;
        }
        private static Hashtable setHashtable(Hashtable ht, string key, object value)
        {
            // Keys are lower-cased for both the test and the add, and an existing key keeps its
            // value, so the first dz, brw or faceid wins; the same table comes back, so callers
            // can assign the result without switching instances.
            if (!ht.ContainsKey(key.ToLower()))
            {
                ht.Add(key.ToLower(), value);
            }
            return ht;
        }
        /// <summary>
        /// 保存rbtn节点的信息
        /// </summary>
        public static rbtn savenoderbtn(XmlNode xmlnode)
        {
            // Reads a radio group; up defaults to 1, so GetbrPostData sends the group unless the
            // layout opts out. help, hs and v are taken from children with the same names.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            rbtn myrbtn = new rbtn();
            myrbtn.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            myrbtn.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 1;
            myrbtn.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            myrbtn.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            myrbtn.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            myrbtn.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "help":
                        myrbtn.help = node.InnerText.Trim();
                        break;
                    case "hs":
                        myrbtn.hs = int.Parse(node.InnerText.Trim());
                        break;
                    case "v":
                        myrbtn.defvalue = node.InnerText.Trim();
                        break;
                }
                // Every child whose name contains mc anywhere, case-sensitively, such as mc, mc1
                // or mc2, adds its text to the mc list in document order. GetbrPostData looks for
                // one radio per entry, named id plus its index: id sex with two entries gives sex0
                // and sex1.
                if (node.Name.IndexOf("mc") >= 0)
                {
                    myrbtn.mc.Add(node.InnerText.Trim());
                }
            }
            return myrbtn;
        }
        /// <summary>
        /// 保存cbtn节点的信息
        /// </summary>
        public static cbtn savenodecbtn(XmlNode xmlnode)
        {
            // Reads a check box; up defaults to 1, and a missing id stays null rather than
            // becoming "" as in most other readers here.
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            cbtn mycbtn = new cbtn();
            mycbtn.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : null;
            mycbtn.up = xmlnode.Attributes["up"] != null ? int.Parse(xmlnode.Attributes["up"].Value) : 1;
            mycbtn.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mycbtn.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mycbtn.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mycbtn.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);
            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "help":
                        mycbtn.help = node.InnerText.Trim();
                        break;
                    case "hh":
                        mycbtn.hh = int.Parse(node.InnerText.Trim());
                        break;
                    case "hs":
                        mycbtn.hs = int.Parse(node.InnerText.Trim());
                        break;
                    case "mc":
                        mycbtn.mc = node.InnerText.Trim();
                        break;
                    case "v":
                        mycbtn.defvalue = node.InnerText.Trim();
                        break;
                }
            }
            return mycbtn;
        }
        /// <summary>
        /// 保存combobox节点的信息
        /// </summary>
        public static combobox savenodeComboBox(XmlNode xmlnode)
        {
            // Reads a cbox element. The s and c1 attributes become font size and colour strings.
            // line and fline children give widths from their text and colours from their own c1
            // attributes. Each opt child adds a ComboBoxContent with trimmed text and lower-cased
            // id. Optional strings left unset stay null rather than "".
            XmlNode node;
            XmlNodeList nodelist = xmlnode.ChildNodes;
            combobox mycombobox = new combobox();
            mycombobox.id = xmlnode.Attributes["id"] != null ? xmlnode.Attributes["id"].Value.ToLower() : "";
            mycombobox.x = xmlnode.Attributes["x"] == null ? -100 : int.Parse(xmlnode.Attributes["x"].Value);
            mycombobox.y = xmlnode.Attributes["y"] == null ? -100 : int.Parse(xmlnode.Attributes["y"].Value);
            mycombobox.w = xmlnode.Attributes["w"] == null ? 0 : int.Parse(xmlnode.Attributes["w"].Value);
            mycombobox.h = xmlnode.Attributes["h"] == null ? 0 : int.Parse(xmlnode.Attributes["h"].Value);

            mycombobox.FontSize = xmlnode.Attributes["s"] == null ? null : xmlnode.Attributes["s"].Value;
            mycombobox.FontColor = xmlnode.Attributes["c1"] == null ? null : xmlnode.Attributes["c1"].Value;

            for (int i = 0; i < nodelist.Count; i++)
            {
                node = nodelist.Item(i);
                switch (node.Name.ToLower())
                {
                    case "line":
                        mycombobox.LineWidth = node.InnerText.Trim();
                        mycombobox.LineColor = node.Attributes["c1"] == null ? null : node.Attributes["c1"].Value;
                        break;
                    case "fline":
                        mycombobox.FocusedLineWidth = node.InnerText.Trim();
                        mycombobox.FocusedLineColor = node.Attributes["c1"] == null ? null : node.Attributes["c1"].Value;
                        break;
                    case "opt":
                        ComboBoxContent cbc = new ComboBoxContent();
                        cbc.strValue = node.InnerText.Trim();
                        cbc.strID = node.Attributes["id"] == null ? null : node.Attributes["id"].Value.ToLower();
                        mycombobox.listComboBoxContent.Add(cbc);

                        break;
                    case "help":
                        mycombobox.help = node.InnerText.Trim();
                        break;
                    case "hh":
                        mycombobox.hh = int.Parse(node.InnerText.Trim());
                        break;
                    case "mc":
                        mycombobox.mc = node.InnerText.Trim();
                        break;
                    case "v":
                        mycombobox.defvalue = node.InnerText.Trim();
                        break;
                    case "up":
                        mycombobox.up=int.Parse(node.InnerText.Trim());
                        break;
                    case "hide":
                        mycombobox.hide = node.InnerText.Trim();
                        break;
                    case "name":
                        mycombobox.name = node.InnerText.Trim();
                        break;
                    case "label":
                        // A label child supplies no values of its own; its presence makes the
                        // method copy sep and pos from the cbox element's own attributes.
                        mycombobox.sep = xmlnode.Attributes["sep"] == null ? null : xmlnode.Attributes["sep"].Value;
                        mycombobox.pos = xmlnode.Attributes["pos"] == null ? null : xmlnode.Attributes["pos"].Value;
                        break;
                    case "focus":
                        XmlNodeList xnl = node.ChildNodes;
                        for (int j = 0; j < xnl.Count; j++)
                        {
                            XmlNode xn = xnl[j];
                            switch (xn.Name.ToLower())
                            {
                                // savenodemenu returns one menu per child of the menu element, and
                                // only the first is kept; a later menu child replaces it, and a
                                // menu element with no children makes back[0] throw
                                // ArgumentOutOfRangeException.
                                case "menu":
                                    ArrayList back;
                                    back = savenodemenu(xn);
                                    mycombobox.menu = ((menu)back[0]);
                                    break;
                            }
                        }
                        break;

                }
            }
            return mycombobox;
        }

        /// <summary>
        /// 获取一个控件的跳转地址
        /// </summary>
        public static string GetControlDz(object sender, out bool br, Hashtable hashselect)
        {
            // Resolves the destination of the clicked control. Buttons and link labels go through
            // GetStructDz with their parent's controls; a list view uses the focused row's action.
            // A dz that names a control with a non-empty value is replaced by that value,
            // otherwise the literal dz is returned, and "" means no destination.
            string dz = "";
            br=false;
            // Type names are compared as strings, so only the exact _Button and _LinkLabel types
            // match, while the is test for _ListView also accepts derived types.
            if (sender.GetType().Name.Equals("_Button"))
            {
                _Button btn = (_Button)sender;
                dz = GetStructDz(btn.__Name,out br, hashselect, btn.Parent.Controls);
            }
            if (sender.GetType().Name.Equals("_LinkLabel"))
            {
                _LinkLabel linkLabel = (_LinkLabel)sender;
                dz = GetStructDz(linkLabel.__Name,out br, hashselect, linkLabel.Parent.Controls);
            }
            if (sender is _ListView)
            {
                _ListView listView = (_ListView)sender;
                string dzlist = "";
                if (listView.FocusedItem != null)
                {
                    // Items for all pages are stored together, so the absolute index is (page - 1)
                    // × page size + row: page 2, 10 rows per page and the fourth row (index 3)
                    // select item 13. br stays false on this path.
                    item Item = (item)listView.__list.items[(listView.__PageNo - 1) * listView.__PageCount + listView.FocusedItem.Index];
                    action ActionControl = Item.ac;
                    if (ActionControl.hashParameter.ContainsKey("dz"))
                    {
                        dzlist = (string)ActionControl.hashParameter["dz"];
                        if (dzlist != "")
                        {
                            string str = "";
                            // dz is tried as a control id first: with a text box tagged addr
                            // holding x, dz addr becomes x; when nothing matches, str stays "" and
                            // the literal dz is kept.
                            GetControlByName(dzlist, out str, listView.Parent.Controls);
                            if (str != "")
                            {
                                dzlist = str;
                            }
                        }
                    }
                }

                dz = dzlist;
            }
            return dz;
        }
        public static string GetStructDz(string name,out  bool br, Hashtable hashselect, Control.ControlCollection container)
        {
            // Looks up the layout object stored for name; the entry must exist, because GetType on
            // a missing, null entry throws. Only link and btn objects are handled, and any other
            // type yields "" with br false. For these two, dz resolves through container as in
            // GetControlDz. br becomes true only when brw, trimmed, is exactly "1".
            br = false;
            string dz = "";
            switch (hashselect[name].GetType().Name)
            {
                case "link":
                    action ac= ((link)hashselect[name]).ac;
                    if (ac.hashParameter.ContainsKey("dz"))
                    {
                        dz = (string)ac.hashParameter["dz"];
                        if (dz != "")
                        {
                            string str = "";
                            GetControlByName(dz,out str,container);
                            if (str != "")
                            {
                                dz = str;
                            }
                        }
                    }
                    if (ac.hashParameter.ContainsKey("brw"))
                    {
                        if (((string)ac.hashParameter["brw"]).Trim() == "1")
                        {
                            br = true;
                        }
                    }

                    break;
                case "btn":

                    action actionBtn = ((btn)hashselect[name]).ac;
                    if (actionBtn.hashParameter.ContainsKey("dz"))
                    {
                        dz = (string)actionBtn.hashParameter["dz"];
                        if (dz != "")
                        {
                            string str = "";
                            GetControlByName(dz, out str, container);
                            if (str != "")
                            {
                                dz = str;
                            }
                        }
                    }
                    if (actionBtn.hashParameter.ContainsKey("brw"))
                    {
                        if (((string)actionBtn.hashParameter["brw"]).Trim() == "1")
                        {
                            br = true;
                        }
                    }
                    break;
            }

            return dz;
        }

        /// <summary>
        /// 根据区域界面上的控件获取相应的类
        /// </summary>
        public static objectclass GetStructByControl(object sender,Hashtable hashselect)
        {
            // Overload for callers that do not need br; the initial true is overwritten because
            // the other overload sets br to false.
            bool br=true;
            return GetStructByControl(sender, out br, hashselect);
        }
        /// <summary>
        /// 根据条件界面上的空间获得类
        /// </summary>
        public static objectclass GetStructByControl(object sender,out bool br,Hashtable hashselect)
        {
            // Maps a control to its parsed layout object through hashselect by the control's
            // __Name. _Button is tested on its own, while _LinkLabel, _ComboBox and _ListView form
            // one if/else chain. br is set to false and not changed afterwards. Unrecognised
            // sender types return null.
            objectclass ojbclass = null;
            br = false;
            if (sender.GetType().Name.Equals("_Button"))
            {
                _Button btn = (_Button)sender;
                ojbclass = GetStructFile(btn.__Name, hashselect);
            }
            if (sender.GetType().Name.Equals("_LinkLabel"))
            {
                _LinkLabel linkLabel = (_LinkLabel)sender;
                ojbclass = GetStructFile(linkLabel.__Name, hashselect);
            }

            else if (sender.GetType().Name.Equals("_ComboBox"))
            {
                _ComboBox combox = (_ComboBox)sender;
                ojbclass = GetStructFile(combox.__Name, hashselect);
            }
            else if (sender.GetType().Name.Equals("_ListView")) 
            {
                _ListView listview = (_ListView)sender;
                ojbclass = GetStructFile(listview.__Name, hashselect);
            }
            return ojbclass;
        }
        public static objectclass GetStructFile(string name, Hashtable hashselect)
        {
            // Returns hashselect[name] when its runtime type is named link, btn or listbox, and
            // null for any other type, so a _ComboBox whose entry is a combobox resolves to null;
            // a missing key throws on GetType.
            objectclass ojbclass = null;
            switch (hashselect[name].GetType().Name)
            {
                case "link":
                    ojbclass=(link)hashselect[name];
                    break;
                case "btn":
                    ojbclass=(btn)hashselect[name];
                    break;
                case "listbox":
                    ojbclass=(listbox)hashselect[name];
                    break;
            
            }
            return ojbclass;
        }

        /// <summary>
        /// 得到Br条码的信息
        /// </summary>
        /// <returns></returns>
        public static string GetbrPostData(out bool bl, string url, interfaceinfo intfaceinfo, Control.ControlCollection control)
        {


            // Builds the XML body for the server and reports validation through bl:
            // <appid><m>IMEI</m><dz>url</dz><interfaceid>…</interfaceid></appid>. Example: app a1,
            // interface f1 and an edit name holding Tom give
            // <a1><m>IMEI</m><dz>url</dz><f1><name>Tom</name></f1></a1>. Values pass through
            // FormCodeIdentify.XmlText, while url and element names go in unchanged.
            bl = true;
            string strError = "";
            //得到br的数据
            string brPostData = "";
            string brValue = "";
            brPostData = "<" + pageclass.appinfoid + ">"
                             + "<m>" + GetIMEI.GetIMEINumber()
                             + "</m><dz>" + url + "</dz>";
            if (!intfaceinfo.id.Equals(""))
            {
                //界面id
                brPostData = brPostData + "<" + intfaceinfo.id + ">";
                //得到数据
                for (int i = 0; i < intfaceinfo.vbItemList.Count; i++)
                {
                    // Only items whose up flag is 1 contribute. The flag defaults to 0 for labels,
                    // links and buttons but to 1 for edits, radio groups and check boxes. A
                    // listbox's up is a string and is compared with "1".
                    switch (intfaceinfo.vbItemList[i].GetType().Name)
                    {
                        case "label":
                            label lbl = (label)intfaceinfo.vbItemList[i];
                            _Label lblControl;
                            if (lbl.up == 1)
                            {
                                lblControl = (_Label)GetControlByName(lbl.id, out brValue, control);
                                brPostData = brPostData + "<" + lbl.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + lbl.id + ">";
                            }
                            break;
                        case "btn":
                            btn bt = (btn)intfaceinfo.vbItemList[i];
                            _Button btnControl;
                            if (bt.up == 1)
                            {
                                btnControl = (_Button)GetControlByName(bt.id, out brValue, control);
                                brPostData = brPostData + "<" + bt.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + bt.id + ">";
                            }
                            break;
                        case "link":
                            link lk = (link)intfaceinfo.vbItemList[i];
                            _LinkLabel linkControl;
                            if (lk.up == 1)
                            {
                                linkControl = (_LinkLabel)GetControlByName(lk.id, out brValue, control);
                                brPostData = brPostData + "<" + lk.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + lk.id + ">";
                            }
                            break;
                        case "edit":
                            edit ed = (edit)intfaceinfo.vbItemList[i];
                            _TextBox textControl;

                            if (ed.up == 1)
                            {
                                textControl = (_TextBox)GetControlByName(ed.id, out brValue, control);

                                //正则验证是否正确
                                if (ed.checkrules.Length > 0)
                                {
                                    // A failed match appends err, or name plus a fixed complaint,
                                    // to strError and clears bl, but the value is still written
                                    // into the body. Regex.Match succeeds on a match anywhere
                                    // unless the pattern is anchored, so \d accepts ab1.
                                    string check = ed.checkrules;
                                    Regex reg = new Regex(check);
                                    Match ma = reg.Match(brValue);
                                    if (!ma.Success)
                                    {
                                        if (ed.err.Length > 0)
                                        {
                                            strError = strError + ed.err + "\r\n";
                                        }
                                        else
                                        {
                                            strError = strError + ed.name + "录入的信息不符合要求!" + "\r\n";
                                        }

                                        bl = false;
                                    }
                                }
                                brPostData = brPostData + "<" + ed.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + ed.id + ">";
                            }
                            break;
                        case "rbtn":
                            rbtn rbt = (rbtn)intfaceinfo.vbItemList[i];
                            _RadioButton rbtnControl;
                            if (rbt.up == 1)
                            {
                                for (int k = 0; k < rbt.mc.Count; k++)
                                {
                                    // Each radio is looked up by id plus index. GetControlByName
                                    // returns null for an unchecked radio of that name, hence the
                                    // null test. Only a checked radio writes an element, and it is
                                    // written under the group's id.
                                    rbtnControl = (_RadioButton)GetControlByName(rbt.id + k, out brValue, control);
                                    if (rbtnControl != null)
                                    {
                                        if (rbtnControl.Checked)
                                        {
                                            brPostData = brPostData + "<" + rbt.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + rbt.id + ">";  
                                        }
                                    }
                                }
                            }
                            break;
                        case "cbtn":
                            cbtn cbt = (cbtn)intfaceinfo.vbItemList[i];
                            _CheckBox checkboxControl;
                            if (cbt.up == 1)
                            {
                                checkboxControl = (_CheckBox)GetControlByName(cbt.id, out brValue, control);
                                // An unchecked box adds nothing and a checked one sends its text;
                                // the control is expected to exist for every cbtn marked for
                                // sending.
                                if (checkboxControl.Checked)
                                {
                                    brPostData = brPostData + "<" + cbt.id + ">" + FormCodeIdentify.XmlText(brValue) + "</" + cbt.id + ">";
                                }
                            }
                            break;
                        case "listbox":
                            listbox lbox = (listbox)intfaceinfo.vbItemList[i];
                            _ListView listView;
                            if (lbox.up.Equals("1"))
                            {
                                listView = (_ListView)GetControlByName(lbox.id, out brValue, control);
                                if (listView.FocusedItem != null)
                                {
                                    // The selected row is located as in GetControlDz, but the page
                                    // size comes from int.Parse(lbox.page). The item id and each
                                    // column's mc are taken from the parsed layout, not from text
                                    // read off the control.
                                    item Item = (item)lbox.items[(listView.__PageNo - 1) * int.Parse(lbox.page) + listView.FocusedItem.Index];
                                    brPostData = brPostData + "<" + lbox.id + "><" + Item.id + ">";
                                    for (int k = 0; k < Item.column.Count; k++)
                                    {
                                        column c = (column)Item.column[k];
                                        brPostData = brPostData + "<" + c.id + ">" + FormCodeIdentify.XmlText(c.mc) + "</" + c.id + ">";
                                    }

                                    brPostData = brPostData + "</" + Item.id + "></" + lbox.id + ">";
                                }
                            }
                            break;
                    }


                }
                // The interface element is closed here and the app element after the if, so an
                // interface with id "" still produces a well-formed body holding just m and dz.
                brPostData = brPostData + "</" + intfaceinfo.id + ">";
            }
            brPostData = brPostData + "</" + pageclass.appinfoid + ">";
            // Messages from every failing edit are shown together in one box once the body is
            // complete; the body is returned either way, and callers decide from bl whether to use
            // it.
            if (!bl)
            {

                MessageBox.Show(strError);
            }
            return brPostData;
        }

        

        /// <summary>
        /// 根据控件名获得它的值
        /// </summary>
        /// <returns></returns>
        public static Object GetControlByName(string id, out string value, Control.ControlCollection controls)
        {
            // Searches the direct children of controls, not nested ones, for the first recognised
            // control whose tag starts with id; id is trimmed and lower-cased, tags are compared
            // unchanged. Most types return their text as value, and a check box returns "" when
            // unchecked. An empty id matches the first such control, and no match gives null with
            // "".
            value = "";
            id = id.ToLower().Trim();
            string str = "";
            string rbValue = "";
            int index = 0;
            Control rbControl = null;
            foreach (Control childControl in controls)
            {
                if (childControl is _TextBox || childControl is _RadioButton || childControl is _CheckBox || childControl is _LinkLabel || childControl is _Label || childControl is _Button || childControl is _ComboBox || childControl is _ListView)
                {
                    string tag = "";
                    //符合类型时是真的
                    if (childControl.GetType().Name.Equals("_Button"))
                    {
                        {
                            tag = ((_Button)childControl).__Tag;
                            str = ((_Button)childControl).Text;
                        }

                    }
                    else if (childControl.GetType().Name.Equals("_TextBox"))
                    {
                        tag = ((_TextBox)childControl).__Tag;
                        str = ((_TextBox)childControl).Text;
                    }
                    else if (childControl.GetType().Name.Equals("_ComboBox"))
                    {
                        tag = ((_ComboBox)childControl).__Tag;
                        str = ((_ComboBox)childControl).Text;
                    }
                    else if (childControl.GetType().Name.Equals("_RadioButton"))
                    {
                        // Radios are matched on __Name rather than __Tag and are never returned
                        // inside the loop: each radio whose name starts with id is counted, and
                        // the last checked one is remembered.
                        tag = ((_RadioButton)childControl).__Name;
                        if (tag.StartsWith(id))
                        {
                            index++;
                            if (((_RadioButton)childControl).Checked)
                            {
                                rbValue = ((_RadioButton)childControl).Text;
                                rbControl = childControl;
                            }
                        }
                    }
                    else if (childControl.GetType().Name.Equals("_CheckBox"))
                    {
                        if (((_CheckBox)childControl).Checked)
                        {
                            tag = ((_CheckBox)childControl).__Tag;
                            str = ((_CheckBox)childControl).Text;
                        }
                        else
                        {
                            tag = ((_CheckBox)childControl).__Tag;
                            str = "";
                        }
                    }
                    else if (childControl.GetType().Name.Equals("_Label"))
                    {
                        tag = ((_Label)childControl).__Tag;
                        str = ((_Label)childControl).Text;
                    }
                    else if (childControl.GetType().Name.Equals("_LinkLabel"))
                    {
                        tag = ((_LinkLabel)childControl).__Tag;
                        str = ((_LinkLabel)childControl).Text;
                    }
                    else if (childControl.GetType().Name.Equals("_ListView"))
                    {
                        tag = ((_ListView)childControl).__Tag;
                    }
                    // Because any other match returns at once, a matching text box or label wins
                    // over matching radios even when the radios come earlier in the collection.
                    if (!childControl.GetType().Name.Equals("_RadioButton"))
                    {
                        if (childControl is _ListView)
                        {
                            _ListView listView = (_ListView)childControl;
                            // A list view matches when its list id equals id exactly, and value
                            // then stays "". Otherwise the focused row's columns are searched, and
                            // a column with that id returns the list view with the column's mc as
                            // value. List views never reach the tag test below, since both
                            // branches return or continue.
                            if (listView.__list.id.Equals(id))
                            {
                                return childControl;
                            }
                            else
                            {
                                if (listView.FocusedItem != null)
                                {
                                    item Item = (item)listView.__list.items[(listView.__PageNo - 1) * listView.__PageCount + listView.FocusedItem.Index];
                                    for (int i = 0; i < Item.column.Count; i++)
                                    {
                                        column c = (column)Item.column[i];
                                        if (c.id.Equals(id))
                                        {
                                            value = c.mc;
                                            return childControl;
                                        }
                                    }
                                    continue;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        if (tag.StartsWith(id))
                        {
                            value = str;
                            return childControl;
                        }
                    }
                }

            }

            // After the scan, if any radio matched, the checked one and its text are returned, or
            // null and "" when none was checked: radios sex0 unchecked and sex1 checked with text
            // F give sex1 and F for id sex.
            if (index > 0)
            {
                value = rbValue;
                return rbControl;
            }
            else
            {
                value = "";
                return null;
            }
        }
        /// <summary>
        /// 的到一个布局文件里的元素
        /// </summary>
        public static objectclass GetStructByControl(string name, interfaceinfo intfaceinfo)
        {
            // Returns the first vbItemList entry whose id equals name exactly, or null; parsed ids
            // are lower-cased, so name must be lower-case to match.
            for (int i = 0; i < intfaceinfo.vbItemList.Count; i++)
            {
                if (((objectclass)intfaceinfo.vbItemList[i]).id.Equals(name))
                {                    
                    return (objectclass)intfaceinfo.vbItemList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// 使用正则验证文本框的内容
        /// </summary>
        public static void GetRuleByTextControl(string interfaceid, _TextBox text)
        {

            // Finds the edit description for a text box through the current app
            // (pageclass.appinfoid), the interface interfaceid and the box's __Tag. It tests the
            // box's text against checkrules and shows err, or name plus a fixed complaint, on
            // failure. Nothing is returned, so callers only get the message box.
            appinfo appInfo = (appinfo)pageclass.hashapp[pageclass.appinfoid];//要进行处理的界面
            interfaceinfo interInfo = (interfaceinfo)appInfo.hashfaceinfo[interfaceid];//具体界面
            edit editInfo = (edit)GetStructByControl(text.__Tag, interInfo);


            if (editInfo.checkrules.Length > 0)
            {
                string check = editInfo.checkrules;
                Regex reg = new Regex(check);
                // Regex.Match finds a match anywhere in the text unless anchored: checkrules
                // [0-9]+ accepts ab1, while ^[0-9]+$ rejects it.
                Match ma = reg.Match(text.Text);
                if (!ma.Success)
                {
                    string strinfomation = "";
                    if (editInfo.err.Length > 0)
                    {
                        strinfomation += editInfo.err;
                    }
                    else
                    {
                        strinfomation = strinfomation + editInfo.name + "录入的信息不符合要求!";
                    }

                    MessageBox.Show(strinfomation);
                }
            }
        }

       
        /// <summary>
        /// 取得指定位置的控件，并判断它是否为滚动条
        /// </summary>
        /// <param name="index"></param>
        /// <param name="control"></param>
        public static bool GetControlFocus(int index, out Control control, Control.ControlCollection controls)
        {
             // Hands back the control at index through control and reports whether it is a
             // ScrollBar; an index outside the collection makes the indexer throw.
             control = controls[index];

            if (control is  System.Windows.Forms.ScrollBar)
            {
                 return true;
            }
            return false;
        }
        /// <summary>
        /// 设置控件的默认值
        /// </summary>
        public static void SetDefValues(Hashtable ht, Graphics g, Font font, Control.ControlCollection controls)
        {

            // Writes each entry of ht into the control GetControlByName finds for its key,
            // skipping keys with no match. Hashtable enumeration order is not defined, so neither
            // is the order of writes. The first exception ends the loop, and its message is shown.
            try
            {
                object control = new object();
                string str = "";
                {
                    foreach (DictionaryEntry de in ht)
                    {
                        control = GetControlByName(de.Key.ToString(), out str, controls);
                        if (control != null)
                        {
                            switch (control.GetType().Name)
                            { 
                                case "_Label":
                                    _Label control1 = (_Label)control;
                                    // A label narrower than its new text is widened to the
                                    // measured width plus 8, with at least 20 in height: text
                                    // measuring 50 by 14 on a 40-wide label gives 58 by 20. A
                                    // label already wide enough keeps its size.
                                    SizeF strsize = g.MeasureString(de.Value.ToString(), font);
                                    if (control1.Width < (int)strsize.Width)
                                    {
                                        if (strsize.Height < 20)
                                        {
                                            strsize.Height = 20;
                                        }
                                        strsize.Width += 8;
                                        control1.Size = new System.Drawing.Size((int)strsize.Width, (int)strsize.Height);
                                    }
                                    control1.Text = de.Value.ToString();
                                    break;
                                case "_TextBox":
                                    _TextBox txt = (_TextBox)control;
                                    txt.Text = de.Value.ToString();
                                    break;
                                case "_RadioButton":
                                    _RadioButton rbtn = (_RadioButton)control;
                                    // Radio buttons and check boxes are checked regardless of the
                                    // value. For a radio group GetControlByName returns the
                                    // checked member, so a group with none checked yields null and
                                    // is skipped.
                                    rbtn.Checked = true;
                                    break;
                                case "_CheckBox":
                                    _CheckBox chk = (_CheckBox)control;
                                    chk.Checked = true;
                                    break;
                                case "_ComboBox":
                                    _ComboBox combobox = (_ComboBox)control;
                                    string info = de.Value.ToString().Trim();
                                    combobox.Text = info;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }




        /// <summary>
        /// 得到连接上指定网址服务器返回的XML
        /// </summary>
        public static string GetHttpXml(string url, string post)
        {
            // Posts post as UTF-8 to strUrl and returns the reply as a string. A gzip-encoded
            // reply is read completely, inflated with GZIP.inflate, converted with
            // CXMLParse.ConverByteToString and cut to start at its first '<'. Any other reply is
            // read as UTF-8 text. Errors from GetResponse reach the caller, and the finally block
            // closes the response and readers.
            string result = "";
            HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(strUrl);
            byte[] bpost = Encoding.UTF8.GetBytes(post);

            // ContentLength is the byte count of bpost, not the character count of post; for text
            // holding Chinese characters the two differ, and the declared length must match the
            // bytes written.
            myReq.ContentType = "text/html; charset=UTF-8";
            myReq.Method = "POST";

            myReq.ContentLength = bpost.Length;


            Stream myStreamReq = myReq.GetRequestStream();
            myStreamReq.Write(bpost, 0, bpost.Length);
            myStreamReq.Close();
            myReq.KeepAlive = false;
            //返回Response
            HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();

            //根据Response获取用于读取的流
            Encoding encoding = Encoding.UTF8;
            Stream myStreamResp = HttpWResp.GetResponseStream();
            // Both readers wrap the same response stream; each branch reads through only one of
            // them, so they never compete for bytes.
            StreamReader TextReader = new StreamReader(myStreamResp, encoding);
            BinaryReader br = new BinaryReader(myStreamResp);
            try
            {
                // ContentEncoding is compared exactly with "gzip"; any other value, including a
                // differently cased one, takes the plain-text branch.
                if (HttpWResp.ContentEncoding == "gzip")
                {
                    int bufferSize = 4096;
                    byte[] inBuffer = new byte[bufferSize];
                    int totalLength = 0;
                    ArrayList al = new ArrayList();
                    // ReadBytes returns up to 4096 bytes and an empty array at end of stream; a
                    // 9000-byte reply arrives as 4096, 4096 and 808 bytes, and totalLength ends at
                    // 9000.
                    while (true)
                    {
                        inBuffer = br.ReadBytes(bufferSize);
                        if (inBuffer.Length == 0)
                        {
                            break;
                        }
                        totalLength += inBuffer.Length;
                        al.Add(inBuffer);
                    }

                    // The chunks are copied back to back into one array of totalLength so the
                    // inflater receives the whole compressed stream at once.
                    byte[] newBuffer = new byte[totalLength];
                    int i = 0;
                    for (int j = 0; j < al.Count; j++)
                    {
                        byte[] temp = (byte[])al[j];
                        for (int m = 0; m < temp.Length; m++)
                        {
                            newBuffer[i] = temp[m];
                            i++;
                        }
                    }

                    byte[] newbytes = obdato.GZIP.inflate(newBuffer);
                    string t = CXMLParse.ConverByteToString(newbytes, newbytes.Length);

                    // Anything before the first '<' is dropped; a reply with no '<' makes IndexOf
                    // return -1 and Substring throw.
                    result = t.Substring(t.IndexOf("<"));
                }
                else
                {
                    string str = TextReader.ReadToEnd();
                    result = str;
                }
            }
            finally
            {
                HttpWResp.Close();
                myStreamResp.Close();
                br.Close();
                TextReader.Close();
            }

            return result;
        }

        /// <summary>
        /// 把xml数据转换成interface类型
        /// </summary>
        public static interfaceinfo GetInterfaceByXml(string xml)
        {
            // Parses xml and, when the root element is named interface, reads the first interface
            // element through saveinterface; any other root yields an empty interfaceinfo of type
            // "1". Malformed xml makes LoadXml throw XmlException to the caller.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            
            interfaceinfo mydata = new interfaceinfo("1");
            if (xmldoc.DocumentElement.Name.ToLower().Equals("interface"))
            {

                XmlNode xnode = xmldoc.GetElementsByTagName("interface").Item(0);
                mydata= saveinterface(xnode);
            }
            return mydata;
        }

        /// <summary>
        /// 得到指定对象的值，返回Hashtable 通过才参数第一个值
        /// </summary>
        public static  string GetPageData (object sender,out Hashtable ht, Control.ControlCollection controls,Hashtable hashselect)
        {
            // Finds the action behind a clicked button, link label or focused list row through
            // hashselect. It returns that action's faceid and fills ht with the form values the
            // action names. For other senders, or when no row is focused, faceid is "" and ht a
            // new empty table.
            string faceid = "";
            ht = new Hashtable();
            if (sender.GetType().Name.Equals("_Button"))
            {
                _Button button = (_Button)sender;
                btn btnControl=(btn)hashselect[button.__Name];
                GetControlValusInAction(ref faceid, btnControl.ac, ref ht,controls);
            }
            if (sender.GetType().Name.Equals("_LinkLabel"))
            {
                _LinkLabel linkLabel = (_LinkLabel)sender;
                link linkControl = (link)hashselect[linkLabel.__Name];
                GetControlValusInAction(ref faceid, linkControl.ac, ref ht, controls);
            }
            if (sender.GetType().Name.Equals("_ListView"))
            {
                _ListView listView = (_ListView)sender;
                listbox listControl = (listbox)hashselect[listView.__Name];
                if (listView.FocusedItem != null)
                {
                    // The row index uses the listbox's page text parsed as an integer: with page
                    // 3, the first row on the second page is item (2 - 1) × 3 + 0 = 3.
                    item Item = (item)listControl.items[(listView.__PageNo - 1) * int.Parse(listControl.page) + listView.FocusedItem.Index];
                    GetControlValusInAction(ref faceid, Item.ac, ref ht, controls);
                }
            }

            return faceid;
        }
        /// <summary>
        /// 的到操作内具体控件的值
        /// </summary>
        public static void GetControlValusInAction(ref string faceid, action actionControl, ref Hashtable hashControlValues,Control.ControlCollection controls)
        {

            // Reads faceid from the action, null if it has none, then works on a copy of its table
            // without dz, brw and faceid, so only ArrayList entries remain. For each remaining
            // key, the first parameter's value names a control whose value replaces the list.
            // Example: faceid F2 plus <user>txtname</user>, with txtname holding Tom, gives f2 and
            // {user: Tom}.
            faceid = (string)actionControl.hashParameter["faceid"];
            //得到表单信息
            Hashtable hashT = (Hashtable)actionControl.hashParameter.Clone();
            if (hashT.ContainsKey("faceid"))
            {
                hashT.Remove("faceid");
            }
            if (hashT.ContainsKey("dz"))
            {
                hashT.Remove("dz");
            }
            if (hashT.ContainsKey("brw"))
            {
                hashT.Remove("brw");
            }
            hashControlValues = hashT;
            // The keys are copied first because assigning through the indexer while enumerating
            // Keys would make the enumerator throw InvalidOperationException.
            ArrayList alKeys = new ArrayList(hashControlValues.Keys);
            for (int i = 0; i < alKeys.Count; i++)
            {
                string str = "";
                // Only the first parameter's value is used as the control id; further children
                // with the same name are ignored here.
                GetControlByName(((parameter)((ArrayList)hashControlValues[alKeys[i]])[0]).value, out str,  controls);
                // A control that is not found leaves str "", so its key maps to an empty string
                // rather than being removed.
                hashControlValues[alKeys[i]] = str;
            }

            
        }

        private static string ConverByteToString(Byte[] buffer, int iSize)
        {
            // Decodes the first iSize bytes of buffer as UTF-8 by sizing a char array with
            // GetCharCount and filling it with GetChars; invalid byte sequences become replacement
            // characters under Encoding.UTF8's default fallback.
            Decoder dec = Encoding.UTF8.GetDecoder(); //使用utf8格式对buffer进行解码  

            int charCount = dec.GetCharCount(buffer, 0, iSize);

            char[] chars = new char[charCount];

            dec.GetChars(buffer, 0, iSize, chars, 0);

            return new String(chars);//返回字符串  
        }

        /// <summary>
        /// 将获取到的list信息显示到应用程序上
        /// </summary>
        /// <returns></returns>
        public static string frmShow(ArrayList ItemList)
        {
            // Joins the trimmed mc text of label items whose mc is not blank, skipping other item
            // types. A label with hh 1 is preceded by CRLF unless it is at list position 0. Labels
            // A then B with hh 1 give "A\r\nB". A skipped button at position 0 followed by such a
            // label starts the result with CRLF.
            string str = "";
            for (int i = 0; i < ItemList.Count; i++)
            {
                if (ItemList[i].GetType().Name.Equals("label") && ((label)ItemList[i]).mc.Trim().Length > 0)
                {
                    if (((label)ItemList[i]).hh == 1 && i > 0)
                    {
                        str += "\r\n";
                    }
                    str +=  ((label)ItemList[i]).mc.Trim();
                }
            }
            return str;
        }

        public static Hashtable OpenRule(String interfaceid, Control.ControlCollection controls, out string sCodeInfo, action ac, ref action returnAc , ref bool bMenuReturn)
        {
            // Shows the scanning form for interfaceid and turns its result into a table mapping
            // rule prompt names to scanned values. An action whose id is "10" goes to ShowIdenFrm
            // instead and returns an empty table with sCodeInfo "". Any other id shows
            // FormCodeIdentify modally and copies its outputs before disposing it.
            Hashtable hashC = new Hashtable();
            sCodeInfo = "";
            returnAc = null;
            if (ac.id != null)
            {
                if (ac.id.Equals("10"))
                {
                    ShowIdenFrm(interfaceid);
                }
                else
                {
                    FormCodeIdentify formCodeIdentify = new FormCodeIdentify(interfaceid);
                    formCodeIdentify.ShowDialog();
                    sCodeInfo = formCodeIdentify.sCodeInfo;
                    // The form's outputs are used when it produced a result list or asked to
                    // return to a menu; otherwise the table stays empty and returnAc stays null.
                    if (formCodeIdentify.ResultList != null || formCodeIdentify.bMenuReturn)
                    {
                        if (formCodeIdentify.returnACtion != null)
                        {
                            returnAc = formCodeIdentify.returnACtion;
                        }

                        rule rul = formCodeIdentify.returnRule;
                        if (formCodeIdentify.ResultList != null && formCodeIdentify.ResultList.Length > 0)
                        {
                            // ResultList is read by position against listRule, the prompt names
                            // saverule gathered in document order: listRule [name, tel] with
                            // results [Tom, 123] yields {name: Tom, tel: 123}. ResultList needs at
                            // least listRule.Count entries.
                            for (int i = 0; i < rul.listRule.Count; i++)
                            {
                                hashC.Add(rul.listRule[i], formCodeIdentify.ResultList[i]);
                            }
                        }
                    }
                    bMenuReturn = formCodeIdentify.bMenuReturn;
                    formCodeIdentify.Dispose();
                }
            }
            else
            {
                // Same steps as the branch above, for an action that had no id attribute, which
                // savenodeaction leaves null.
                FormCodeIdentify formCodeIdentify = new FormCodeIdentify(interfaceid);
                formCodeIdentify.ShowDialog();
                sCodeInfo = formCodeIdentify.sCodeInfo;
                if (formCodeIdentify.ResultList != null || formCodeIdentify.bMenuReturn)
                {
                    if (formCodeIdentify.returnACtion != null)
                    {
                        returnAc = formCodeIdentify.returnACtion;
                    }

                    rule rul = formCodeIdentify.returnRule;
                    if (formCodeIdentify.ResultList != null && formCodeIdentify.ResultList.Length > 0)
                    {
                        for (int i = 0; i < rul.listRule.Count; i++)
                        {
                            hashC.Add(rul.listRule[i], formCodeIdentify.ResultList[i]);
                        }
                    }
                    
                }
                bMenuReturn = formCodeIdentify.bMenuReturn;
                formCodeIdentify.Dispose();
            } 
            return hashC;

        }

        /// <summary>
        /// 显示条码识别界面并处理识别结果
        /// </summary>
        /// <param name="interfaceid"></param>
        private static void ShowIdenFrm(string interfaceid)
        {
            try
            {
                // Shows the scanning form. When it closes with isRealy false, the form is disposed
                // and the method calls itself for a fresh one, so the user stays in the scanner
                // until a read is accepted. Each retry, and each detail form asking to scan again,
                // adds a nested call. Exceptions not caught in ShowInfo end the loop with a
                // message.
                FormCodeIdentify identify = new FormCodeIdentify(interfaceid, true);
                identify.ShowDialog();

                if (!identify.isRealy)
                {
                    identify.Dispose();
                    ShowIdenFrm(interfaceid);
                    return;
                }
                else
                {
                    if (identify.myQRCode != null)
                    {
                        ShowInfo(identify.myQRCode, interfaceid);
                    }
                }

                identify.Dispose();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// 根据条码类型，调用手机浏览器进行连接
        /// </summary>
        /// <param name="qrCode"></param>
        private static void ShowInfo(QRCode qrCode, string interfaceid)
        {
            // Dispatches on the decoded code type. Most cases first append a line to
            // GetFilePath.CODELOG_FILE_NAME when ReplaceValue.logCount() allows it, swallowing
            // logging errors, then act in finally so the action still runs. Some cases open a
            // browser with a URL built from the code and the IMEI; others show a detail form.
            if (qrCode != null)
            {
                GetIMEI g=new GetIMEI();
                object codeValue = qrCode.CodeContent;
                string url = "";
                switch (qrCode.CodeType)
                {
                    //商品条码  {"EANCODE"值}   
                    case QRCodeType.CodeParity:
                        CodeParity eancode = (CodeParity)codeValue;
                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                // File.AppendText also creates a missing file, so the Exists test
                                // only chooses between two calls that both yield a writer, closed
                                // once the line is written.
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                // Each log line starts with a one-digit type prefix followed by
                                // tagged fields, each value passed through
                                // ReplaceValue.replaceValue: code 123 is logged as 0EANCODE:123
                                // when replaceValue leaves it unchanged.
                                StringBuilder info1 = new StringBuilder("0");
                                info1.Append("EANCODE:").Append(ReplaceValue.replaceValue(eancode.EANCODE));
                                sw.WriteLine(info1.ToString());

                                sw.Close();
                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                url = "http://www.barcode-service.example/compare/wapsearch/server.jsp";
                                url += "?code=";
                                url += eancode.EANCODE;
                                url += "&type=1&ver=";
                                url += GetIMEI.GetIMEINumber();
                                // The browser executable gets the URL as its command line, with
                                // the code and the IMEI appended as query values.
                                CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                            }
                            catch
                            {
                                MessageBox.Show("连接网络失败");
                            }
                        }
                        break;

                    //单位条码  {"DWCODE"值}    
                    case QRCodeType.CodeDW:
                        CodeDW dw = (CodeDW)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("1");
                                info1.Append("DW:U:").Append(ReplaceValue.replaceValue(dw.DWCODE));
                                
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                url = "http://wap.code-portal.example/d/";
                                url += "?dw=";
                                url += dw.DWCODE;
                                url += "&ver=";
                                url += GetIMEI.GetIMEINumber();
                                CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                            }
                            catch
                            {
                                MessageBox.Show("连接网络失败");
                            }
                        }
                        break;

                    case QRCodeType.CodeDX:
                        CodeDX dx = (CodeDX)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("2");
                                info1.Append("DX:").Append(ReplaceValue.replaceValue(dx.DXCODE));
                                sw.WriteLine(info1.ToString());
                                sw.Close();
                            }

                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                // Compares the code with one fixed string and, on a match, sends a
                                // fixed short message through SendSMSMsg; any other code of this
                                // type is logged and nothing further happens.
                                if (dx.DXCODE.Equals("SS.VOTE.A.20070115"))
                                {
                                    SendSMSMsg("5550100", "Sy");
                                }
                            }

                            catch
                            { }
                        }
                        break;


                    //名片条码
                    case QRCodeType.CodeCard:
                        CodeCard card = (CodeCard)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("3");
                                info1.Append("N:").Append(ReplaceValue.replaceValue(card.N));
                                info1.Append("TIL:").Append(ReplaceValue.replaceValue(card.TIL));
                                info1.Append("DIV:").Append(ReplaceValue.replaceValue(card.DIV));
                                info1.Append("COR:").Append(ReplaceValue.replaceValue(card.COR));
                                info1.Append("ADR:").Append(ReplaceValue.replaceValue(card.ADR));
                                info1.Append("ZIP:").Append(ReplaceValue.replaceValue(card.ZIP));
                                info1.Append("TEL:").Append(ReplaceValue.replaceValue(card.TEL));
                                info1.Append("M:").Append(ReplaceValue.replaceValue(card.M));
                                info1.Append("FAX:").Append(ReplaceValue.replaceValue(card.FAX));
                                info1.Append("EM:").Append(ReplaceValue.replaceValue(card.EM));
                                info1.Append("URL:").Append(ReplaceValue.replaceValue(card.URL));
                                sw.WriteLine(info1.ToString());
                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                // The detail form starts with ShowCodeIdentify true; if it is
                                // still true when the dialog closes, ShowIdenFrm reopens the
                                // scanner, otherwise the flow ends. The SM, mail, text, wap, sms
                                // and ivr cases repeat this pattern with their own forms.
                                QRCodeCard Form = new QRCodeCard(card);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //短信条码
                    case QRCodeType.CodeSM:
                        CodeSM sm = (CodeSM)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("4");
                                info1.Append("SM:").Append(ReplaceValue.replaceValue(sm.SM));
                                info1.Append("TXT:").Append(ReplaceValue.replaceValue(sm.TXT));
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeSM Form = new QRCodeSM(sm);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //邮件条码
                    case QRCodeType.CodeMail:
                        CodeMail mail = (CodeMail)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("5");
                                info1.Append("TO:").Append(ReplaceValue.replaceValue(mail.TO));
                                info1.Append("SUB:").Append(ReplaceValue.replaceValue(mail.SUB));
                                info1.Append("TXT:").Append(ReplaceValue.replaceValue(mail.TXT));
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeMail Form = new QRCodeMail(mail);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //文本条码
                    case QRCodeType.CodeTxt:
                        CodeTxt txt = (CodeTxt)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("6");
                                info1.Append("SUB:").Append(ReplaceValue.replaceValue(txt.SUB));
                                info1.Append("TXT:").Append(ReplaceValue.replaceValue(txt.TXT));
                                sw.WriteLine(info1.ToString());

                                sw.Close();
                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeTxt Form = new QRCodeTxt(txt);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //网址条码
                    case QRCodeType.CodeWap:
                        CodeWap wap = (CodeWap)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("7");
                                info1.Append("BN:").Append(ReplaceValue.replaceValue(wap.BN));
                                info1.Append("INTR:").Append(ReplaceValue.replaceValue(wap.INTR));
                                info1.Append("COD:").Append(ReplaceValue.replaceValue(wap.COD));
                                info1.Append("ST:").Append(ReplaceValue.replaceValue(wap.ST));
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeWap Form = new QRCodeWap(wap);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //短信息条码
                    case QRCodeType.CodeSms:
                        CodeSms sms = (CodeSms)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("8");
                                info1.Append("BN:").Append(ReplaceValue.replaceValue(sms.BN));
                                info1.Append("INTR:").Append(ReplaceValue.replaceValue(sms.INTR));
                                info1.Append("DG:").Append(ReplaceValue.replaceValue(sms.DG));
                                info1.Append("SID:").Append(ReplaceValue.replaceValue(sms.SID));
                                info1.Append("ST:").Append(ReplaceValue.replaceValue(sms.ST));
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeSms Form = new QRCodeSms(sms);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();
                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;

                    //电话呼叫条码
                    case QRCodeType.CodeIvr:
                        CodeIvr ivr = (CodeIvr)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder("9");
                                info1.Append("BN:").Append(ReplaceValue.replaceValue(ivr.BN));
                                info1.Append("INTR:").Append(ReplaceValue.replaceValue(ivr.INTR));
                                info1.Append("IVR:").Append(ReplaceValue.replaceValue(ivr.IVR));
                                info1.Append("ST:").Append(ReplaceValue.replaceValue(ivr.ST));
                                sw.WriteLine(info1.ToString());

                                sw.Close();

                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                QRCodeIvr Form = new QRCodeIvr(ivr);
                                Form.ShowCodeIdentify = true;
                                Form.ShowDialog();
                                if (Form.ShowCodeIdentify)
                                {
                                    Form.Dispose();

                                    ShowIdenFrm(interfaceid);
                                }
                                else
                                {
                                    Form.Dispose();
                                }
                            }
                            catch
                            { }
                        }
                        break;


                    //防伪条码
                    case QRCodeType.CodeFw:
                        CodeFw fw = (CodeFw)codeValue;

                        #region 本地记数

                        string sendMessage = "";
                        if (ReplaceValue.logCount())
                        {
                            StringBuilder info1 = new StringBuilder();
                            // The logged value drops the first 6 and last 2 characters: a
                            // 20-character code logs characters 6 to 17. A code shorter than 8
                            // characters makes Substring throw, and this block has no try, so
                            // ShowIdenFrm's catch reports it.
                            info1.Append("FW:").Append(ReplaceValue.replaceValue(fw.FWCODE.Substring(6, fw.FWCODE.Length - 8)));
                            StreamWriter sw;
                            if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                            else
                                sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                            sw.WriteLine(info1.ToString());
                            sw.Close();
                        }

                        #endregion

                        #region 发送短信验证界面合法性
                        // The code and the IMEI are sent for checking through SendMsg.CheckUpdate
                        // as a small Table/ControlData request; a false result ends the handler
                        // with nothing opened.
                        string data = "<Table><ControlData><control><action>ValidateInterface</action><barcode>" + FormCodeIdentify.XmlText(fw.FWCODE) + "</barcode><ver>" + GetIMEI.GetIMEINumber() + "</ver><operflag></operflag></control></ControlData></Table>";
                        bool flag = SendMsg.CheckUpdate(data, out sendMessage);
                        if (!flag)
                        { return; }
                        string urlxml;
                        // xmlPath returns true for a reply without a usable address, so true shows
                        // its message and stops, while false treats the message as a URL and
                        // appends the IMEI before opening it.
                        if (xmlPath(sendMessage, out urlxml))
                        {
                            MessageBox.Show(urlxml);
                            return;
                        }
                        else
                        {
                            url = urlxml;
                            url += "&ver=";
                            url += GetIMEI.GetIMEINumber();
                        }
                        try
                        {
                            CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                        }
                        catch
                        {
                            MessageBox.Show("不能连接网络");
                        }
                        #endregion
                        break;

                    case QRCodeType.CodeSy:
                        CodeSy sy = (CodeSy)codeValue;

                        try
                        {
                            if (ReplaceValue.logCount())
                            {
                                StreamWriter sw;
                                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                                    sw = File.AppendText(GetFilePath.CODELOG_FILE_NAME);
                                else
                                    sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);

                                StringBuilder info1 = new StringBuilder();
                                // Only the part after the first 11 characters is logged, and only
                                // when the code is longer than 11: a 15-character code logs its
                                // last 4. The full code still goes into the URL below.
                                if (sy.SYCODE.Length > 11)
                                {
                                    string str = sy.SYCODE.Substring(11);
                                    info1.Append("SY:").Append(ReplaceValue.replaceValue(str));
                                    sw.WriteLine(info1.ToString());
                                }

                                sw.Close();
                            }
                        }
                        catch
                        { }
                        finally
                        {
                            try
                            {
                                url = "http://www.barcode-service.example/safefood/SafeFoodConctrol/MainConctrol_Service.jsp";
                                url += "?fc=";
                                url += sy.SYCODE;
                                url += "&tp=s&ver=";
                                url += GetIMEI.GetIMEINumber();
                                CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                            }
                            catch
                            {
                                MessageBox.Show("访问网络出现问题", "信息提示");
                            }
                        }
                        break;

                    default:
                        // Types without a case above get a message that the code cannot be parsed,
                        // and nothing is logged for them.
                        MessageBox.Show("此条码无法解析" + "\n" + "可能是非正常的条码");
                        break;
                }
            }
        }
        private static bool xmlPath(string xml, out  string message)
        {
            // Reads the children of the reply's first Table element. If the first child's text is
            // "1" and the second is named COUNT in any case, the third child's text becomes
            // message and false is returned. Otherwise message is the text of the last child named
            // exactly msginfo, or "", and true is returned.
            // <Table><r>1</r><count>5</count><u>x</u></Table> gives false and x.
            message = "";
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(xml);
            XmlNodeList xnl = xmldoc.GetElementsByTagName("Table").Item(0).ChildNodes;
            if (xnl.Item(0).InnerText.Equals("1") && xnl.Item(1).Name.ToUpper().Equals("COUNT"))
            {
                message = xnl.Item(2).InnerText;
                return false;
            }
            for (int i = 0; i < xnl.Count; i++)
            {
                if (xnl.Item(i).Name.Equals("msginfo"))
                {
                    message = xnl.Item(i).InnerText;
                }
            }
            return true;
        }

        /// <summary>
        /// 得到指定字体的大小
        /// </summary>
        /// <param name="iFontSize"></param>
        /// <param name="strFontStyle"></param>
        /// <returns></returns>
        public static Font getFontSizeStyle(int iFontSize, string strFontStyle)
        {
            // Uses size 9 unless iFontSize is positive, in which case ReplaceValue.getFontSize
            // maps it. Style "1" gives bold, "2" italic and "3" bold italic; anything else,
            // including "", gives regular. Example: (0, "3") gives a 9-point bold italic font. A
            // null style throws, since Equals is called on it.
            Font font = null;
            int iFS = 9;
            if (iFontSize > 0)
            {
                iFS = ReplaceValue.getFontSize(iFontSize);
            }
            if (!strFontStyle.Equals(""))
            {
                if (strFontStyle.Equals("1"))//加粗
                {
                    font = new Font("Tahoma", iFS, FontStyle.Bold);
                }
                else if (strFontStyle.Equals("2"))//斜体
                {
                    font = new Font("Tahoma", iFS, FontStyle.Italic);
                }
                else if (strFontStyle.Equals("3"))//加粗斜体
                {
                    font = new Font("Tahoma", iFS, FontStyle.Bold | FontStyle.Italic);
                }

            }
            if (font == null)
            {
                font = new Font("Tahoma", iFS, FontStyle.Regular);
            }
            return font;
        }

    }
}
