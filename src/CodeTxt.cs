/*
 * Carries a text item's subject and body as two string properties whose backing fields start as
 * empty strings.
 */
namespace obdato
{
    public class CodeTxt
    {
        private string strSUB = "";

        public string SUB
        {
            get { return strSUB; }
            set { strSUB = value; }
        }
        private string strTXT = "";

        public string TXT
        {
            get { return strTXT; }
            set { strTXT = value; }
        }
    }
}
