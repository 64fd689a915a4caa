/*
 * Wraps one DWCODE string, which starts empty and is stored unvalidated.
 */
namespace obdato
{
	/// <summary>
	/// CodeDW 的摘要说明。
	/// </summary>
	public class CodeDW
	{
		public CodeDW()
		{
		}
		private  string strDWCODE = "";
		public string DWCODE
		{
			get{ return strDWCODE;}
			set{ strDWCODE = value;}
		}
	}
}
