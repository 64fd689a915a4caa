/*
 * Abstract base of the element classes: id, position, size, two int flags and help text, with
 * packXML left to each subclass.
 */
using System.Windows.Forms;

namespace obdato
{
	/// <summary>
	/// objectclass 的摘要说明。
	/// </summary>
	public abstract class objectclass
	{
		public string id = "";
		
		public int x;
		public int y;
		public int w;
		public int h;
		public int hh = 1;
		public int up = 1;
		public string help = "";
		
		public abstract string packXML(string value);
	}
}
