/*
 * Application-wide settings kept in static fields with no instance state; strUrlPath is built
 * once, when the class is first used, from strXH, GetIMEI.GetIMEINumber() and the primary screen
 * size, so later changes to those inputs do not alter it.
 */
using System.Collections;
using System.Windows.Forms;

namespace obdato
{
	/// <summary>
	/// pageclass 的摘要说明。
	/// </summary>
	public class pageclass
	{
		private static string strXH = "windowsmobile";
		public static string company_id = "";
		public static string appinfoid="";
		public static string titleText = "魔印v3.0";
		public static string xmlName = "main.xml";
		public static string filepath="";
		public static string CurrVersion = "3.0";
		public static string strUrlPath = "http://appserver.example/apps/moinserver/CompanyList.jsp?xh="+strXH+"&imei="+GetIMEI.GetIMEINumber()+"&width="+Screen.PrimaryScreen.Bounds.Width +"&height="+Screen.PrimaryScreen.Bounds.Height;
		public static Hashtable hashapp = new Hashtable();//应用记录
		public static ArrayList listapp = new ArrayList();//返回缓存主页之前执行servlet

	}
}
