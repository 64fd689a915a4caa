/*
 * Holds eleven string properties, each a plain getter and setter over a private backing field,
 * with no validation, formatting or links between them.
 */
namespace obdato
{
	/// <summary>
	/// CodeCard 的摘要说明。
	/// </summary>
	public class CodeCard
	{
		/// <summary>
		/// The body is empty because each backing field is already set to an empty string by its
		/// initializer.
		/// </summary>
		public CodeCard()
		{
		}

		/// <summary>
		/// Unset properties therefore read as empty strings, but each setter stores whatever it is
		/// given, null included.
		/// </summary>
		private  string strN = "";
		private  string strTIL = "";
		private  string strDIV = "";
		private  string strCOR = "";
		private  string strADR = "";
		private  string strZIP = "";
		private  string strTEL = "";
		private  string strM = "";
		private  string strFAX = "";
		private  string strEM = "";
		private  string strURL = "";

		public string N
		{
			get{ return strN;}
			set{ strN = value;}
		}
		public string TIL
		{
			get{ return strTIL;}
			set{ strTIL = value;}
		}
		public string DIV
		{
			get{ return strDIV;}
			set{ strDIV = value;}
		}
		public string COR
		{
			get{ return strCOR;}
			set{ strCOR = value;}
		}
		public string ADR
		{
			get{ return strADR;}
			set{ strADR = value;}
		}
		public string ZIP
		{
			get{ return strZIP;}
			set{ strZIP = value;}
		}
		public string TEL
		{
			get{ return strTEL;}
			set{ strTEL = value;}
		}
		public string M
		{
			get{ return strM;}
			set{ strM = value;}
		}
		public string FAX
		{
			get{ return strFAX;}
			set{ strFAX = value;}
		}
		public string EM
		{
			get{ return strEM;}
			set{ strEM = value;}
		}
		public string URL
		{
			get{ return strURL;}
			set{ strURL = value;}
		}
	}
}
