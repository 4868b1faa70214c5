using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace total.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs Program.Main in a folder whose total.exe has the given age, and closes every window
        /// it opens; returns the type names of the windows that were shown.
        /// </summary>
        static List<string> RunProgram(double ParaDblAgeDays)
        {
            Ui.NewFolder();
            string strExe = Ui.WriteFile("total.exe", "");
            File.SetLastWriteTime(strExe, DateTime.Now.AddDays(-ParaDblAgeDays));
            File.SetCreationTime(strExe, DateTime.Now.AddDays(-ParaDblAgeDays));

            List<string> listShown = new List<string>();
            List<Form> listBefore = Application.OpenForms.Cast<Form>().ToList();
            Timer timerClose = new Timer { Interval = 200 };
            timerClose.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(listBefore).ToList())
                {
                    listShown.Add(form.GetType().Name);
                    form.Close();
                }
            };
            timerClose.Start();
            typeof(Main).Assembly.EntryPoint.Invoke(null, null);
            timerClose.Stop();
            return listShown;
        }

        [Fact]
        public void StartOpensMainOnlyWhileTheExeIsNotExpired()
        {
            Assert.Equal(new[] { "Main" }, RunProgram(1).Distinct());
            List<string> listExpired = RunProgram(400);
            Assert.NotEmpty(listExpired);
            Assert.DoesNotContain("Main", listExpired);
            // In the last 29 days a notice comes first, then the window.
            List<string> listNotice = RunProgram(340);
            Assert.Equal(listExpired[0], listNotice[0]);
            Assert.Contains("Main", listNotice);
        }
    }
}
