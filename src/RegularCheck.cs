/*
 * Tests a string against a CheckRule. The string must begin with one of the start strings and end
 * with the end string. After a head and the end are cut away, the middle must split on the divider
 * into as many pieces as there are rules, each matching its regular expression in order. CheckRule
 * only holds these settings; RegularCheck does the work and stores the pieces in its public
 * SubString field, which each check that reaches the split overwrites.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;


namespace obdato
{
	/// <summary>
	/// 被检查的规则
	/// </summary>
	internal class CheckRule
	{
		#region 变量

		/// <summary>
		/// Accepted prefixes, each compared after Trim; the first match is reported as the head.
		/// </summary>
		private ArrayList _StartString;
		private string _EndString;
		/// <summary>
		/// Only the length of HeadString is used: that many characters are cut from the front
		/// before splitting, whatever StartString entry matched.
		/// </summary>
		private string _HeadString;
		/// <summary>
		/// Separator between pieces; empty means the middle is taken as one piece.
		/// </summary>
		private string _DivideString;

		#endregion

		#region Property

		/// <summary>
		/// 被检查的规则（头指针）
		/// </summary>
		public ArrayList StartString
		{
			get{return _StartString;}
			set{_StartString = value;}
		}
		/// <summary>
		/// 被检查的规则（尾指针）
		/// </summary>
		public String EndString
		{
			get{return _EndString;}
			set{_EndString = value;}
		}
		/// <summary>
		/// 被检查的规则（实际截取的头指针）
		/// </summary>
		public string HeadString
		{
			get{return _HeadString;}
			set{_HeadString = value;}
		}
		/// <summary>
		/// 指针之间的连接符号
		/// </summary>
		public string DivideString
		{
			get{return _DivideString;}
			set{_DivideString = value;}
		}

		#endregion

		/// <summary>
		/// 添加规则
		/// </summary>
		/// <param name="Rule"></param>
		public void AddRule(string Rule)
		{
			// Rules are regex patterns kept in order, and the rule at index i checks the i-th
			// piece of the split.
			RuleList.Add(Rule);
		}
		/// <summary>
		/// 移除一个规则
		/// </summary>
		/// <param name="iIndex"></param>
		public void RemoveRule(int iIndex)
		{
			RuleList.RemoveAt(iIndex);
		}


		/// <summary>
		/// 规则
		/// </summary>
		public ArrayList RuleList = new ArrayList(); 

		/// <summary>
		/// 构造函数
		/// </summary>
		public CheckRule()
		{
			_StartString = new ArrayList();
			_EndString ="";
			_HeadString="";
			_DivideString="";
			RuleList.Clear();
		}

	}



	internal class RegularCheck
	{

		private const string ConvertStr = "%";

		public string[] SubString;

		/// <summary>
		/// 用于判断一段字符串是否含有指定规则
		/// </summary>
		/// <param name="chkString">被判断的字段</param>
		/// <param name="MyCheckRule">所需判断的规则</param>
		/// <returns>如果规则正确则返回true，否则返回false</returns>
		public bool Check(string chkString, CheckRule MyCheckRule,out string strHead)
		{
			// The head is checked first, so strHead holds the matched prefix even when the end,
			// the split or a rule later fails.
			if (CheckHead(chkString, MyCheckRule, out strHead) && CheckEnd(chkString, MyCheckRule))
			{
				if ( DivideString(chkString, MyCheckRule))
				{
					// Piece count must equal rule count exactly, so a missing or extra piece fails
					// before any regex runs.
					if (SubString.Length != MyCheckRule.RuleList.Count)
					{
						return false;
					}

					for(int i = 0 ; i < SubString.Length ; i++)
					{
						//***逐一对规则进行验证，验证不通过则不进入下一规则验证
						if(!RegularExpressionCheck(SubString[i], (System.Convert.ToString(MyCheckRule.RuleList[i]))))
						{
							return false;
						}
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		public bool RegularExpressionCheck(string strInput, string Regular)
		{
			// Match succeeds if the pattern occurs anywhere in the input unless it is anchored
			// with ^ and $, so a pattern of \d accepts "a1b". An invalid pattern throws
			// ArgumentException.
			Regex rgx = new Regex(Regular);
			Match mc = rgx.Match(strInput);
			return mc.Success;
		}

		/// <summary>
		/// 验证头部的规则是否正确
		/// </summary>
		/// <param name="chkString"></param>
		/// <param name="MyCheckRule">规则</param>
		/// <returns></returns>
		private bool CheckHead(string chkString, CheckRule MyCheckRule,out string strHead)
		{
			strHead = "";

			int StartCounter = MyCheckRule.StartString.Count;
			// With no start strings any beginning is accepted, and strHead stays "".
			if (StartCounter == 0)
			{
				return true;
			}

			for (int j = 0; j < StartCounter; j++)
			{
				if (chkString.StartsWith(MyCheckRule.StartString[j].ToString().Trim()))
				{
					strHead = MyCheckRule.StartString[j].ToString().Trim();
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// 验证尾部的规则是否正确
		/// </summary>
		/// <param name="chkString"></param>
		/// <param name="MyCheckRule"></param>
		/// <returns></returns>
		private bool CheckEnd(string chkString, CheckRule MyCheckRule)
		{
			// An empty EndString matches every string.
			return chkString.EndsWith(MyCheckRule.EndString);
		}
		/// <summary>
		/// 验证中间规则是否正确
		/// </summary>
		/// <param name="chkString"></param>
		/// <param name="MyCheckRule"></param>
		/// <returns></returns>
		private bool DivideString(string chkString, CheckRule MyCheckRule)
		{
			if (chkString.Length < MyCheckRule.HeadString.Length + MyCheckRule.EndString.Length)
			{
				return false;
			}
			// Example: HeadString "AB", EndString "#" and chkString "AB1,2#" give the middle
			// "1,2"; the length check above ensures the Substring arguments are not negative.
			string shortString = chkString.Substring(MyCheckRule.HeadString.Length, chkString.Length - MyCheckRule.HeadString.Length - MyCheckRule.EndString.Length);
			ArrayList subArrayList = new ArrayList();
			if (MyCheckRule.DivideString.Length == 0 || shortString.IndexOf(MyCheckRule.DivideString) == -1)
			{
				string[] subString = new string[1];
				subString[0] = shortString;
				SubString = subString;
				return true;
			}

			string[] arraySubString = shortString.Split(new string[] { MyCheckRule.DivideString }, StringSplitOptions.None);
			for (int i = 0; i < arraySubString.Length; i++)
			{
				string tmpString = arraySubString[i];

				// A piece ending in "%" is joined with the next piece, with the divider restored:
				// with divider "," the middle "1,2%,3" splits into "1", "2%" and "3" and becomes
				// "1" and "2,3". The joined piece is not tested again, so only one join happens
				// per "%".
				if (tmpString.EndsWith(ConvertStr) && i + 1 < arraySubString.Length)
				{
					tmpString = tmpString.Substring(0, tmpString.Length - ConvertStr.Length);
					tmpString = tmpString + MyCheckRule.DivideString + arraySubString[i+1];
					i++;
				}
				subArrayList.Add(tmpString);
			}
			string[] returnSubString = new string[subArrayList.Count];
			for (int i = 0; i < subArrayList.Count; i++)
			{
				returnSubString[i] = Convert.ToString(subArrayList[i]);
			}
			SubString = returnSubString;
			return true;
		}
	}
}
