/*
 * Talks to a remote validation service. CheckUpdate posts a text body and returns the raw reply
 * through strUrl, and xmlPath pulls the msginfo text out of a reply in XML form. Network failures
 * are shown to the user in a message box and turned into false instead of an exception.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;

namespace obdato
{
    public class SendMsg
    {

        public SendMsg()
        {
        }


        /// <summary>
        /// 检查业务是否更新
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool CheckUpdate(string s,out string strUrl)
        {
            strUrl = "";

            string url = "http://www.validation.example/antifake/DRManager/Validate_service.jsp";

            HttpWebRequest request1 = (HttpWebRequest)WebRequest.Create(url);

            // The body is the UTF-8 form of s, so ContentLength counts bytes, which exceeds the
            // character count when s has non-ASCII text.
            byte[] data1 = Encoding.UTF8.GetBytes(s);

            request1.ContentType = "text/html; charset=UTF-8";
            request1.Method = "POST";
            // POST请求的内容长度为字节数组的长度
            request1.ContentLength = data1.Length;

            try
            {
                // 打开请求的输入流。准备通过输入流发送Post请求的数据
                Stream outstream = request1.GetRequestStream();
                outstream.Write(data1, 0, data1.Length);
                outstream.Close();
                // 使用HttpWebRequest的GetResponse方法获取HttpWebResponse对象
                request1.KeepAlive = false;

                HttpWebResponse response1 = (HttpWebResponse)request1.GetResponse();
                Encoding myEncoding = System.Text.Encoding.UTF8;

                // 使用HttpWebResponse的GetResponseStream方法获取HttpWebResponse的响应流
                Stream responseStream1 = response1.GetResponseStream();

                // 创建一个StreamReader，用于读取HttpWebResponse的响应流                
                StreamReader streamRead1 = new StreamReader(responseStream1, myEncoding);

                // The whole reply is read as UTF-8 text and handed back unparsed; xmlPath can
                // extract msginfo from it.
                strUrl = streamRead1.ReadToEnd();
                response1.Close();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure in sending or reading lands here; strUrl keeps its initial "" and
                // the result is false.
                MessageBox.Show("访问网络出现问题 " + ex.Message, "信息提示");
                return false;
            }


        }
        public static string xmlPath(string xml)
        {
            string obj = "";

            XmlDocument xd = new XmlDocument();
            xd.LoadXml(xml);

            // The XML must contain at least one Table element; only the direct children of the
            // first one are searched.
            XmlNodeList xl = xd.GetElementsByTagName("Table").Item(0).ChildNodes;


            for (int i = 0; i < xl.Count; i++)
            {
                // If several children are named msginfo, the last one's text wins; with none the
                // result is "".
                if (xl.Item(i).Name.Equals("msginfo"))
                {
                    obj = xl.Item(i).InnerText;
                }
            }
            return obj;
        }
    }
}
