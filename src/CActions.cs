/*
 * Wraps device features for the business screens as static calls. Dialing goes through the
 * telephony Phone class and contacts through a short-lived Outlook session. SMS, MMS, mail and
 * drafts go through imported native functions, bookmarks through a provisioning XML document, and
 * the browser through CreateProcess. The methods share no state, so they can be called in any
 * order. Return codes from the native calls are discarded, so callers learn of a failure only when
 * an exception escapes.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.Configuration;

namespace obdato
{
    /// <summary>
    /// 业务界面调用的手机功能：电话、通讯录、短信、彩信、邮件、书签、浏览器
    /// </summary>
    public static class CActions
    {
        /// <summary>
        /// Used only by OpenIE, which leaves every optional pointer argument at zero.
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern int CreateProcess(string imageName, string cmdLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes,
            int boolInheritHandles, int dwCreationFlags, IntPtr lpEnvironment, IntPtr lpszCurrentDir, IntPtr si, IntPtr pi);

        /// <summary>
        /// Each string is marshalled as UTF-16 because of CharSet.Unicode; the same holds for the
        /// other imports below.
        /// </summary>
        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        private static extern int SendSMSMsg(string ToMobile, string Txt);

        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        private static extern int SmsSaveToDraft(string szReceived, string pTitle, string pContent, int nFlag);

        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        private static extern int SendMMSMsg(string ToMobile, string pTitle, string Txt);

        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        private static extern int SendMail(string ToMobile, string title, string Txt, string strAccount);

        [DllImport("AdLib.dll", CharSet = CharSet.Unicode)]
        private static extern int MailSaveToDraft(string ToMobile, string title, string Txt, string strAccount);

        /// <summary>
        /// 拨打电话
        /// </summary>
        public static void CallPhone(string tel)
        {
            // Talk gets the string exactly as passed in; nothing here trims or checks it.
            Phone phone = new Phone();
            phone.Talk(tel);
        }

        /// <summary>
        /// 保存到通讯录
        /// </summary>
        public static void SaveContact(string name, string title, string dept, string company, string addr, string zip,
            string tel, string mobile, string fax, string email, string web)
        {
            OutlookSession outlookSession = new OutlookSession();
            // AddNew creates the contact in the session's store, but its fields are committed only
            // when Update runs at the end.
            Contact cConNew = outlookSession.Contacts.Items.AddNew();
            cConNew.FirstName = name;
            cConNew.FileAs = name;
            // Trim is called on each optional field, so each must be non-null. An empty or
            // whitespace-only value leaves that property unset instead of writing blanks. name is
            // assigned without this check.
            if (dept.Trim().Length != 0)
            {
                cConNew.Department = dept;
            }
            if (title.Trim().Length != 0)
            {
                cConNew.JobTitle = title;
            }
            if (tel.Trim().Length != 0)
            {
                cConNew.HomeTelephoneNumber = tel;
            }
            if (mobile.Trim().Length != 0)
            {
                cConNew.MobileTelephoneNumber = mobile;
            }
            if (company.Trim().Length != 0)
            {
                cConNew.CompanyName = company;
            }
            if (addr.Trim().Length != 0)
            {
                cConNew.HomeAddressStreet = addr;
            }
            if (fax.Trim().Length != 0)
            {
                cConNew.HomeFaxNumber = fax;
            }
            if (email.Trim().Length != 0)
            {
                cConNew.Email1Address = email;
            }
            if (web.Trim().Length != 0)
            {
                cConNew.WebPage = web;
            }
            if (zip.Trim().Length != 0)
            {
                cConNew.HomeAddressPostalCode = zip;
            }
            cConNew.Update();
            // The session is disposed only after Update, so the contact is saved before the
            // session closes.
            outlookSession.Dispose();
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        public static void SendSMS(string to, string body)
        {
            SendSMSMsg(to, body);
        }

        /// <summary>
        /// 短信保存到草稿箱
        /// </summary>
        public static void SaveSmsToDraft(string to, string from, string body, int flag)
        {
            // The from argument fills the native pTitle slot, and flag is passed through
            // unchanged.
            SmsSaveToDraft(to, from, body, flag);
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        public static void SendEMail(string account, string subject, string body, string to)
        {
            // The public parameter order differs from the native one. The recipient goes first and
            // the account last, so keep this mapping if either signature changes.
            SendMail(to, subject, body, account);
        }

        /// <summary>
        /// 邮件保存到草稿箱
        /// </summary>
        public static void SaveEmailtodraft(string account, string to, string subject, string body)
        {
            MailSaveToDraft(to, subject, body, account);
        }

        /// <summary>
        /// 发送彩信
        /// </summary>
        public static void SendMMS(string to, string subject, string body)
        {
            SendMMSMsg(to, subject, body);
        }

        /// <summary>
        /// 参数值按UTF-8编码
        /// </summary>
        public static string URLEncoding(string str)
        {
            // EscapeDataString percent-encodes the UTF-8 bytes of every character outside the
            // unreserved set. For example, a space becomes %20.
            return Uri.EscapeDataString(str);
        }

        /// <summary>
        /// 存为浏览器书签
        /// </summary>
        public static void KeepURL(string name, string url)
        {
            string str;
            // The inner characteristic type holds the bookmark name and the URL parm holds the
            // address. Both sit inside single-quoted attributes, which is why they go through
            // XmlValue.
            str = "<wap-provisioningdoc><characteristic type='BrowserFavorite'>";
            str = str + "<characteristic type='" + XmlValue(name) + "'>";
            str = str + "<parm name='URL' value='" + XmlValue(url) + "'/>";
            str = str + "</characteristic>";
            str = str + "</characteristic>";
            str = str + "</wap-provisioningdoc>";
            XmlDocument doc = new XmlDocument();
            // LoadXml throws on a string that is not well-formed, before anything is applied.
            doc.LoadXml(str);
            // The document returned by ProcessConfiguration is ignored.
            ConfigurationManager.ProcessConfiguration(doc, false);
        }

        private static string XmlValue(string str)
        {
            // The ampersand is replaced first so the entities added by the later replacements are
            // not escaped again. For example, a&'b becomes a&amp;&apos;b. A null str throws.
            return str.Replace("&", "&amp;").Replace("'", "&apos;").Replace("\"", "&quot;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        /// <summary>
        /// 用浏览器打开网址
        /// </summary>
        public static void OpenIE(string url)
        {
            // The URL is passed as the whole command line for iexplore.exe.
            CreateProcess("iexplore.exe", url, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// 浏览器打开的网址：补上http://，带上ver=加密IMEI
        /// </summary>
        public static string GetVerURL(string url)
        {
            if (url.IndexOf("://") < 0)
            {
                url = "http://" + url;
            }
            if (url.IndexOf("?") > 0)
            {
                url = url + "&";
            }
            else
            {
                url = url + "?";
            }
            return url + "ver=" + GetIMEI.GetIMEINumber();
        }
    }
}
