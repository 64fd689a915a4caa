/*
 * Holds one string, SYCODE, which starts out empty.
 */
namespace obdato
{
    public class CodeSy
    {
        public string SYCODE
        {
            get { return strSY; }
            set { strSY = value; }
        }
        private string strSY = "";
    }
}
