using System;
using System.Windows.Forms;

namespace obdato
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MTAThread]
        static void Main()
        {
            Application.Run(new frmIndex(CFileOperation.CheckConfigInfo()));
        }
    }
}
