/*
 * Fetches and reads data for downloads. DownloadXML and DownloadXML_Encrypted pull a response body
 * over HTTP GET, the ReadEncrypt methods load raw bytes from disk, and ParseDownloadXML copies
 * fields of an XML text into a CDownloadInfo the caller supplies. A gzip-encoded body is gathered
 * in full and passed to GZIP.inflate; for XML the result is then decoded as UTF-8 through
 * ConverByteToString. DownloadFile saves a URL's body beneath the project directory once
 * GetDownloadTargetPath has checked the relative name. All methods are static and keep no state
 * between calls, and network and I/O errors are not caught here, so they reach the caller.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Collections;

namespace obdato
{
    public class CXMLParse
    {
        //解析下载Xml
        public static bool ParseDownloadXML(string strXML, ref CDownloadInfo MyDownloadInfo)
        {
            // Malformed text makes LoadXml throw an XmlException before MyDownloadInfo is touched.
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(strXML);
            // Only the first download element is read. If there is none, Item(0) returns null and
            // the ChildNodes access throws, so the caller must supply one.
            XmlNodeList nodes = (xmldoc.GetElementsByTagName("download").Item(0)).ChildNodes;
            // Returns false only when that element has no child nodes. A child with an
            // unrecognised name still counts, so true does not mean any field was set.
            if (nodes.Count != 0)
            {
                for (int j = 0; j < nodes.Count; j++)
                {
                    XmlNode xn = nodes.Item(j);
                    // Names are matched case-insensitively, so CompanyID and companyid both fill
                    // CompanyID. A repeated element overwrites the earlier value.
                    switch (xn.Name.ToLower())
                    {
                        case "companyid":
                            MyDownloadInfo.CompanyID = xn.InnerText.Trim();
                            break;
                        case "companyname":
                            MyDownloadInfo.CompanyName = xn.InnerText.Trim();
                            break;
                        // Each filelist adds to MyDownloadInfo.FileList rather than replacing it,
                        // so two filelist elements, or a list that already holds entries,
                        // accumulate.
                        case "filelist":
                            XmlNodeList FileNodes = xn.ChildNodes;
                            for (int k = 0; k < FileNodes.Count; k++)
                            {
                                XmlNode xnf = FileNodes.Item(k);
                                switch (xnf.Name.ToLower())
                                {
                                    case "file":
                                        if (xnf.Attributes["name"] != null)
                                        {
                                            CDownloadFileInfo MyDownloadFileInfo = new CDownloadFileInfo();
                                            MyDownloadFileInfo.FileName = xnf.Attributes["name"].Value;
                                            MyDownloadFileInfo.Link = xnf.InnerText.Trim();
                                            MyDownloadInfo.FileList.Add(MyDownloadFileInfo);
                                        }
                                        break;
                                    default:
                                        break;
                                }


                            }

                            break;
                    }
                }
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Returns the whole file as bytes, or an empty array when the path does not exist, so a
        /// caller cannot tell a missing file from an empty one.
        /// </summary>
        public static byte[] ReadEncryptXMLFile(String strFullPathFileName)
        {
            if (File.Exists(strFullPathFileName))
            {
                FileInfo f = new FileInfo(strFullPathFileName);
                byte[] buff = new byte[f.Length];
                BinaryReader sr = new BinaryReader(File.OpenRead(strFullPathFileName));
                // Convert.ToInt32 throws OverflowException for files larger than int.MaxValue
                // bytes. The array allocated above is replaced by the one ReadBytes returns.
                buff = sr.ReadBytes(Convert.ToInt32(f.Length));
                sr.Close();
                return buff;
            }
            return new byte[0];
        }
        /// <summary>
        /// Reads the file like ReadEncryptXMLFile but drops its first two bytes.
        /// </summary>
        public static byte[] ReadEncryptMainXMLFile(String strFullPathFileName)
        {
            if (File.Exists(strFullPathFileName))
            {
                FileInfo f = new FileInfo(strFullPathFileName);
                int iDelH = 2;
                byte[] buffH = new byte[f.Length];
                BinaryReader srh = new BinaryReader(File.OpenRead(strFullPathFileName));
                buffH = srh.ReadBytes(Convert.ToInt32(f.Length));
                // Math.Max keeps the size non-negative, so a one-byte file gives an empty result
                // instead of a negative-length allocation.
                byte[] buff = new byte[Math.Max(0, f.Length - iDelH)];
                // Copies byte i to position i - 2 for every i from 2 on. A five-byte file a b c d
                // e gives c d e.
                for (int i = 0; i < buffH.Length; i++)
                {
                    if (i >= iDelH)
                    {
                        buff[i - iDelH] = buffH[i];
                    }
                }
                srh.Close();
                return buff;
            }
            return new byte[0];
        }


        /// <summary>
        /// Returns the body of a GET on strUrl as a string. A non-success status makes GetResponse
        /// throw a WebException, which is not caught here.
        /// </summary>
        public static string DownloadXML(string strUrl)
        {

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            webRequest.Method = "GET";
            webRequest.KeepAlive = true;
            //Get response  
            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            // Get the response stream  
            Stream respStream = response.GetResponseStream();
            // The comparison is exact and case-sensitive, so only the header value gzip takes this
            // branch. Any other encoding is read as text unchanged.
            if (response.ContentEncoding == "gzip")
            {
                BinaryReader reader = new BinaryReader(respStream);
                //
                int BuffSize = 4096;
                byte[] buff = new byte[BuffSize];
                int TotalSize = 0;
                ArrayList tmpArray = new ArrayList();
                // ReadBytes returns fewer than 4096 bytes near the end and an empty array at end
                // of stream, which ends the loop. A 5000-byte body arrives as chunks of 4096 and
                // 904, giving TotalSize 5000.
                while (true)
                {
                    buff = reader.ReadBytes(BuffSize);
                    if (buff.Length == 0)
                        break;
                    TotalSize = TotalSize + buff.Length;
                    tmpArray.Add(buff);
                }
                //
                byte[] tmpTotal = new byte[TotalSize];
                // The second pass copies the chunks in arrival order into one array of exactly
                // TotalSize bytes; m1 is the next write position.
                int m1 = 0;
                for (int i = 0; i < tmpArray.Count; i++)
                {
                    byte[] tmp = (byte[])tmpArray[i];
                    for (int j = 0; j < tmp.Length; j++)
                    {
                        tmpTotal[m1] = tmp[j];
                        m1++;
                    }
                }
                //
                byte[] buffer = GZIP.inflate(tmpTotal);
                string strXML = CXMLParse.ConverByteToString(buffer, buffer.Length);
                //
                response.Close();
                respStream.Close();
                reader.Close();
                return strXML;
            }
            else
            {
                // Pipe the stream to a higher level stream reader with the required encoding format.   
                StreamReader streamReader = new StreamReader(respStream);
                // A StreamReader with no explicit encoding decodes as UTF-8 unless the body starts
                // with the byte order mark of another Unicode encoding.
                string strXML = streamReader.ReadToEnd();
                response.Close();
                respStream.Close();
                streamReader.Close();
                return strXML;
            }
        }
        /// <summary>
        /// Returns the raw body bytes of a GET on strUrl. It uses the same chunk-and-join steps as
        /// DownloadXML but never checks ContentEncoding, so nothing is inflated or decoded.
        /// </summary>
        public static byte[] DownloadXML_Encrypted(string strUrl)
        {

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            webRequest.Method = "GET";
            webRequest.KeepAlive = true;
            //Get response  
            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            // Get the response stream  
            Stream respStream = response.GetResponseStream();
            // Pipe the stream to a higher level stream reader with the required encoding format.   
            BinaryReader reader = new BinaryReader(respStream);
            int BuffSize = 4096;
            byte[] buff = new byte[BuffSize];
            int TotalSize = 0;
            ArrayList tmpArray = new ArrayList();
            while (true)
            {
                buff = reader.ReadBytes(BuffSize);
                if (buff.Length == 0)
                    break;
                TotalSize = TotalSize + buff.Length;
                tmpArray.Add(buff);
            }
            byte[] tmpTotal = new byte[TotalSize];
            int m1 = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                byte[] tmp = (byte[])tmpArray[i];
                for (int j = 0; j < tmp.Length; j++)
                {
                    tmpTotal[m1] = tmp[j];
                    m1++;
                }
            }
            response.Close();
            respStream.Close();
            reader.Close();
            return tmpTotal;
        }

        /// <summary>
        /// Decodes the first iSize bytes of buffer as UTF-8 in two steps: GetCharCount sizes the
        /// char array exactly, then GetChars fills it. If iSize exceeds buffer.Length, the decoder
        /// throws.
        /// </summary>
        public static String ConverByteToString(byte[] buffer, int iSize)
        {
            Decoder decoder = Encoding.UTF8.GetDecoder();
            int charCount = decoder.GetCharCount(buffer, 0, iSize);
            char[] charBuffer = new char[charCount];
            decoder.GetChars(buffer, 0, iSize, charBuffer, 0);
            return new string(charBuffer);
        }


        /// <summary>
        /// Checks a relative name and prefixes it with the project directory. Null or blank names,
        /// rooted names, and any name containing a colon are rejected with an ArgumentException.
        /// </summary>
        private static string GetDownloadTargetPath(string strSubPathName)
        {
            if (strSubPathName == null || strSubPathName.Trim().Length == 0 || Path.IsPathRooted(strSubPathName) || strSubPathName.IndexOf(':') >= 0)
                throw new ArgumentException("Invalid file name", "strSubPathName");
            // Forward slashes are treated like backslashes only for the segment check; the
            // returned path keeps the name exactly as given.
            string[] parts = strSubPathName.Replace('/', '\\').Split('\\');
            foreach (string part in parts)
            {
                // A segment longer than one character that is made only of spaces and dots is
                // rejected. So a/../b fails on .., while a/./b passes because . has length one.
                if (part.Length > 1 && part.TrimEnd(' ', '.').Length == 0)
                    throw new ArgumentException("Invalid file name", "strSubPathName");
            }
            return CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + strSubPathName;
        }

        /// <summary>
        /// Saves the body of a GET on strUrl to the checked path, replacing any existing file
        /// there.
        /// </summary>
        public static void DownloadFile(string strUrl, string strSubPathName)
        {
            // Computing the path first means an invalid name throws before any request is sent.
            string strTargetPath = GetDownloadTargetPath(strSubPathName);

            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(strUrl);
            webRequest.Method = "GET";
            webRequest.KeepAlive = true;
            //Get response  
            HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
            // Get the response stream  
            Stream respStream = response.GetResponseStream();
            //判读是否是gzip压缩文件
            if (response.ContentEncoding == "gzip")
            {
                BinaryReader reader = new BinaryReader(respStream);

                int BuffSize = 4096;
                byte[] buff = new byte[BuffSize];
                int TotalSize = 0;
                ArrayList tmpArrayList = new ArrayList();
                while (true)
                {
                    buff = reader.ReadBytes(BuffSize);
                    if (buff.Length == 0)
                        break;
                    TotalSize = TotalSize + buff.Length;
                    tmpArrayList.Add(buff);
                }
                byte[] tmpTotalBuffArray = new byte[TotalSize];
                int m1 = 0;
                for (int i = 0; i < tmpArrayList.Count; i++)
                {
                    byte[] tmp = (byte[])tmpArrayList[i];
                    for (int j = 0; j < tmp.Length; j++)
                    {
                        tmpTotalBuffArray[m1] = tmp[j];
                        m1++;
                    }
                }
                // A gzip body is held fully in memory, passed to GZIP.inflate, and written in one
                // call.
                byte[] buffer = GZIP.inflate(tmpTotalBuffArray);

                BinaryWriter sw = new BinaryWriter(System.IO.File.Create(strTargetPath));
                sw.Write(buffer);       //写文件
                sw.Close();
                response.Close();
                respStream.Close();
                return;
            }
            else
            {
                // Pipe the stream to a higher level stream reader with the required encoding format.   
                BinaryReader reader = new BinaryReader(respStream);
                //取得后跳转到磁盘中的文储存    

                BinaryWriter writer = new BinaryWriter(System.IO.File.Create(strTargetPath));
                // Any other body is copied to disk in 4000-byte pieces without holding the whole
                // body in memory; an empty read marks the end of the stream.
                while (true)
                {
                    byte[] buff = reader.ReadBytes(4000);
                    if (buff.Length == 0)
                        break;
                    writer.Write(buff);
                }
           
                response.Close();
                respStream.Close();
                reader.Close();
                writer.Close();


            }
        }
    }
}
