/*
 * Holds one EANCODE string, starting empty; the setter stores any value, null included.
 */
namespace obdato
{
	/// <summary>
	/// CodeParity 的摘要说明。
	/// </summary>
	public class CodeParity
	{
		public CodeParity()
		{
		}

		private  string strEANCODE = "";
		public string EANCODE
		{
			get{ return strEANCODE;}
			set{ strEANCODE = value;}
		}
	}
}
