/*
 * Holds five string properties, BN, INTR, DG, SID and ST, each a plain getter and setter over a
 * private field, with no checks.
 */
namespace obdato
{
	/// <summary>
	/// CodeSms 的摘要说明。
	/// </summary>
	public class CodeSms
	{
		public CodeSms()
		{
		}

		/// <summary>
		/// All fields start empty, so unset properties read as empty strings, not null.
		/// </summary>
		private  string strBN = "";
		private  string strINTR = "";
		private  string strDG = "";
		private  string strSID = "";
		private  string strST = "";
		public string BN
		{
			get{ return strBN;}
			set{ strBN = value;}
		}
		public string INTR
		{
			get{ return strINTR;}
			set{ strINTR = value;}
		}
		public string DG
		{
			get{ return strDG;}
			set{ strDG = value;}
		}
		public string SID
		{
			get{ return strSID;}
			set{ strSID = value;}
		}
		public string ST
		{
			get{ return strST;}
			set{ strST = value;}
		}
	}
}
