using System.Drawing;
using System.Windows.Forms;

namespace obdato
{
	/// <summary>
	/// _Form类，程序窗体的基类
	/// </summary>
	public class _Form : Form
	{
		/// <summary>
		/// Base class for the program's forms; frmIndex derives from it.
		/// </summary>
		public _Form()
		{

		}
	}

	/// <summary>
	/// _Panel类，把winForm里的Panel增强，增加属性
	/// </summary>
	public class _Panel : Panel
	{
		public _Panel()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		/// <summary>
		/// Kept apart from Control.Name, so setting it never changes the WinForms name.
		/// </summary>
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}
	}

	/// <summary>
	/// _Label类，把winForm里的Label增强，增加属性
	/// </summary>
	public class _Label : Label
	{
		public _Label()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		/// <summary>
		/// frmIndex stores the model item id here and passes it to lookups that map a control back
		/// to its item.
		/// </summary>
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		/// <summary>
		/// frmIndex sets this to the control's position in its panel's Controls, read just before
		/// the control is added, and uses it to resume keyboard navigation from a tapped control.
		/// </summary>
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}

		/// <summary>
		/// 是否加边框
		/// </summary>
		private bool blDisplayRect = false;
		/// <summary>
		/// Setting the value invalidates, so the border appears or disappears at the next paint.
		/// </summary>
		public bool DisplayRect
		{
			get{return blDisplayRect;}
			set{blDisplayRect = value; this.Invalidate();}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The base paint runs first, so the border is drawn over the text.
			base.OnPaint(e);
			if (blDisplayRect)
			{
				using (Pen pen = new Pen(this.ForeColor))
				{
					// DrawRectangle covers width+1 by height+1 pixels, so the -1 keeps the right
					// and bottom edges inside the control: a 100x20 label is outlined over 0..99
					// by 0..19.
					e.Graphics.DrawRectangle(pen, 0, 0, this.Width - 1, this.Height - 1);
				}
			}
		}
	}

	/// <summary>
	/// _PictureBox类，把winForm里的PictureBox增强，增加属性
	/// </summary>
	public class _PictureBox : PictureBox
	{
		public _PictureBox()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		/// <summary>
		/// frmIndex sets this to the control's position in panel3.Controls.
		/// </summary>
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _LinkLabel类，把winForm里的LinkLabel增强，增加属性
	/// </summary>
	public class _LinkLabel : LinkLabel
	{
		public _LinkLabel()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _Button类，把winForm里的Button增强，增加属性
	/// </summary>
	public class _Button : Button
	{
		public _Button()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _ComboBox类，把winForm里的ComboBox增强，增加属性
	/// </summary>
	public class _ComboBox : ComboBox
	{
		public _ComboBox()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _TextBox类，把winForm里的TextBox增强，增加属性
	/// </summary>
	public class _TextBox : TextBox
	{
		public _TextBox()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _CheckBox类，把winForm里的CheckBox增强，增加属性
	/// </summary>
	public class _CheckBox : CheckBox
	{
		public _CheckBox()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// _RadioButton类，把winForm里的RadioButton增强，增加属性
	/// </summary>
	public class _RadioButton : RadioButton
	{
		public _RadioButton()
		{

		}
	/// <summary>
	/// 名字
	/// </summary>
		private string __strName = "";
		public string __Name
		{
			get{return __strName;}
			set{__strName = value;}
		}

		/// <summary>
		/// tag记录
		/// </summary>
		private string __strTag = "";
		public string __Tag
		{
			get{return __strTag;}
			set{__strTag = value;}
		}

		/// <summary>
		/// 是开始还是结束
		/// </summary>
		private int __iTabIndex = 0;
		public int __TabIndex
		{
			get{return __iTabIndex;}
			set{__iTabIndex = value;}
		}
	}

	/// <summary>
	/// 取参数值的方式：第一个或全部
	/// </summary>
	public enum parameterType
	{
		/// <summary>
		/// First takes only the first parameter's value; All joins every parameter's value with
		/// commas, keeping empty ones.
		/// </summary>
		First,
		All
	}
}
