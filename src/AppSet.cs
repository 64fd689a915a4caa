/*
 * Keeps the application's settings in static fields with built-in defaults and stores four of them
 * in a small text file. LoadSet reads that file line by line into the fields. SaveSet assigns the
 * fields and then rewrites the file. Both methods depend on the same fixed line order (auto,
 * volume, showgif, scroll), so a change to the order in one must be made in the other too.
 * ZoomValue is neither loaded nor saved, so it goes back to its default on each run.
 */
using System;
using System.IO;
using System.Windows.Forms;
namespace obdato
{
    /// <summary>
    /// 设置信息类
    /// </summary>
    public class AppSet
    {
        /// <summary>
        /// 是否自动识别，true自动识别
        /// </summary>
        private static bool blAutoIdentify = true;
        /// <summary>
        /// 是否显示搜索卡通
        /// </summary>
        private static bool blShowCartoon = true;
        /// <summary>
        /// 搜索音量
        /// </summary>
        private static int iVolumeValue = 2;
        /// <summary>
        /// 屏幕滚动，0为滚动，1为不滚动
        /// </summary>
        private static int iScreenScroll = 0;
        /// <summary>
        /// 缩放比例
        /// </summary>
        private static int iZoomValue = 2;

        /// <summary>
        /// 缩放比例
        /// </summary>
        public static int ZoomValue
        {
            get { return AppSet.iZoomValue; }
            set { AppSet.iZoomValue = value; }
        }
        /// <summary>
        /// 是否自动识别
        /// </summary>
        public static bool AutoIdentify
        {
            get { return AppSet.blAutoIdentify; }
            set { AppSet.blAutoIdentify = value; }
        }
        /// <summary>
        /// 是否显示搜索卡通
        /// </summary>
        public static bool ShowCartoon
        {
            get { return AppSet.blShowCartoon; }
            set { AppSet.blShowCartoon = value; }
        }
        /// <summary>
        /// 搜索声音
        /// </summary>
        public static int VolumeValue
        {
            get { return AppSet.iVolumeValue; }
            set { AppSet.iVolumeValue = value; }
        }
        /// <summary>
        /// 屏幕滚动
        /// </summary>
        public static int ScreenScroll
        {
            get { return AppSet.iScreenScroll; }
            set { AppSet.iScreenScroll = value; }
        }

        /// <summary>
        /// 装载设置信息
        /// </summary>
        public static void LoadSet()
        {
            // Without the file nothing is read and every field keeps its current value.
            if (File.Exists(GetFilePath.INI_FILE_NAME))
            {
                StreamReader stmIni = new StreamReader(GetFilePath.INI_FILE_NAME);
                // Any exception in this block, such as a line without '=' or a non-numeric volume,
                // stops loading silently; fields set before the failing line keep their new values
                // and the rest keep their old ones.
                try
                {
                    // Lines are matched by position, not by the key before '=', so the fourth line
                    // is always taken as the scroll setting whatever its key.
                    string autoIdentify = stmIni.ReadLine();
                    string volumeValue = stmIni.ReadLine();
                    string showCartoon = stmIni.ReadLine();
                    string screenScroll = stmIni.ReadLine();
                    if (!autoIdentify.Equals(""))
                    {
                        // Example: "auto=true;" splits to "true;", which Trim and TrimEnd(';')
                        // reduce to "true"; the comparison is case-sensitive, so "True" turns
                        // automatic identification off.
                        autoIdentify = autoIdentify.Split('=')[1];
                        autoIdentify = autoIdentify.Trim().TrimEnd(';');
                        if (autoIdentify.Equals("true"))
                        {
                            blAutoIdentify = true;
                        }
                        else
                        {
                            blAutoIdentify = false;
                        }
                    }
                    if (!volumeValue.Equals(""))
                    {
                        volumeValue = volumeValue.Split('=')[1];
                        volumeValue = volumeValue.Trim().TrimEnd(';');
                        // Example: "volume=3;" yields "3", stored as 3.
                        iVolumeValue = Convert.ToInt32(volumeValue);
                    }
                    if (!showCartoon.Equals(""))
                    {
                        showCartoon = showCartoon.Split('=')[1];
                        showCartoon = showCartoon.Trim().TrimEnd(';');
                        if (showCartoon.Equals("true"))
                        {
                            blShowCartoon = true;
                        }
                        else
                        {
                            blShowCartoon = false;
                        }
                    }
                    // Only this line is checked for null, so a file with just three lines leaves
                    // ScreenScroll at its current value.
                    if (!(screenScroll == null) && !screenScroll.Equals(""))
                    {
                        screenScroll = screenScroll.Split('=')[1];
                        screenScroll = screenScroll.Trim().TrimEnd(';');
                        iScreenScroll = Convert.ToInt32(screenScroll);
                    }
                }
                catch
                { }
                finally
                {
                    stmIni.Close();
                }
            }
        }

        /// <summary>
        /// 保存设置信息
        /// </summary>
        /// <param name="autoIdentify">是否自动识别</param>
        /// <param name="showCartoon">是否显示搜索时的卡通</param>
        /// <param name="volumeValue">搜索时音量</param>
        /// <param name="Scroll">屏幕滚动</param>
        public static void SaveSet(bool autoIdentify, bool showCartoon, int volumeValue, int Scroll)
        {
            // The fields are assigned before any file work, so the new values apply for this run
            // even if writing fails.
            AppSet.blAutoIdentify = autoIdentify;
            AppSet.blShowCartoon = showCartoon;
            AppSet.iVolumeValue = volumeValue;
            AppSet.iScreenScroll = Scroll;
            try
            {
                // The old file is deleted and recreated, and the lines are written in the order
                // LoadSet reads them.
                if (File.Exists(GetFilePath.INI_FILE_NAME))
                {
                    File.Delete(GetFilePath.INI_FILE_NAME);
                }
                StreamWriter stmIni = File.CreateText(GetFilePath.INI_FILE_NAME);
                // Booleans are written in lowercase because LoadSet compares against "true"
                // exactly.
                if (autoIdentify)
                {
                    stmIni.WriteLine("auto=true;");
                }
                else
                {
                    stmIni.WriteLine("auto=false;");
                }
                stmIni.WriteLine("volume=" + volumeValue.ToString() + ";");
                if (showCartoon)
                {
                    stmIni.WriteLine("showgif=true;");
                }
                else
                {
                    stmIni.WriteLine("showgif=false;");
                }
                // iScreenScroll already equals Scroll because of the assignment above.
                stmIni.WriteLine("scroll=" + AppSet.iScreenScroll.ToString() + ";");
                stmIni.Close();
            }
            catch (Exception exp)
            {
                // Write errors are shown to the user in a message box and not rethrown.
                MessageBox.Show(exp.Message);
            }
        }
    }
}
