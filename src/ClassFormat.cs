/*
 * Line-text helpers: a test for blank or comment lines, in-place replacing and collapsing of
 * repeated substrings, and splitting of a line into the shared strElement array, either into
 * fixed-width pieces or at a separator. FuncDecodeLine and FuncRepeatDecodeLine first refill
 * strElement with strNone through FuncInitElementGroup and then write pieces from index 0. They
 * report the piece count through a ref parameter, so each call overwrites the previous result.
 * FuncExtendSplitInString calls FuncDecodeLine and rejoins its fixed-width pieces with a
 * separator.
 */
using System;

namespace total
{
    class ClassFormat
    {
        public const char NO_CHAR = '\0';
        public const string NO_STR = "";

        public static int MAX_STR_ELEMENT_NUM = 4096;

        /// <summary>
        /// Returns true for an empty or all-whitespace line, and for a trimmed line that begins
        /// with one of the strArrayComment markers. A trimmed line of one character gives false
        /// even when it is "/". For example, "  // x" trims to "// x", whose first two characters
        /// match "//".
        /// </summary>
        public bool FuncCheckCommentLine(string strLine)
        {
            if (strLine.Trim() == "")
            {
                return true;
            }
            if (strLine.Trim().Length > 1)
            {
                for (int intCommentIndex = 0; intCommentIndex < strArrayComment.Length; intCommentIndex++)
                {
                    if (strLine.Trim().Length >= strArrayComment[intCommentIndex].Length)
                    {
                        if (strLine.Trim().Substring(0, strArrayComment[intCommentIndex].Length) == strArrayComment[intCommentIndex])
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Exceptions from Replace, such as those for an empty or null strOld, are swallowed, and
        /// strLine then stays as it was.
        /// </summary>
        public void FuncReplaceFormatLine(ref string strLine, string strOld, string strNew)
        {
            try
            {
                strLine = strLine.Replace(strOld, strNew);
            }
            catch
            {
            }
        }

    
        /// <summary>
        /// Runs of strOld are collapsed first and what remains is replaced, so a run becomes one
        /// strNew. Example: "a,,,b" with strOld ",", strNew ";" and intPressNum 2 presses to "a,,b"
        /// and then "a,b", and the replace gives "a;b".
        /// </summary>
        public void FuncPressAndReplaceFormatLine(ref string strLine, string strOld, string strNew, int intPressNum)
        {
            try
            {
                FuncPressFormatLine(ref strLine, strOld, intPressNum);
                FuncReplaceFormatLine(ref strLine, strOld, strNew);
            }
            catch
            {
            }
        }

        /// <summary>
        /// One pass turns a run of n copies into ceil(n/2) copies, so intPressNum passes shrink a
        /// run of up to 2^intPressNum copies to one. Four spaces with one pass become two.
        /// </summary>
        public void FuncPressFormatLine(ref string strLine, string strPress, int intPressNum)
        {
            try
            {
                for (int i = 0; i < intPressNum; i++)
                {
                    strLine = strLine.Replace(strPress + strPress, strPress);
                }
            }
            catch
            {
            }
        }

        private string[] strArrayComment = { "//", "/*", "******" };
        /// <summary>
        /// Shared output of the split methods: slots past the reported count keep the fill value
        /// written by FuncInitElementGroup.
        /// </summary>
        public string[] strElement = new string[MAX_STR_ELEMENT_NUM];
        public string strNone = "";

        public void FuncInitElementGroup(string ParaStrNone)
        {
            for (int i = 0; i < MAX_STR_ELEMENT_NUM; i++)
            {
                strElement[i] = ParaStrNone;
            }
        }

        /// <summary>
        /// The empty separator passed to FuncDecodeLine selects its fixed-width branch. Example:
        /// "ABCDE" with width 2 and strSplit " " gives pieces "AB", "CD" and "E" and then "AB CD
        /// E". Trim removes the trailing strSplit only when it is whitespace, so "," would leave
        /// "AB,CD,E,".
        /// </summary>
        public void FuncExtendSplitInString(string strSource, string strSplit, int intExtendLeng, ref string strDest)
        {
            int intPartNum = 0;

            strDest = strSource;
            FuncDecodeLine(strDest, "", intExtendLeng, ref intPartNum);

            strDest = "";
            for (int i = 0; i < intPartNum; i++)
            {
                strDest = strDest + strElement[i] + strSplit;
            }

            strDest = strDest.Trim();

            return;
        }

        public void FuncDecodeLine(string strLine, string strSplit, int ParaIntSplitIndivid, ref int ParaIntPartNum)
        {
            FuncInitElementGroup(strNone);
            int pos = 0;
            string strTemp = strLine.Trim();
            ParaIntPartNum = 0;
            int i = 0;

            if (strSplit == "") //按照长度等
            {
                // The count comes from the trimmed text, the same text that is cut.
                // ParaIntSplitIndivid must not be zero.
                for (i = 0; i < strLine.Trim().Length / ParaIntSplitIndivid; i++)
                {
                    strElement[i] = strTemp.Substring(0, ParaIntSplitIndivid); //原理：一个数据一个数据截取
                    strTemp = strTemp.Substring(ParaIntSplitIndivid);
                }
                // Example: "ABCDE" with width 2 runs the loop 5/2 = 2 times for "AB" and "CD".
                // Because 5%2 = 1, "E" goes to index 2, and the count is 3.
                if (strLine.Trim().Length % ParaIntSplitIndivid != 0)
                {
                    strElement[i] = strTemp;
                    i++;
                }
                ParaIntPartNum = i;
            }
            else //指定字符分割
            {
                for (i = 0; i < MAX_STR_ELEMENT_NUM; i++)
                {
                    pos = strTemp.IndexOf(strSplit);
                    if (pos < 0)
                    {
                        // A blank remainder is not stored. So "a,b," yields 2 pieces, while "a,,b"
                        // yields 3 with an empty middle piece.
                        if (strTemp.Trim() != "")
                        {
                            strElement[i] = strTemp;
                            ParaIntPartNum = ParaIntPartNum + 1;
                            return;
                        }
                        else
                        {
                            return;
                        }
                    }
                    strElement[i] = strTemp.Substring(0, pos).Trim();
                    strTemp = strTemp.Substring(pos + 1);
                    ParaIntPartNum = ParaIntPartNum + 1;
                }
            }
        }

        /// <summary>
        /// Splits the untrimmed line at chSplit, trimming each piece before a separator. The
        /// remainder after the last separator is stored but not counted: "a;b;c" stores "a", "b"
        /// and "c" and sets ParaIntLineNO to 2.
        /// </summary>
        public void FuncRepeatDecodeLine(string strLine, char chSplit, ref int ParaIntLineNO)
        {
            FuncInitElementGroup(strNone);
            int pos = 0;
            string strTemp = strLine;
            ParaIntLineNO = 0;

            for (int i = 0; i < MAX_STR_ELEMENT_NUM; i++)
            {
                pos = strTemp.IndexOf(chSplit);
                if (pos < 0) //无字符串
                {
                    if (strTemp.Trim() != "")
                    {
                        strElement[i] = strTemp;
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                else //存在的字符串
                {
                    strElement[i] = strTemp.Substring(0, pos).Trim();
                    strTemp = strTemp.Substring(pos + 1);
                }
                // Trimmed pieces can never contain chSplit, so this check does not match pieces
                // produced by the split above.
                if (strElement[i] == chSplit.ToString())
                {
                    i--;
                }
                else
                {
                    ParaIntLineNO = ParaIntLineNO + 1;
                }
            }
        }
    }
}
