/*
 * Holds one string, DXCODE, which starts as an empty string.
 */
namespace obdato
{
    public class CodeDX
    {
        private string strDXCODE = "";
        public string DXCODE
        {
            get { return strDXCODE; }
            set { strDXCODE = value; }
        }
    }
}
