/*
 * Splits a record of Title:Content; pairs into two lists and defines a holder of four strings.
 * getCodeInfo walks the characters once, switching between title and content, and unescapes each
 * content before storing it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace obdato
{
    /// <summary>
    /// Holds four string values, each empty until set.
    /// </summary>
    public class CodeWap
    {
        private String strBN = "";
        private String strINTR = "";
        private String strCOD = "";
        private String strST = "";

        public String BN
        {
            get { return strBN; }
            set { strBN = value; }
        }

        public String INTR
        {
            get { return strINTR; }
            set { strINTR = value; }
        }
        
        public String COD
        {
            get { return strCOD; }
            set { strCOD = value; }
        }

        public String ST
        {
            get { return strST; }
            set { strST = value; }
        }


    }

    public class CodeParse
    {
        /// <summary>
        /// 分析代码记录里面的信息存储到集合(Title：Content ;)
        /// <param name="sCodeInfo">记录数据</param>
        /// <param name="alTitle">名集合</param>
        /// <param name="alContent">内容集合</param>
        /// </summary>
        public static void getCodeInfo(String sCodeInfo, out ArrayList alTitle, out ArrayList alContent)
        {
            alTitle = new ArrayList();
            alContent = new ArrayList();

            Char[] c = sCodeInfo.ToCharArray();
            int iIndex = 0;
            int iStart = 0;
            String sTitle = "";
            // blTitle is true while a title is being read; only the first ':' after a record start
            // ends the title, and any later colons stay in the content.
            bool blTitle = true;
            String sContent = "";
            // Text after the last ending ';' is never added.
            for (int iLen = c.Length; iIndex < iLen; iIndex++)
            {
                switch (c[iIndex])
                {
                    case ':':
                        if (!blTitle)
                        {
                            continue;
                        }
                        /*name value*/
                        sTitle = new String(c, iStart, iIndex - iStart);
                        // Titles are upper-cased, so "bn" and "BN" give the same entry.
                        alTitle.Add(sTitle.ToUpper());
                        blTitle = false;
                        iStart = iIndex + 1;
                        break;
                    case ';':/*end*/
                        // Counts the '%' signs just before this ';'; an odd count means it is
                        // escaped. Example: in "a:x%;y;", the ';' at 4 gives 4 - 2, even, so it is
                        // skipped, and the ';' at 6 ends "x%;y", stored as "x;y".
                        int iEscape = iIndex - 1;
                        while (c[iEscape] == '%')
                        {
                            iEscape--;
                        }
                        if (((iIndex - iEscape) % 2 == 0))
                        {
                            continue;
                        }
                        // The order matters: \%n becomes a line break first, then %; becomes ; and
                        // %% becomes %.
                        sContent = new string(c, iStart, iIndex - iStart).Replace(@"\%n", "\r\n").Replace("%;", ";").Replace("%%", "%");
                        alContent.Add(sContent);
                        iStart = iIndex + 1;
                        blTitle = true;
                        break; ;
                    default:
                        continue;
                }
            }
        }
    }
}
