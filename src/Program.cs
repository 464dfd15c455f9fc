/*
 * Restores the saved company, then opens the settings window, as a dialog when no company is set.
 */
using System;
using System.Windows.Forms;

namespace FingerClient
{
    static class Program
    {
        /// <summary>
        /// 程序入口：读取已保存的公司信息，打开系统设置
        /// </summary>
        [STAThread]
        static void Main()
        {
            string strUserID = CInterface.GetUserID();
            if (strUserID != "")
            {
                SystemPublic.UserID = int.Parse(strUserID);
                SystemPublic.CorpName = CInterface.GetUserName();
            }
            FrmInitData frm = new FrmInitData();
            // UserID stays 0 when GetUserID returns empty, and also when the saved ID is "0".
            frm.IsDialog = SystemPublic.UserID == 0;
            Application.Run(frm);
        }
    }
}
