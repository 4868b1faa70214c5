/*
 * Appends time-stamped lines to a log file whose name and time format come from a numeric mode, or
 * to a path given by the caller. A constructor builds the path and opens it through
 * FuncCreateFile, which holds a FileStream and a StreamWriter positioned at the end of the file
 * and sets LogFileOK. Each add method switches to a new date-named file once more than a day has
 * passed since TimerStamp, and FucAddLog also moves to a numbered file when the file grows past
 * MAX_FILE_SIZE. FucAddLog and FucAddCANRec write only while logFlag is true, while FucAddError
 * and FucAddCAN write regardless. strOldAlarm, strOldError and intFileNum are static and so shared
 * by every instance.
 */
using System;
using System.Text;
using System.IO;

namespace total
{
    class ClassLog
    {
        public FileStream logFile;
        public StreamWriter sw;
        public string strFilePath="";
        /// <summary>
        /// Set at construction and at each day switch. The first switch therefore comes one day
        /// after the instance was created, not at midnight.
        /// </summary>
        public DateTime TimerStamp = DateTime.Now;
        /// <summary>
        /// Starts false, so FucAddLog and FucAddCANRec write nothing until a caller sets it.
        /// </summary>
        public bool logFlag;
        public bool LogFileOK;
        public string strLogTime = "";
        public int intLogMode;
 
        //1:	软件执行日志
        //2:	PLC数据记录
        //3:	系统报警日志
        //4:	电脑CAN发送记录
        //5:	电脑CAN接收记录
        //6:	电脑BUG设备日志
        public static string strOldAlarm = "";
        /// <summary>
        /// Holds the last text logged as error type 2, and is static like strOldAlarm. A repeated
        /// text is therefore dropped even if another instance logged it.
        /// </summary>
        public static string strOldError = "";

        /// <summary>
        /// Shared by every instance and every mode, and never reset by a day switch, so suffix
        /// numbers keep rising across modes and days.
        /// </summary>
        public static int intFileNum = 0;

        /// <summary>
        /// A mode outside 1–6 leaves strFilePath empty. The FileStream constructor then throws, and
        /// LogFileOK ends up false.
        /// </summary>
        public ClassLog(int ParaIntLogMode)
        {
            try
            {
                intLogMode = ParaIntLogMode;
                SetFileName();
                FuncCreateFile();
            }
            catch
            {
                LogFileOK = false;
            }
        }

        //1:	软件执行日志
        //2:	PLC数据记录
        //3:	系统报警日志
        //4:	电脑CAN发送记录
        //5:	电脑CAN接收记录
        //6:	电脑BUG设备日志
        public void SetFileName()
        {
            switch (intLogMode)
            {
                case 1:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_LOG_" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
                    break;
                case 2:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_REC_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                    break;
                case 3:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_ERR_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                    break;
                case 4:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_CAN_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                    break;
                case 5:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_CUC_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                    break;
                case 6:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_BUG_" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
                    break;
                default:
                    break;
            }
        }

        public void SetFileGrowName()
        {
            // The counter is raised before the name is built, so the first grown file gets the
            // suffix _1.
            intFileNum = intFileNum + 1;
            switch (intLogMode)
            {
                case 1:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_LOG_" + DateTime.Now.ToString("yyyy-MM-dd") + "_"+ intFileNum.ToString()+ ".log";
                    break;
                case 2:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_REC_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + intFileNum.ToString() + ".txt";
                    break;
                case 3:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_ERR_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + intFileNum.ToString() + ".txt";
                    break;
                case 4:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_CAN_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + intFileNum.ToString() + ".txt";
                    break;
                case 5:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_CUC_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + intFileNum.ToString() + ".txt";
                    break;
                case 6:
                    strFilePath = Directory.GetCurrentDirectory() + "\\TP_BUG_" + DateTime.Now.ToString("yyyy-MM-dd") + "_" + intFileNum.ToString() + ".txt";
                    break;
                default:
                    break;
            }
        }


