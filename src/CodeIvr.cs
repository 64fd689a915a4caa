using System;

namespace obdato
{
    /// <summary>
    /// Holds four independent string values with no validation or links between them; each property
    /// reads and writes only its own backing field.
    /// </summary>
    public class CodeIvr
    {
        /// <summary>
        /// Each backing field starts as an empty string, so a new instance returns empty text
        /// rather than null.
        /// </summary>
        private String strBN = "";
        public String BN
        {
            get
            { 
                return strBN;
            }
            set
            {
                strBN = value;
            }
        }

        private String strINTR = "";
        public String INTR
        {
            get
            {
                return strINTR;
            }
            set
            {
                strINTR = value;
            }
        }

        private String strIVR = "";
        public String IVR
        {
            get
            {
                return strIVR;
            }
            set
            {
                strIVR = value;
            }
        }

        private String strST = "";
        public String ST
        {
            get
            {
                return strST;
            }
            set
            {
                // Like the other setters, this stores the value unchanged, so assigning null makes
                // ST return null.
                strST = value;
            }
        }
        
    }
}
