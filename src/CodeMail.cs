/*
 * Carries a mail's recipient, subject and body as three plain string properties, each backed by a
 * field that starts as an empty string.
 */
namespace obdato
{
    public class CodeMail
    {
        private string strTO = "";

        public string TO
        {
            set { strTO = value; }
            get { return strTO; }
        }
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
