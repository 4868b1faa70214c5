using System;

namespace total
{
    /// <summary>
    /// 类型转换
    /// </summary>
    class ClassTypeConvert
    {
        /// <summary>
        /// 无符号长整数转为十六进制字符串，不带"0x"前缀，如0x7B得"7B"
        /// </summary>
        public void FuncULong2ByteString(ulong ParaULongValue, ref string ParaStrDest)
        {
            ParaStrDest = ParaULongValue.ToString("X");
        }
    }
}