        //1:	软件执行日志
        //2:	PLC数据记录
        //3:	系统报警日志
        //4:	电脑CAN发送记录
        //5:	电脑CAN接收记录
        //6:	电脑BUG设备日志
        public void SetTimeString()
        {
            switch (intLogMode)
            {
                case 1:
                    // Format d3 pads the milliseconds to three digits; for example, 7 ms gives
                    // "007".
                    strLogTime = DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "::" + DateTime.Now.Millisecond.ToString("d3");
                    break;
                case 2:
                    strLogTime = DateTime.Now.ToString("yy-MM-dd HH:mm:ss");
                    break;
                case 3:
                    strLogTime = DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "::" + DateTime.Now.Millisecond.ToString("d3");
                    break;
                case 4:
                    // With no time stamp, each line written in the CAN modes starts with the
                    // single space that the writers insert.
                    strLogTime = "";
                    break;
                case 5:
                    strLogTime = "";
                    break;
                case 6:
                    strLogTime = DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "::" + DateTime.Now.Millisecond.ToString("d3");
                    break;
                default:
                    break;
            }
        }

        public void FuncCreateFile()
        {
            try
            {
                // OpenOrCreate keeps existing content, and FileShare.Read lets other readers open
                // the file while it is held. The seek to the end makes new writes append.
                logFile = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                sw = new StreamWriter(logFile, Encoding.Default);
                logFile.Seek(0, SeekOrigin.End);
                LogFileOK = true;
            }
            catch (Exception)
            {
                LogFileOK = false;
            }
        }

        public ClassLog(string ParaStrFileName)
        {
            try
            {
                // The name is joined to the current directory with no separator added, so it must
                // start with one, as the mode names do.
                strFilePath = Directory.GetCurrentDirectory() + ParaStrFileName;
                FuncCreateFile();
            }
            catch
            {
                LogFileOK = false;
            }
        }
  
        public ClassLog(string ParaStrFolder, string ParaStrFileName)
        {
            try
            {
                strFilePath = ParaStrFolder + ParaStrFileName;
                FuncCreateFile();
            }
            catch
            {
                LogFileOK = false;
            }
        }


        /// <summary>
        /// Each line is written as time stamp, a space and the text, and it is flushed at once.
        /// </summary>
        public void FucAddLog(string ParaStrInfo)
        {
            if (logFlag)
            {
                // Example: with TimerStamp at 08:00, a call at 08:01 the next day closes the file,
                // opens the file for the new date and resets TimerStamp.
                if (DateTime.Now.CompareTo(TimerStamp.AddDays(1)) > 0)
                {
                    FuncCloseLog();
                    // A day switch goes back to the unnumbered date name even after a size switch.
                    SetFileName();
                    FuncCreateFile();
                    TimerStamp = DateTime.Now;
                }

                // The size is read from disk after each flush, so it includes every line written
                // so far. The old stream is closed before the grown file is opened.
                FileInfo fi = new FileInfo(strFilePath);
                if (fi.Length >  MAX_FILE_SIZE)
                {
                    FuncCloseLog();
                    SetFileGrowName();
                    FuncCreateFile();
                }
                
                SetTimeString();
                try
                {
                    // If no stream was ever opened, one more open is tried before writing.
                    // Failures inside this block are swallowed.
                    if (logFile != null)
                    {
                        if (sw != null)
                        {
                            sw.WriteLine(strLogTime + " " + ParaStrInfo);
                            sw.Flush();
                        }
                    }
                    else
                    {
                        FuncCreateFile();

                        if ((logFile != null) && (sw != null))
                        {
                            sw.WriteLine(strLogTime + " " + ParaStrInfo);
                            sw.Flush();
                        }
                    }
                }
                catch
                {
                }

            }
        }

        /// <summary>
        /// Works like FucAddLog but has no size check. All lines share one time stamp taken before
        /// the loop, and they are flushed together.
        /// </summary>
        public void FucAddCANRec(string[] ParaStrInfo)
        {
            if (logFlag)
            {
                if (DateTime.Now.CompareTo(TimerStamp.AddDays(1)) > 0)
                {
                    FuncCloseLog();
                    SetFileName();
                    FuncCreateFile();
                    TimerStamp = DateTime.Now;
                }

                SetTimeString();
                try
                {
                    if (logFile != null)
                    {
                        if (sw != null)
                        {
                            // Each element is written as its own line with the mode's time prefix.
                            foreach (string strLine in ParaStrInfo)
                            {
                                sw.WriteLine(strLogTime + " " + strLine);
                            }
                            sw.Flush();
                        }
                    }
                    else
                    {
                        FuncCreateFile();

                        if ((logFile != null) && (sw != null))
                        {
                            foreach (string strLine in ParaStrInfo)
                            {
                                sw.WriteLine(strLogTime + " " + strLine);
                            }
                            sw.Flush();
                        }
                    }
                }
                catch
                {
                }

            }
        }


