/*
 * Starts the app on frmIndex, which is built from the result of CFileOperation.CheckConfigInfo,
 * and ends the whole process once that main form is disposed.
 */
using System;
using System.Threading;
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
            frmIndex index = new frmIndex(CFileOperation.CheckConfigInfo());
            //退出: Application.Exit 释放所有窗体，Mono 却只结束最里层的消息循环，外层的会一直等下去：主窗体一释放，等窗体都释放完就结束程序
            index.Disposed += delegate { SynchronizationContext.Current.Post(delegate { Environment.Exit(0); }, null); };
            Application.Run(index);
        }
    }
}
