/*
 * Holds one FWCODE string that starts empty and is stored unchecked.
 */
namespace obdato
{
	/// <summary>
	/// CodeFw 的摘要说明。
	/// </summary>
	public class CodeFw
	{
		public CodeFw()
		{
		}
		private  string strFW = "";
		public string FWCODE
		{
			get{ return strFW;}
			set{ strFW = value;}
		}
	}
}
