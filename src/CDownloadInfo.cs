/*
 * Models a download record: CDownloadInfo holds a CompanyID, a CompanyName and a FileList, while
 * CDownloadFileInfo pairs a FileName with a Link, and all strings start empty.
 */
namespace obdato
{
	using System.Collections;
	/// <summary>
	/// CDownloadFileInfo 的摘要说明。
	/// </summary>
	public class CDownloadFileInfo
	{
		private string strFileName;
		private string strLink;
		public string FileName
		{
			get{return strFileName;}
			set{strFileName = value;}
		}
		public string Link
		{
			get{return strLink;}
			set{strLink = value;}
		}
		public CDownloadFileInfo()
		{
			strLink = "";
			strFileName = "";
		}
	}
	public class CDownloadInfo
	{
		private string strCompanyID;
		private string strCompanyName;
		/// <summary>
		/// FileList is an untyped public field, so any object can be added and readers must cast
		/// each entry.
		/// </summary>
		public ArrayList FileList = new ArrayList();
		public string CompanyID
		{
			get{return strCompanyID;}
			set{strCompanyID = value;}
		}
		public string CompanyName
		{
			get{return strCompanyName;}
			set{strCompanyName = value;}
		}
		public CDownloadInfo()
		{
			strCompanyID = "";
			strCompanyName = "";
			FileList.Clear();
		}
	}
}
