/*
 * Checks ClassLog's file naming, writing, rollover and clearing. The integer mode picks the file
 * prefix and extension, each name carries the date from Today, and most tests turn logging on
 * through logFlag before writing. Files are read back allowing for a byte order mark at the start.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace total.Tests
{
    public class ClassLogTests
    {
        /// <summary>
        /// Local date in the same yyyy-MM-dd form the file names carry.
        /// </summary>
        static string Today()
        {
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        [Fact]
        public void EachModeHasItsDailyFile()
        {
            Ui.NewFolder();
            Assert.EndsWith("TP_LOG_" + Today() + ".log", new ClassLog(1).strFilePath);
            Assert.EndsWith("TP_REC_" + Today() + ".txt", new ClassLog(2).strFilePath);
            Assert.EndsWith("TP_CUC_" + Today() + ".txt", new ClassLog(5).strFilePath);
            Assert.EndsWith("TP_BUG_" + Today() + ".txt", new ClassLog(6).strFilePath);
            // The mode 3 file exists as soon as the object is built, before anything is written.
            Assert.True(File.Exists(new ClassLog(3).strFilePath));
        }

        [Fact]
        public void AddLogWritesOnlyWithLogFlagAndAppends()
        {
            Ui.NewFolder();
            ClassLog log = new ClassLog(1);
            // With logFlag still false, this line is dropped.
            log.FucAddLog("hidden");
            log.logFlag = true;
            log.FucAddLog("first");
            log.FuncCloseLog();

            // A second object for the same mode and day appends to the closed file instead of
            // replacing it.
            ClassLog logAgain = new ClassLog(1);
            logAgain.logFlag = true;
            logAgain.FucAddLog("second");
            string[] strLines = File.ReadAllLines(log.strFilePath);
            Assert.Equal(2, strLines.Length);
            // The timestamp has two-digit date parts, the time, a double colon and three-digit
            // milliseconds, then a space and the text.
            Assert.Matches(@"^\uFEFF?\d\d-\d\d-\d\d \d\d:\d\d:\d\d::\d{3} first$", strLines[0]);
            Assert.EndsWith(" second", strLines[1]);
        }

        [Fact]
        public void AddLogRollsOverByDayAndBySize()
        {
            Ui.NewFolder();
            ClassLog log = new ClassLog(4);
            log.logFlag = true;
            // A stamp two days old makes the next write reset TimerStamp to now. The line still
            // lands in the file.
            log.TimerStamp = DateTime.Now.AddDays(-2);
            log.FucAddLog("after a day");
            Assert.True(log.TimerStamp > DateTime.Now.AddMinutes(-1));
            Assert.Contains(" after a day", Ui.ReadLog(log));

            string strFull = log.strFilePath;
            log.logFile.SetLength(ClassLog.MAX_FILE_SIZE + 1);   // sparse, so it takes no room
            log.FucAddLog("next file");
            // Past MAX_FILE_SIZE, the next write moves to a new file whose name adds the static
            // intFileNum after the date. That file holds only the new line, with no timestamp.
            Assert.NotEqual(strFull, log.strFilePath);
            Assert.EndsWith("TP_CAN_" + Today() + "_" + ClassLog.intFileNum + ".txt", log.strFilePath);
            Assert.Equal(" next file", Ui.ReadLog(log).Trim('\uFEFF', '\n'));
        }

        [Fact]
        public void AddErrorSuppressesRepeatsOfAlarmsAndErrors()
        {
            Ui.NewFolder();
            ClassLog log = new ClassLog(3);
            // A fresh tag keeps these texts apart from anything logged before. FucAddError writes
            // even though logFlag is never set.
            string strTag = Guid.NewGuid().ToString("N");
            log.FucAddError("a" + strTag, 1);
            log.FucAddError("a" + strTag, 1);
            log.FucAddError("a" + strTag, 2);
            log.FucAddError("a" + strTag, 2);
            log.FucAddError("b" + strTag, 3);
            log.FucAddError("b" + strTag, 3);
            log.FucAddError("c" + strTag, 4);
            log.FucAddError("d" + strTag, 9);
            string[] strLines = File.ReadAllLines(log.strFilePath);
            // Eight calls leave six lines, so two repeats are dropped. Levels 1 and 3 are labelled
            // ALARM, 2 and 4 ERROR, and 9 gets no label.
            Assert.Equal(6, strLines.Length);
            Assert.EndsWith(" ALARM: a" + strTag, strLines[0]);
            Assert.EndsWith(" ERROR: a" + strTag, strLines[1]);
            Assert.EndsWith(" ALARM: b" + strTag, strLines[3]);
            Assert.EndsWith(" ERROR: c" + strTag, strLines[4]);
            Assert.EndsWith(" d" + strTag, strLines[5]);
        }

        [Fact]
        public void CanLinesReplaceOrFollowTheFile()
        {
            Ui.NewFolder();
            ClassLog log = new ClassLog(5);
            log.logFlag = true;
            log.FucAddCANRec(new[] { "00000123 01", "00000124 02" });
            // FucAddCANRec writes each string on its own line behind one space, with no timestamp.
            Assert.Equal(new[] { " 00000123 01", " 00000124 02" }, File.ReadAllLines(log.strFilePath));

            // FucAddCAN makes the lines the file's whole content, and logging goes on after them.
            log.FucAddCAN(new[] { "one", "two" });
            log.FucAddLog("three");
            // Under Mono the reopened writer puts a byte order mark before its first line.
            Assert.Equal(new[] { "one", "two", " three" }, File.ReadAllLines(log.strFilePath).Select(l => l.TrimStart('\uFEFF')));
        }

        [Fact]
        public void ClearLogEmptiesTheFileAndKeepsLogging()
        {
            Ui.NewFolder();
            ClassLog log = new ClassLog(6);
            log.logFlag = true;
            log.FucAddLog("old");
            log.FucClearLog();
            log.FucAddLog("new");
            string[] strLines = File.ReadAllLines(log.strFilePath);
            Assert.Single(strLines);
            Assert.EndsWith(" new", strLines[0]);
        }

        [Fact]
        public void NamedFileLogsInTheGivenFolder()
        {
            string strDir = Ui.NewFolder();
            // Here a folder and a file name replace the mode. FuncCloseLog runs before the file is
            // read back.
            ClassLog log = new ClassLog(strDir + "/", "named.txt");
            log.FucAddError("x", 4);
            log.FuncCloseLog();
            Assert.Equal(" ERROR: x", File.ReadAllText(Path.Combine(strDir, "named.txt")).Trim('\uFEFF', '\n'));
        }
    }
}
