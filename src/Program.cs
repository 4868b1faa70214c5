/*
 * Entry point that runs a start-up check before opening the Main window. FuncProtect reads the
 * creation time of total.exe in the working directory, refuses to start once 360 days have passed
 * since it, and shows a warning when fewer than 30 days remain.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;

namespace total
{
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on its UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // If the check fails, no window opens and the process ends.
            if (!FuncProtect())
            {
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
        static bool FuncProtect()
        {
            DateTime engvtime1;
            int i = 0;


            try
            {
                // Relative path, so it resolves against the working directory. For a missing file
                // this returns a fixed early time rather than throwing, so the check then refuses
                // to start.
                engvtime1 = File.GetCreationTime("total.exe");
            }
            catch
            {
                MessageBox.Show("程序文件被损坏导致无法启动，请重新安装，谢谢。");
                return false;
            }

            // The run period ends 360 days after the creation time, compared with the local clock.
            engvtime1 = engvtime1.AddDays(360);
            DateTime localtime1 = DateTime.Now;
            if (localtime1.CompareTo(engvtime1) > 0)
            {
                MessageBox.Show("目前有新版本可供升级使用，旧版本暂停使用，请联系开发者徐萌飞升级，谢谢。");
                return false;
            }
            // The first i for which now plus i days passes the deadline is the number of days
            // shown, e.g. 5.5 days left gives i = 6; start-up still continues after the warning.
            for (i = 1; i < 30; i++)
            {
                localtime1 = DateTime.Now;
                localtime1 = localtime1.AddDays(i);
                if (localtime1.CompareTo(engvtime1) > 0)
                {
                    MessageBox.Show("目前有新版本可供升级使用，旧版本license只能继续使用" + i.ToString() + "天，请联系开发者徐萌飞升级，谢谢。");
                    return true;
                }

            }
            // 30 or more days left: start with no message.
            return true;
        }
    }
}
