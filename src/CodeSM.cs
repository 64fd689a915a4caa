/*
 * Holds two strings, SM and TXT, each starting empty and stored or returned unchanged by its
 * property.
 */
namespace obdato
{
    public class CodeSM
    {
        private string strSM = "";

        public string SM
        {
            get { return strSM; }
            set { strSM = value; }
        }
        private string strTXT = "";

        public string TXT
        {
            get { return strTXT; }
            set { strTXT = value; }
        }
    }
}
