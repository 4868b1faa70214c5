using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace total.Tests
{
    /// <summary>
    /// Helpers for driving the forms: a private control by name, pumping the message loop until a
    /// condition holds, and a fresh working folder for the logs a form writes.
    /// </summary>
    static class Ui
    {
        public static T Get<T>(object ParaForm, string ParaStrName)
        {
            return (T)ParaForm.GetType().GetField(ParaStrName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ParaForm);
        }

        public static bool WaitFor(Func<bool> ParaCondition, int ParaIntTimeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!ParaCondition())
            {
                if (watch.ElapsedMilliseconds > ParaIntTimeoutMs)
                {
                    return false;
                }
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
            return true;
        }

        public static string NewFolder()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "total-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            Directory.SetCurrentDirectory(strDir);
            return strDir;
        }

        public static string WriteFile(string ParaStrName, string ParaStrText)
        {
            string strPath = Path.Combine(Directory.GetCurrentDirectory(), ParaStrName);
            File.WriteAllText(strPath, ParaStrText);
            return strPath;
        }

        /// <summary>
        /// What a log holds so far, read beside the log's own open stream.
        /// </summary>
        public static string ReadLog(ClassLog ParaLog)
        {
            using (FileStream fs = new FileStream(ParaLog.strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader sr = new StreamReader(fs))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
