using System;
using System.Collections.Generic;
using System.IO;

namespace total
{
    /// <summary>
    /// DBC文件解析：BO_行为报文，SG_行为信号。一个文件同时填充myCtpCanSig与myCanSig，
    /// 条数写入Main.intCtpBOLines、Main.intCtpSGLines、Main.intSGLines。
    /// </summary>
    class ClassFileAnalysis
    {
        public struct CanMsg
        {
            public uint message_id;
            public string message_name;
        }

        public struct CanSig
        {
            public uint message_id;
            public string signal_name;
            public int start_bit;
            public int signal_length;
            public bool flagIntel;      // @1为Intel，@0为Motorola
            public bool flagSigned;     // -为有符号
            public double factor;
            public double offset;
        }

        public static CanMsg[] myCtpCanMsg = new CanMsg[0];
        public static CanSig[] myCtpCanSig = new CanSig[0];
        public static CanSig[] myCanSig = new CanSig[0];

        /// <summary>
        /// 读取DBC文件，成功返回0，文件无法读取返回-1
        /// </summary>
        public static int FuncReadDBC(string ParaStrFileName)
        {
            string[] strLines;
            try
            {
                strLines = File.ReadAllLines(ParaStrFileName);
            }
            catch
            {
                return -1;
            }

            List<CanMsg> listMsg = new List<CanMsg>();
            List<CanSig> listSig = new List<CanSig>();
            ClassFormat FormatExchange1 = new ClassFormat();
            uint intMsgID = 0;
            int intPartNum = 0;

            foreach (string strTmp in strLines)
            {
                if (FormatExchange1.FuncCheckCommentLine(strTmp))
                {
                    continue;
                }
                string strLine = strTmp.Replace('\t', ' ');
                FormatExchange1.FuncPressFormatLine(ref strLine, " ", 8);
                FormatExchange1.FuncDecodeLine(strLine, " ", 0, ref intPartNum);
                string[] strElement = FormatExchange1.strElement;

                //BO_ <id> <name>: <dlc> <node>，扩展帧ID的第31位置1，去掉该位
                if (strElement[0] == "BO_" && intPartNum >= 3)
                {
                    CanMsg msg = new CanMsg();
                    intMsgID = (uint)(Convert.ToUInt64(strElement[1]) & 0x7FFFFFFF);
                    msg.message_id = intMsgID;
                    msg.message_name = strElement[2].TrimEnd(':');
                    listMsg.Add(msg);
                }
                //SG_ <name> [M|mN] : <start>|<length>@<order><sign> (<factor>,<offset>) ...
                else if (strElement[0] == "SG_")
                {
                    int i = Array.IndexOf(strElement, ":", 2, 2);
                    if (i < 0 || i + 2 >= intPartNum)
                    {
                        continue;
                    }
                    string strBits = strElement[i + 1];
                    string[] strScale = strElement[i + 2].Trim('(', ')').Split(',');
                    int intBar = strBits.IndexOf('|');
                    int intAt = strBits.IndexOf('@');

                    CanSig sig = new CanSig();
                    sig.message_id = intMsgID;
                    sig.signal_name = strElement[1];
                    sig.start_bit = Convert.ToInt32(strBits.Substring(0, intBar));
                    sig.signal_length = Convert.ToInt32(strBits.Substring(intBar + 1, intAt - intBar - 1));
                    sig.flagIntel = strBits[intAt + 1] == '1';
                    sig.flagSigned = strBits[intAt + 2] == '-';
                    sig.factor = Convert.ToDouble(strScale[0], System.Globalization.CultureInfo.InvariantCulture);
                    sig.offset = Convert.ToDouble(strScale[1], System.Globalization.CultureInfo.InvariantCulture);
                    listSig.Add(sig);
                }
            }

            myCtpCanMsg = listMsg.ToArray();
            myCtpCanSig = listSig.ToArray();
            myCanSig = listSig.ToArray();
            Main.intCtpBOLines = (uint)myCtpCanMsg.Length;
            Main.intCtpSGLines = (uint)myCtpCanSig.Length;
            Main.intSGLines = (uint)myCanSig.Length;
            return 0;
        }

        /// <summary>
        /// 按myCanSig中第ParaIntSigIndex个信号，从帧数据中解出物理值：
        /// 按起始位、长度与字节序取原始位（Motorola按DBC从最高位计起），有符号时做符号扩展，再乘系数加偏移
        /// </summary>
        public static double FuncGetSignalValue(int ParaIntSigIndex, byte[] ParaByteData)
        {
            CanSig sig = myCanSig[ParaIntSigIndex];
            ulong ulRaw = 0;
            int intBit = sig.start_bit;
            for (int i = 0; i < sig.signal_length; i++)
            {
                ulong ulBit = (ulong)((ParaByteData[intBit / 8] >> (intBit % 8)) & 1);
                if (sig.flagIntel)
                {
                    ulRaw |= ulBit << i;
                    intBit++;
                }
                else
                {
                    ulRaw = (ulRaw << 1) | ulBit;
                    intBit = (intBit % 8 == 0) ? intBit + 15 : intBit - 1;
                }
            }
            if (sig.flagSigned)
            {
                int intShift = 64 - sig.signal_length;
                return ((long)(ulRaw << intShift) >> intShift) * sig.factor + sig.offset;
            }
            return ulRaw * sig.factor + sig.offset;
        }
    }
}
