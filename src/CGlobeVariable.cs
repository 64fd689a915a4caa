/*
 * Holds a shared list of company entries, each pairing a name string with a version string.
 */
using System.Collections;

namespace Obdato
{
    public class CGlobeVariable
    {
        public CGlobeVariable()
        {
            this.listCompanyInfoList = new ArrayList();
        }
        public ArrayList listCompanyInfoList;
    }

    public class CCompanyInfo
    {
        public string strCompanyName;
        public string strVersion;
    }
}
