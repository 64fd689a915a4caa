/*
 * Keeps a per-company store of downloaded configuration files in a folder next to the running
 * assembly. DownloadFileList and SaveDownloadXML create the ConfigSubDirName folder and a company
 * folder inside it, then fill that folder with the listed files and an encrypted manifest. At
 * startup, CheckConfigInfo lists the company folders and keeps those whose manifest decrypts,
 * parses and names files that all exist. It then either builds a screen of company buttons or
 * fetches a new interface description. The manifest is written with Encrypt and read with
 * UnEncrypt, which use the same keyless RC4-style byte cipher; its XOR step makes encryption and
 * decryption the same operation.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Reflection;

namespace obdato
{
    public class CFileOperation
    {
        /// <summary>
        /// Name of the folder under the assembly directory that holds one subfolder per company.
        /// </summary>
        private const string ConfigSubDirName = "Company";
        /// <summary>
        /// Name of the encrypted manifest that SaveDownloadXML writes into a company folder and
        /// CheckConfigFile requires there.
        /// </summary>
        private const string DownloadFileName = "download.xml";

        /// <summary>
        /// 返回工程目录
        /// </summary>
        /// <returns></returns>
        public static string GetCurentProjectDirectory()
        {
            // CodeBase is a URI string that uses the file: scheme for local assemblies. Converting
            // it to LocalPath gives a plain file path, so the result is the folder holding the
            // assembly, not the process working directory.
            string strCodeBase = Assembly.GetExecutingAssembly().GetName().CodeBase;
            if (strCodeBase.StartsWith("file:"))
            {
                strCodeBase = new Uri(strCodeBase).LocalPath;
            }
            return Path.GetDirectoryName(strCodeBase);
        }

        /// <summary>
        /// 判断一个目录是否存在
        /// </summary>
        /// <param name="FullPathDirectory"></param>
        /// <returns></returns>
        public static bool IsThisDirectoryExist(string FullPathDirectory)
        {
            // DirectoryInfo.Exists is also false when the path names a file, so a file with that
            // name counts as no directory.
            DirectoryInfo di = new DirectoryInfo(FullPathDirectory);
            if (!di.Exists)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 判断一个文件是否存在
        /// </summary>
        /// <param name="FullPathFileName"></param>
        /// <returns></returns>
        public static bool IsThisFileExist(string FullPathFileName)
        {
            // FileInfo.Exists is false when the path names a directory, so only real files count.
            FileInfo fi = new FileInfo(FullPathFileName);
            if (!fi.Exists)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断工程目录下是否存在某目录
        /// </summary>
        /// <param name="strSubDirectoryName"></param>
        /// <returns></returns>
        public static bool IsProjectExistSubDir(string strSubDirectoryName)
        {
            // The name is joined with one separator and may itself contain separators;
            // DownloadFileList uses this to test the nested ConfigSubDirName\CompanyName folder.
            string strSubDirPath = CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + strSubDirectoryName;
            return IsThisDirectoryExist(strSubDirPath);
        }

        /// <summary>
        /// 返回指定目录下面的子目录完整路径
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static string[] GetSubDirs(string strPath)
        {
            DirectoryInfo di = new DirectoryInfo(strPath);
            // GetDirectories lists only immediate children. A missing strPath throws
            // DirectoryNotFoundException rather than giving an empty result.
            FileSystemInfo[] fis = di.GetDirectories();

            if (fis.Length > 0)
            {
                string[] strAllSubDirs = new string[fis.Length];
                for (int i = 0; i < fis.Length; i++)
                {
                    strAllSubDirs[i] = fis[i].FullName;
                }
                return strAllSubDirs;
            }
            else
            {
                // An empty array, not null, so callers can read Length and loop without a null
                // check.
                string[] strAllSubDirs = new string[0];
                return strAllSubDirs;
            }
        }

        /// <summary>
        /// 剪切父路径
        /// </summary>
        /// <param name="strFullPath"></param>
        /// <returns></returns>
        public static string CutParentPath(string strFullPath)
        {
            // Trailing separators are trimmed first so a folder path still yields its name: with
            // backslash as separator, "a\b\" becomes "a\b" and returns "b". With no separator
            // left, LastIndexOf gives -1, the start index is 0 and the whole string comes back.
            strFullPath = strFullPath.TrimEnd(new char[] { Path.DirectorySeparatorChar });
            return strFullPath.Substring(strFullPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
        }

        /// <summary>
        /// 剪切父路径
        /// </summary>
        /// <param name="strPathArray"></param>
        /// <returns></returns>
        public static string[] CutParentPath(string[] strPathArray)
        {
            // The result has the same length and order as the input, and each path is cut on its
            // own.
            string[] strChPath = new string[strPathArray.Length];
            for (int i = 0; i < strPathArray.Length; i++)
            {
                strChPath[i] = CutParentPath(strPathArray[i]);
            }
            return strChPath;
        }

        /// <summary>
        /// 创建一个目录
        /// </summary>
        /// <param name="strDirectory"></param>
        public static bool CreateDirectory(string strDirectory)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(strDirectory);
                // An existing directory counts as success, so callers can call this without
                // checking first; the message only goes to the console.
                if (di.Exists == true)
                {
                    System.Console.WriteLine("That path exists already.");
                    return true;
                }

                // Try to create the directory.
                di.Create();

                return true;
            }
            catch (Exception e)
            {
                // Any failure, such as bad characters or denied access, is caught, logged to the
                // console and turned into false. DownloadFileList and SaveDownloadXML ignore the
                // result, so there a failure only shows up later when writing into the folder.
                System.Console.WriteLine("The process failed: {0}", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 在工程下创建一个目录
        /// </summary>
        /// <param name="strSubDirectoryName"></param>
        public static bool CreateProjectSubDirectory(string strSubDirectoryName)
        {
            string path = CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + strSubDirectoryName;
            return CreateDirectory(path);
        }

        /// <summary>
        /// 下载文件列表中的文件到某公司目录下
        /// </summary>
        /// <param name="ThisDownloadInfo"></param>
        public static void DownloadFileList(CDownloadInfo ThisDownloadInfo)
        {
            // CompanyName becomes a folder name. A null or empty name, or one with a segment made
            // only of dots and spaces such as "..", ends the call before anything is created or
            // downloaded.
            if (!IsPathInsideFolder(ThisDownloadInfo.CompanyName))
            {
                return;
            }
            // The config folder and the company folder inside it are both ensured before any file
            // is written; folders that already exist are left alone.
            if (!IsProjectExistSubDir(ConfigSubDirName))
            {
                CreateProjectSubDirectory(ConfigSubDirName);
            }
            if (!IsProjectExistSubDir(ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName))
            {
                CreateProjectSubDirectory(ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName);
            }

            // FileList is an ArrayList of CDownloadFileInfo, cast at each use. Only an exact,
            // case-sensitive FileName of "main.xml" takes the decoding branch.
            for (int i = 0; i < ThisDownloadInfo.FileList.Count; i++)
            {
                if (((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).FileName == "main.xml")//如果文件是main.xml
                {
                    // DownloadXML_Encrypted returns the contents of Link as bytes. The following
                    // steps skip two leading bytes, decrypt with the IMEI key, drop a tail as long
                    // as the IMEI and inflate the rest.
                    byte[] XmlToByte = CXMLParse.DownloadXML_Encrypted(((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).Link);
                    // The copy starts at index 2, so a 10-byte download leaves bytes 2 to 9, eight
                    // bytes, in New_btOutput. A download shorter than two bytes gives a negative
                    // array length and throws.
                    int len = 2;
                    byte[] New_btOutput = new byte[XmlToByte.Length - len];
                    for (int j = len; j < XmlToByte.Length; j++)
                    {
                        New_btOutput[j - len] = XmlToByte[j];
                    }

                    // The IMEI text, as UTF-8 bytes, is the key; AuthCodeLC places these bytes at
                    // the start of its key table.
                    string StrIMEI = GetIMEI.GetIMEINumber();
                    byte[] Clear_btOutput = CFileOperation.AuthCodeLC(New_btOutput, System.Text.Encoding.UTF8.GetBytes(StrIMEI));
                    // After decryption the last StrIMEI.Length bytes are cut off: 100 decrypted
                    // bytes and a 15-character IMEI leave 85 bytes for GZIP.inflate.
                    byte[] Clear_btOutput_Remove_IMEI = CFileOperation.getXmlWithoutImei(Clear_btOutput, StrIMEI.Length);
                    byte[] GZIPByte = GZIP.inflate(Clear_btOutput_Remove_IMEI);

                    string StrXML = CXMLParse.ConverByteToString(GZIPByte, GZIPByte.Length);
                    // The stored main.xml is XmlToByte, the bytes as downloaded with their two
                    // leading bytes. Because the decode steps above run first, data that fails to
                    // decode throws before the file is created.
                    BinaryWriter bw = new BinaryWriter(File.Create(CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName + Path.DirectorySeparatorChar + ((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).FileName));
                    bw.Write(XmlToByte);
                    bw.Close();
                }
                else
                {
                    // Any other entry whose FileName has a dot-only segment is skipped, and the
                    // loop moves on to the next entry.
                    if (!IsPathInsideFolder(((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).FileName))
                    {
                        continue;
                    }
                    // Unlike the main.xml branch, the destination passed to CXMLParse.DownloadFile
                    // is ConfigSubDirName, company and file name without the project directory in
                    // front.
                    CXMLParse.DownloadFile(((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).Link, ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName + Path.DirectorySeparatorChar +
                        ((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).FileName);
                }
            }
        }

        /// <summary>
        /// Splits on both slash kinds and rejects null, empty, or any non-empty segment made only
        /// of dots and spaces. So "..", "." and ". ." fail while "a/b.xml" passes, and empty
        /// segments from doubled or leading slashes are allowed.
        /// </summary>
        private static bool IsPathInsideFolder(string strName)
        {
            if (strName == null || strName.Length == 0)
            {
                return false;
            }
            string[] parts = strName.Split(new char[] { '\\', '/' });
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length > 0 && parts[i].TrimEnd(new char[] { '.', ' ' }).Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies Output without its last len bytes and keeps the front: 20 bytes with len 15 leave
        /// the first 5. A len larger than Output.Length gives a negative size and throws.
        /// </summary>
        public static byte[] getXmlWithoutImei(byte[] Output, int len)
        {
            byte[] newOutput = new byte[Output.Length - len];
            for (int i = 0; i < newOutput.Length; i++)
            {
                newOutput[i] = Output[i];
            }
            return newOutput;

        }

        /// <summary>
        /// 保存下载文件的原始XML格式
        /// </summary>
        /// <param name="strXML"></param>
        public static void SaveDownloadXML(string strXML, ref CDownloadInfo ThisDownloadInfo)
        {
            // Same name guard and folder setup as DownloadFileList, so the manifest lands beside
            // the downloaded files.
            if (!IsPathInsideFolder(ThisDownloadInfo.CompanyName))
            {
                return;
            }
            if (!IsProjectExistSubDir(ConfigSubDirName))
            {
                CreateProjectSubDirectory(ConfigSubDirName);
            }
            if (!IsProjectExistSubDir(ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName))
            {
                CreateProjectSubDirectory(ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName);
            }
            // strXML is UTF-8 encoded and XORed with the fixed keyless keystream; CheckConfigFile
            // undoes this with UnEncrypt.
            byte[] StrXMLToByte = CFileOperation.Encrypt(strXML);
            // File.Create replaces any manifest already in the company folder.
            BinaryWriter bw = new BinaryWriter(File.Create(CFileOperation.GetCurentProjectDirectory() + Path.DirectorySeparatorChar + ConfigSubDirName +
                Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName + Path.DirectorySeparatorChar + DownloadFileName));
            bw.Write(StrXMLToByte);
            bw.Close();
        }

        /// <summary>
        /// 返回一个下载文件的保存路径
        /// </summary>
        /// <param name="ThisDownloadInfo"></param>
        /// <returns></returns>
        public static string ReturnFilePath(CDownloadInfo ThisDownloadInfo)
        {
            // Same folder that SaveDownloadXML writes into, with no trailing separator;
            // CompanyName is not checked here.
            return GetCurentProjectDirectory() + Path.DirectorySeparatorChar + ConfigSubDirName + Path.DirectorySeparatorChar + ThisDownloadInfo.CompanyName;
        }

        /// <summary>
        /// 检查每个目录下的配置文件是否合法
        /// </summary>
        /// <param name="SubDirArray"></param>
        /// <returns></returns>
        public static string[] GetCompanyArray(string[] SubDirArray)
        {
            // Keeps, in input order, the folders that pass CheckConfigFile; the others are dropped
            // without notice.
            ArrayList ArrList = new ArrayList();

            for (int i = 0; i < SubDirArray.Length; i++)
            {
                if (CheckConfigFile(SubDirArray[i]))
                {
                    ArrList.Add(SubDirArray[i]);
                }
            }
            // An empty result tells CheckConfigInfo that no usable company exists and a new
            // download is needed.
            if (ArrList.Count == 0)
            {
                string[] Result = new string[0];
                return Result;
            }
            else
            {
                string[] StrSubDirArray = new string[ArrList.Count];
                for (int j = 0; j < ArrList.Count; j++)
                {
                    StrSubDirArray[j] = Convert.ToString(ArrList[j]);
                }

                return StrSubDirArray;
            }
        }
        /// <summary>
        /// 检查文件是否完整
        /// </summary>
        /// <param name="subDirectory"></param>
        /// <returns></returns>
        public static bool CheckConfigFile(string subDirectory)
        {
            // A folder without the manifest file is rejected before anything is read.
            string XMLFile = subDirectory + Path.DirectorySeparatorChar + DownloadFileName;
            string ConfigFilePath = subDirectory;

            if (!IsThisFileExist(XMLFile))
            {
                return false;
            }

            // Mirrors SaveDownloadXML: the raw bytes go through the keyless cipher and are decoded
            // as UTF-8.
            byte[] ByteString = CXMLParse.ReadEncryptXMLFile(XMLFile);
            string strConfigXML = UnEncrypt(ByteString);

            string strConfigXMLTemp = strConfigXML;
            // Text before the first '<' is cut so parsing starts at markup. If '<' is at index 0
            // or absent (-1), the text is left as it is.
            if (strConfigXMLTemp.IndexOf("<") > 0)
            {
                strConfigXMLTemp = strConfigXMLTemp.Substring(strConfigXMLTemp.IndexOf("<"));
            }

            CDownloadInfo ThisDownloadInfo = new CDownloadInfo();
            CXMLParse.ParseDownloadXML(strConfigXMLTemp, ref ThisDownloadInfo);

            // Each file named in the manifest must exist in the same folder, and the first missing
            // one rejects the folder. A manifest listing no files passes.
            for (int i = 0; i < ThisDownloadInfo.FileList.Count; i++)
            {
                if (ThisDownloadInfo.FileList.Count > 0)
                {
                    if (!IsThisFileExist(ConfigFilePath + Path.DirectorySeparatorChar + ((CDownloadFileInfo)ThisDownloadInfo.FileList[i]).FileName))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        ///异或加字节密
        /// </summary>
        public static byte[] Encrypt(string InputString)
        {
            // The output has as many bytes as the UTF-8 form of the input, one cipher byte per
            // input byte.
            byte[] btString = System.Text.Encoding.UTF8.GetBytes(InputString);
            byte[] btStringOutput = AuthCodeLC(btString);
            return btStringOutput;
        }

        /// <summary>
        ///异或解字节密
        /// </summary>
        public static string UnEncrypt(byte[] btBuffer)
        {
            // Bytes not produced by Encrypt still decode to some text, since UTF-8 decoding
            // replaces invalid sequences instead of throwing.
            byte[] btStringOutput = AuthCodeLC(btBuffer);
            string strDecoded = System.Text.Encoding.UTF8.GetString(btStringOutput, 0, btStringOutput.Length);
            return strDecoded;
        }

        /// <summary>
        /// RC4-style cipher keyed by the imei bytes: build a 256-entry table from the key, mix it
        /// once, then XOR each input byte with a byte drawn from the evolving table. The keystream
        /// depends only on the key and the position, so running the output through again with the
        /// same key restores the input.
        /// </summary>
        public static byte[] AuthCodeLC(byte[] InputString, byte[] imei)
        {
            int intStringLength = InputString.Length;
            int i, j, km;
            byte k;
            byte[] btMykey = new byte[256];
            byte[] btBuffer = new byte[intStringLength];

            // The key bytes fill slots 0 to imei.Length-1 and every later slot holds its own
            // index; a 15-byte key leaves slots 15 to 255 holding 15 to 255.
            for (i = 0; i < imei.Length; i++)
            {
                btMykey[i] = imei[i];
            }
            for (i = imei.Length; i < 256; i++)
            {
                btMykey[i] = System.Convert.ToByte(i);
            }
            // One mixing pass: j becomes (j + table[i] + i) mod 256, then slots i and j swap. The
            // byte conversion only keeps j in 0 to 255, which the mod already ensures.
            for (i = 0, j = 0; i < 256; i++)
            {
                j = System.Convert.ToByte((j + btMykey[i] + i) % 256);
                k = btMykey[i]; ;
                btMykey[i] = btMykey[j];
                btMykey[j] = k;
            }

            // km and j both start at 0 and wrap at 256, so the first input byte uses slot 1 and
            // inputs longer than 256 bytes keep cycling through the table.
            int offset = 0;
            for (i = offset, j = offset, km = offset; i < intStringLength; i++)
            {
                km = (km + 1) % 256;
                j = (j + btMykey[km]) % 256;
                k = btMykey[km];
                btMykey[km] = btMykey[j];
                btMykey[j] = k;

                // XOR of two bytes stays within 0 to 255, so the byte conversion never overflows.
                btBuffer[i] = System.Convert.ToByte(InputString[i] ^ btMykey[(btMykey[km] + (btMykey[j])) % 256]);
            }
            return btBuffer;
        }

        /// <summary>
        /// Keyless form of the same steps: the table starts as the identity 0 to 255, so each call
        /// produces the same keystream. Encrypt and UnEncrypt depend on this to undo each other.
        /// </summary>
        public static byte[] AuthCodeLC(byte[] InputString)
        {
            int intStringLength = InputString.Length;
            int i, j, km;
            byte k;
            byte[] btMykey = new byte[256];
            byte[] btBuffer = new byte[intStringLength];

            for (i = 0; i < 256; i++)
            {
                btMykey[i] = System.Convert.ToByte(i);
            }
            for (i = 0, j = 0; i < 256; i++)
            {
                j = System.Convert.ToByte((j + btMykey[i] + i) % 256);
                k = btMykey[i]; ;
                btMykey[i] = btMykey[j];
                btMykey[j] = k;
            }

            int offset = 0;
            for (i = offset, j = offset, km = offset; i < intStringLength; i++)
            {
                km = (km + 1) % 256;
                j = (j + btMykey[km]) % 256;
                k = btMykey[km];
                btMykey[km] = btMykey[j];
                btMykey[j] = k;

                btBuffer[i] = System.Convert.ToByte(InputString[i] ^ btMykey[(btMykey[km] + (btMykey[j])) % 256]);
            }
            return btBuffer;
        }

        /// <summary>
        /// 检查配置文件
        /// </summary>
        /// <returns></returns>
        public static interfaceinfo CheckConfigInfo()
        {
            // The folder is created first because GetSubDirs throws on a missing directory.
            if (!Directory.Exists(GetCurentProjectDirectory() + Path.DirectorySeparatorChar + ConfigSubDirName))
            {
                Directory.CreateDirectory(GetCurentProjectDirectory() + Path.DirectorySeparatorChar + ConfigSubDirName);
            }

            string[] SubDirs = CFileOperation.GetSubDirs(GetCurentProjectDirectory() + Path.DirectorySeparatorChar
                + ConfigSubDirName);
            string[] CompanyArray = CFileOperation.GetCompanyArray(SubDirs);
            interfaceinfo returnInfo = new interfaceinfo("1");
            // With no valid company the interface is fetched from the network, otherwise the
            // company list is shown. Either branch replaces the initial interfaceinfo("1").
            if (SubDirs.Length == 0 || CompanyArray.Length == 0)
            {
                returnInfo = CFileOperation.DownLoadNewXml();
            }
            else
            {
                returnInfo = CFileOperation.DisplayCompany(CompanyArray);
            }
            return returnInfo;
        }
        /// <summary>
        /// 显示公司
        /// </summary>
        /// <returns></returns>
        public static interfaceinfo DisplayCompany(string[] CompanyArray)
        {
            interfaceinfo returnInfo = new interfaceinfo("1");

            // Each company becomes one row: a label at x 0 and a 50 by 20 button at x 100, both at
            // y = 10 + i*30, so the third company (i = 2) sits at y 70.
            for (int i = 0; i < CompanyArray.Length; i++)
            {
                label lb = new label();
                // The label shows only the folder name after the last separator, while the
                // button's "dz" parameter carries the full folder path.
                lb.mc = (CompanyArray[i].Substring(CompanyArray[i].LastIndexOf(Path.DirectorySeparatorChar) + 1));
                lb.hh = 0;
                lb.y = 10 + i * 30;
                lb.x = 0;
                returnInfo.vbItemList.Add(lb);

                btn bnt = new btn();
                // Every button uses action id "2", and its own id is the row index as text.
                bnt.ac.id = "2";
                bnt.ac.hashParameter.Add("dz", CompanyArray[i]);

                bnt.h = 20;
                bnt.w = 50;

                bnt.y = 10 + i * 30;
                bnt.x = 100;
                bnt.id = i + "";
                bnt.mc = "确定";

                returnInfo.vbItemList.Add(bnt);
            }
            return returnInfo;
        }

        public static interfaceinfo DownLoadNewXml()
        {
            // The XML comes from the address in pageclass.strUrlPath, and LoadXmlParse turns it
            // into the screen description; network and parse errors are not caught here.
            string info = CXMLParse.DownloadXML(pageclass.strUrlPath);
            interfaceinfo returnInfo = LoadXmlParse.GetInterfaceByXml(info);
            return returnInfo;
        }
    }
}