        /// <summary>
        /// Writes without checking logFlag. Types 1 and 2 drop a text that equals the last one of
        /// the same type, types 3 and 4 skip that check, and other types write the text with no
        /// prefix. Example: type 1 with "X", "X", "Y" and "X" writes X, Y and X, so only
        /// back-to-back repeats are dropped. The last text is recorded before the write, and
        /// nothing here catches write exceptions.
        /// </summary>
        public void FucAddError(string ParaStrInfo, int intErrorType)
        {
            if (intErrorType == 1)
            {
                if (ParaStrInfo == strOldAlarm)
                {
                    return;
                }
                strOldAlarm = ParaStrInfo;
                ParaStrInfo = "ALARM: " + ParaStrInfo;
            }
            else if (intErrorType == 2)
            {
                if (ParaStrInfo == strOldError)
                {
                    return;
                }
                strOldError = ParaStrInfo;
                ParaStrInfo = "ERROR: " + ParaStrInfo;
            }
            else if (intErrorType == 3)
            {
                ParaStrInfo = "ALARM: " + ParaStrInfo;
            }
            else if (intErrorType == 4)
            {
                ParaStrInfo = "ERROR: " + ParaStrInfo;
            }

            if (DateTime.Now.CompareTo(TimerStamp.AddDays(1)) > 0)
            {
                FuncCloseLog();
                SetFileName();
                FuncCreateFile();
                TimerStamp = DateTime.Now;
            }

            SetTimeString();

            if(logFile != null && sw !=null)
            {
                sw.WriteLine(strLogTime + " " + ParaStrInfo);
                sw.Flush();
            }
        }
    
        /// <summary>
        /// Writes the array as the whole content of the file, with no time stamp and no logFlag
        /// check, after the same day switch as the other writers.
        /// </summary>
        public void FucAddCAN(string [] ParaStrInfo)
        {
            if (DateTime.Now.CompareTo(TimerStamp.AddDays(1)) > 0)
            {
                FuncCloseLog();
                SetFileName();
                FuncCreateFile();
                TimerStamp = DateTime.Now;
            }

            // The log's own stream is closed so the whole file can be overwritten with the given
            // lines; it is then reopened at its end, so later lines follow them.
            FuncCloseLog();
            File.WriteAllLines(strFilePath, ParaStrInfo);
            FuncCreateFile();
        }

        /// <summary>
        /// Empties the current file and reopens it for appending. With a stream already held, the
        /// file is truncated by a second FileStream and opened by a third; without one, it is
        /// deleted and created anew. FileMode.Truncate needs the file to exist.
        /// </summary>
        public void FucClearLog()
        {
            if (logFile != null)
            {
                logFile.Close();
                logFile = new FileStream(strFilePath, FileMode.Truncate, FileAccess.ReadWrite, FileShare.Read);
                logFile.Close();
                logFile = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                sw = new StreamWriter(logFile, Encoding.Default);
                logFile.Seek(0, SeekOrigin.End);
            }
            else
            {
                File.Delete(strFilePath);
                logFile = new FileStream(strFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
                sw = new StreamWriter(logFile, Encoding.Default);
                logFile.Seek(0, SeekOrigin.End);
            }
        }

        /// <summary>
        /// logFile keeps its reference after closing. Callers reopen the file through
        /// FuncCreateFile, as the switch paths do.
        /// </summary>
        public void FuncCloseLog()
        {
            if (logFile != null)
            {
                logFile.Close();
            }
        }
        /// <summary>
        /// Size limit in bytes, about 300 MB, past which FucAddLog opens a numbered file.
        /// </summary>
        public const long MAX_FILE_SIZE = 300000000;

    }
}
