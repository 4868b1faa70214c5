/*
 * Computes and checks an 8-bit longitudinal redundancy code over hex text, where each pair of hex
 * characters stands for one byte. The string LRC8 strips spaces, splits the text into
 * two-character parts through ClassFormat, parses each part as a byte and passes the bytes to the
 * byte-array LRC8. FuncAddLRC appends the code as two hex characters. FuncCheckLRC recomputes the
 * code over a received buffer and compares it with the buffer's last two characters, with a flag
 * choosing the digit order.
 */
using System;
using System.Windows.Forms;
using System.IO;//文件类命名空间

namespace total
{
    class LrcCheck
    {
        /// <summary>
        /// 十六进制字符的数值，非十六进制字符为-1
        /// </summary>
        private static int FuncHexDigit(byte ParaByteChar)
        {
            // Lower-case input is upper-cased first, so 'c' and 'C' both give 12, and any other
            // character gives -1.
            return "0123456789ABCDEF".IndexOf(char.ToUpper((char)ParaByteChar));
        }
        private byte GetCheckCode(char[] pSendBuf, int nEnd)
        {
            byte bSum = 0;
            char[] chTmp = new char[4];
            int intDe;
            for (int intCounter = 1; intCounter < nEnd; intCounter += 2)
            {
                chTmp[0] = pSendBuf[intCounter];
                chTmp[1] = pSendBuf[intCounter+1];
                chTmp[2] = '\0';
                intDe = 0;
                bSum = (byte)(bSum + intDe);
            }
            return bSum;
        }
        /// <summary>
        /// LRC校验码校验，输入原始字符串，返回计算后的LRC
        /// </summary>
        /// <param name="ParaStrSource"></param>
        /// <returns></returns>
        public static byte LRC8(string ParaStrSource, int nEnd)
        {
            
            int intPartNum = 0;
            string strTmp=ParaStrSource;
            ClassFormat FormatExchange1 = new ClassFormat();

            //去除空格
            FormatExchange1.FuncPressAndReplaceFormatLine(ref strTmp, " ", "", 0);

            //按字节存储，双字符组合，将其分解
            FormatExchange1.FuncDecodeLine(strTmp, "", 2, ref intPartNum);

            byte[] bytTmp1 = new byte[intPartNum];
            for (int i = 0; i < intPartNum; i++)
            {
                // Each part is parsed as base 16, so "3A" gives 0x3A.
                bytTmp1[i] = System.Convert.ToByte(FormatExchange1.strElement[i], 16);
            }
            // Only the parsed bytes are summed, so the count passed on is intPartNum and not the
            // text length.
            return LRC8(bytTmp1, intPartNum);
        }
        /// <summary>
        /// 计算校验码
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nEnd"></param>
        /// <returns></returns>
        public static byte LRC8(byte[] data, int nEnd)
        {
            byte bSum = 0;
            for (int i = 0; i < nEnd; i++)
            {
                bSum += data[i];
                //采用的是累加和，而不是异或
            }
            // Negating and adding one gives the two's complement, so data plus code sums to zero
            // modulo 256. For example, bytes 0x01 and 0x03 sum to 0x04, negating gives 0xFB, and
            // the result is 0xFC.
            bSum = (byte)(~bSum);/*取反*/
            bSum ++;/*加1*/
            return bSum;
        }
        /// <summary>
        /// 添加LRC校验码，输入原始字符串和校验码的高低位顺序true表示低字节在前，
        /// 返回加入LRC的完整字符
        /// </summary>
        /// <param name="ParaStrSource"></param>
        /// <param name="ParaStrDest"></param>
        /// <param name="ParaLRCSeq"></param>
        public static void FuncAddLRC(string ParaStrSource, ref string ParaStrDest, bool ParaLRCSeq)
        {
            byte byLRC = 0;
            string strTmp = "";
            byLRC = LRC8(ParaStrSource, ParaStrSource.Length);
            // X2 always yields two upper-case digits, so 0x0A becomes "0A" and the swap below has
            // two characters to exchange.
            strTmp = byLRC.ToString("X2");

            // With the flag set, the low digit comes first, so 0xFC is written as "CF".
            if (ParaLRCSeq)
                strTmp = strTmp.Substring(1, 1) + strTmp.Substring(0, 1);

            ParaStrDest = ParaStrSource + " "+strTmp;
        }
        /// <summary>
        /// 校验数据是否符合校验和
        /// </summary>
        /// <param name="ParaByteReceiveBuf">原始数据</param>
        /// <param name="ParaintBeginPos">数据起始位置</param>
        /// <param name="ParaIntDataLength">数据长度</param>
        /// <param name="ParaFlagMotoMode">是否摩托罗拉模式</param>
        /// <returns></returns>
        public static bool FuncCheckLRC(byte[] ParaByteReceiveBuf, int ParaintBeginPos, int ParaIntDataLength, bool ParaFlagMotoMode)
        {
            ushort usLRCComputed = 0;

            // ParaIntDataLength is used as the end position in the buffer. The two code characters
            // sit just before it, and the data runs from ParaintBeginPos up to them.
            if (ParaIntDataLength < 2)
                return false;
            if (ParaIntDataLength - ParaintBeginPos <= 2)
                return false;
            byte[] SourceData = new byte[ParaIntDataLength - ParaintBeginPos];
            char[] SourceDatachar = new char[ParaIntDataLength - ParaintBeginPos];
            string strTmp = "";
            int intIgnore = 0;

            // The final two bytes are left out, so the code characters are not part of the sum.
            Array.Copy(ParaByteReceiveBuf, ParaintBeginPos, SourceData, 0, ParaIntDataLength - ParaintBeginPos-2);

            for (int i = 0; i < ParaIntDataLength - ParaintBeginPos-2; i++)
            {
                // Each byte becomes one character, so the buffer is read as ASCII hex text.
                SourceDatachar[i] = (char)SourceData[i];
                strTmp += SourceDatachar[i].ToString();
            }

            ClassFormat FormatExchange1 = new ClassFormat();
            //去除空格
            FormatExchange1.FuncPressAndReplaceFormatLine(ref strTmp, " ", "", 0);

            //按字节存储，双字符组合，将其分解
            FormatExchange1.FuncDecodeLine(strTmp, "", 2, ref intIgnore);

            usLRCComputed = LRC8(strTmp, strTmp.Length);

            // The computed value lies between 0 and 255, so dividing by 16 gives the high digit.
            // By default the high digit comes first, and 0xFC must end the buffer as "FC". A
            // non-hex character gives -1, which makes the check fail.
            if (!ParaFlagMotoMode)
            {
                // The two characters are read as hex digits, '0' to '9' and 'A' to 'F', before they
                // are compared with the high and low halves of the computed code.
                if (FuncHexDigit(ParaByteReceiveBuf[ParaIntDataLength - 2]) !=
                    (byte)(usLRCComputed / 16) ||
                    FuncHexDigit(ParaByteReceiveBuf[ParaIntDataLength - 1]) !=
                    (byte)(usLRCComputed % 16))
                    return false;
                else
                    return true;
            }
            else
            {
                // In this mode, the last character holds the high digit, so 0xFC is expected as
                // "CF".
                if (FuncHexDigit(ParaByteReceiveBuf[ParaIntDataLength - 1]) !=
                    (byte)(usLRCComputed / 16) ||
                    FuncHexDigit(ParaByteReceiveBuf[ParaIntDataLength - 2]) !=
                    (byte)(usLRCComputed % 16))
                    return false;
                else
                    return true;
            }
        }
    }
}
