using System;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using OpenNETCF.Tapi;


namespace obdato
{
	public class GetIMEI
	{
		[DllImport("cellcore.dll",EntryPoint="lineGetGeneralInfo")]
		private static extern int lineGetGeneralInfo(IntPtr hLigne, byte[] lpLineGeneralInfo);
 
		public struct GeneralInfo
		{
			public string Manufacturer;
			public string Model;
			public string Revision;
			public string SerialNumber;
			public string SubscriberNumber;
		}
   
		private GeneralInfo GetGeneralInfo(Line l)
		{
			GeneralInfo ret = new GeneralInfo();
		
			int lSize = 0;
			int lStart = 0;

			byte[] data = new byte[512];
			// The first four bytes hold the total buffer size, 512, so the API knows how much room
			// it may fill with the header and the strings that follow it.
			BitConverter.GetBytes(512).CopyTo(data, 0);
      
			int iret = lineGetGeneralInfo(l.hLine, data);
            if (iret != 0)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(), "TAPI Error: " + Marshal.GetLastWin32Error().ToString("X"));
            }

			// Bytes 36 and 40 are read as the serial number's byte length and its start offset
			// within this same buffer; GetString takes a byte count, so each UTF-16 character
			// spans two bytes, and NUL characters counted in the length are stripped afterwards.
			lSize = BitConverter.ToInt32(data, 36);
			lStart = BitConverter.ToInt32(data, 40);
            ret.SerialNumber =  Encoding.Unicode.GetString(data, lStart, lSize);
            ret.SerialNumber = ret.SerialNumber.Replace("\0", "");

			
			// The subscriber number uses the same size/offset pattern, read from bytes 44 and 48.
			lSize = BitConverter.ToInt32(data, 44);
			lStart = BitConverter.ToInt32(data, 48);
            ret.SubscriberNumber =  Encoding.Unicode.GetString(data, lStart, lSize);
			ret.SubscriberNumber = ret.SubscriberNumber.Replace("\0", "");
			return ret;
		}

		public static string GetIMEINumber()
		{
            string strIMEI = "";
            try 
            {
                Tapi tapi = new Tapi();
                // Initialize must run before CreateLine; the line is opened on device 0 with
                // monitor privilege only, so no call is placed.
                tapi.Initialize();

                Line newLine = tapi.CreateLine(0,
                    LINEMEDIAMODE.INTERACTIVEVOICE,
                    LINECALLPRIVILEGE.MONITOR);

                GetIMEI tapiConfig = new GetIMEI();
                GeneralInfo info = tapiConfig.GetGeneralInfo(newLine);

                strIMEI = info.SerialNumber;

                newLine.Dispose();
                tapi.Shutdown();
            }
            catch(Exception e)
            {
                // On any failure the empty string still flows into GetIMEIEnc, which then also
                // returns an empty string.
                strIMEI = "";
            }

            string strIMEIEnc = GetIMEIEnc(strIMEI.ToCharArray());

            return strIMEIEnc;
		}

        /// <summary>
        /// 获取加密的IMEI，返回 加密IMEI
        /// </summary>
        /// <param name="str">IMEI字符数组</param>
        /// <returns></returns>
        private static string GetIMEIEnc(char[] str)
        {
            string strNew = "";
            try
            {
                //加密数据，每位数字依次加上对应的偏移量
                int[] enc = new int[] { 1, 3, 2, 5, 0, 3, 5, 1, 4, 2, 7, 6, 0, 1, 8, 4, 3, 6, 2 };
                //转换数据，视前面加密算法对应生成的新字符数组
                string enc2 = "t9bxQIC1gXpMKA82TjBNniD3v6aJGshyRW7mFd0SLqEc5fkVeHUZ4YoPOruwl";

                // Non-digit characters are skipped without consuming an offset, because n counts
                // only digits, so the k-th digit uses enc[k-1]. Example: a serial starting "35"
                // gives 3+1=4 and 5+3=8, picking the characters at indexes 4 and 8. A digit plus
                // offset is at most 9+8=17, inside enc2.
                if (str.Length > 0)
                {
                    int t = 0;
                    int n = 0;
                    for (int i = 0; i < str.Length; i++)
                    {
                        //判断是否是数字
                        if (IsNumric(str[i].ToString()))
                        {
                            t = int.Parse(str[i].ToString()) + enc[n];
                            // A "z" follows the 6th and 10th digits, so a 15-digit IMEI yields 17
                            // characters. More than 19 digits would index past enc, and the catch
                            // then returns "".
                            n++;
                            strNew += enc2[t];

                            //在第6位和第10位后，添加一个分割符号
                            if (n == 6 || n == 10)
                            {
                                strNew += "z";
                            }
                        }
                    }
                }

                return strNew;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 判断字符串是否纯数字
        /// </summary>
        /// <param name="numberString"></param>
        /// <returns></returns>
        public static bool IsNumric(string numberString)
        {
            // Called here with one-character strings, so only a single digit matches; a lone sign
            // fails because at least one digit is required.
            Regex r = new Regex(@"^[+-]?\d+(\d+)?$");
            if (!r.IsMatch(numberString))
            {
                return false;
            }
            return true;
        }
	}
}
