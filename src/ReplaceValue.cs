/*
 * Static helpers for the app's text files. replaceValue escapes one field of a collection record,
 * logCount trims the code log, and conCount decides whether the collection can take another
 * record; the other two convert a hex string and a size code.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using System.IO;
using System.Text;

using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.Configuration;

namespace obdato
{
    public class ReplaceValue
    {
         public ReplaceValue()
		{
			
		}

        public static string replaceValue(string str)
        {
            // Escapes % first so that the % added in front of ; is not doubled: a;b% becomes
            // a%;b%%;. \r\n is replaced before \n, so one Windows line break becomes one \%n. Trim
            // runs after the ; is appended, so spaces just before it remain.
            str = str.Replace("%", "%%").Replace(";", "%;").Replace("\r\n", "\\%n").Replace("\n", "\\%n")+";";
            return str.Trim();
        }

        public static bool logCount()
        {
            try
            {
                if (File.Exists(GetFilePath.CODELOG_FILE_NAME))
                {
                    StreamReader sr = new StreamReader(GetFilePath.CODELOG_FILE_NAME);
                    string[] strA = sr.ReadToEnd().Replace("\r\n", "\n").Split('\n');
                    sr.Close();
                    
                    // More than 20 pieces rewrites the log without its first line and without
                    // blank lines. A file of 21 newline-terminated lines splits into 22 pieces and
                    // is cut to 20 lines. Any exception returns false.
                    if (strA.Length > 20)
                    {
                        StreamWriter sw = File.CreateText(GetFilePath.CODELOG_FILE_NAME);
                        for (int i = 1; i < strA.Length; i++)
                        {
                            if (strA[i].Trim().Length != 0)
                                sw.WriteLine(strA[i]);
                        }
                        sw.Close();
                    }
                }
                return true;
            }
            catch { return false; }
        }
        public static bool conCount() 
        {
            try
            {
                if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                {
                    StreamReader sr = new StreamReader(GetFilePath.COLLECTION_FILE_NAME);
                    string[] strA = sr.ReadToEnd().Replace("\r\n", "\n").Split('\n');
                    sr.Close();
                    // A file of 50 newline-terminated lines already splits into 51 pieces, so 50
                    // records is the limit.
                    if (strA.Length > 50)
                        return false;
                    return true;
                }
                // A missing file is created with two starting entries. Failures here, and any
                // other exception in this method, still return true.
                try
                {
                    StreamWriter sw;
                    if (File.Exists(GetFilePath.COLLECTION_FILE_NAME))
                        sw = File.AppendText(GetFilePath.COLLECTION_FILE_NAME);
                    else
                        sw = File.CreateText(GetFilePath.COLLECTION_FILE_NAME);
                    StringBuilder strPreColl = new StringBuilder("U示例:http://wap.vendor.example;\n");
                    strPreColl.Append("U移动梦网:http://wap.monternet.com;");
                    sw.WriteLine(strPreColl.ToString());
                    sw.Close();
                }
                catch { }

               return true;
            }
            catch { return true; }
        }

        public static int replaceStr16(string Str16)
        {
            // Parses hex digits with no prefix or sign: 1F gives 31 and FFFFFFFF gives -1, while a
            // 0x prefix throws a FormatException.
            return int.Parse(Str16, System.Globalization.NumberStyles.AllowHexSpecifier);
        }

        public static int getFontSize(int size)
        {
            // Maps 0 to 8, 2 to 10, and every other value, including 1, to 9.
            if (size == 0)
                return 8;
            else if (size == 2)
                return 10;
            return 9;
        }
    }
}
