/*
 * Tests the LRC helpers: the code is the two's-complement negation of the byte sum. It is added as
 * a trailing hex pair to a spaced hex message, and checked again with the digit order chosen by
 * the mode flag.
 */
using System.Text;
using Xunit;

namespace total.Tests
{
    public class LrcCheckTests
    {
        /// <summary>
        /// Checks a whole spaced hex string as ASCII bytes, starting from its first character.
        /// </summary>
        static bool Check(string ParaStrMessage, bool ParaFlagMotoMode)
        {
            byte[] byteMessage = Encoding.ASCII.GetBytes(ParaStrMessage);
            return LrcCheck.FuncCheckLRC(byteMessage, 0, byteMessage.Length, ParaFlagMotoMode);
        }

        [Fact]
        public void Lrc8NegatesTheSumOfAllBytes()
        {
            // 0x01+0x03+0x10 = 0x14, and 0x100 - 0x14 = 0xEC; the string form reads the same three
            // bytes from 8 characters.
            Assert.Equal(0xEC, LrcCheck.LRC8(new byte[] { 0x01, 0x03, 0x10 }, 3));
            Assert.Equal(0xEC, LrcCheck.LRC8("01 03 10", 8));
            Assert.Equal(0xAB, LrcCheck.LRC8(new byte[] { 0x55 }, 1));
        }

        [Fact]
        public void AddedCodeChecksInBothDigitOrders()
        {
            string strMessage = "";
            // The bytes sum to 0x0E, which negates to 0xF2; the other mode writes the same code
            // with its two hex digits swapped, so each mode rejects the other's.
            LrcCheck.FuncAddLRC("01 03 00 0A", ref strMessage, false);
            Assert.Equal("01 03 00 0A F2", strMessage);
            Assert.True(Check(strMessage, false));
            Assert.False(Check(strMessage, true));

            LrcCheck.FuncAddLRC("01 03 00 0A", ref strMessage, true);
            Assert.Equal("01 03 00 0A 2F", strMessage);
            Assert.True(Check(strMessage, true));
            Assert.False(Check(strMessage, false));

            // A received frame is checked from past its ':'; the code is its last two characters.
            byte[] byteFrame = Encoding.ASCII.GetBytes(":010300000001FB");
            // The bytes 01 03 00 00 00 01 sum to 0x05, giving FB, or BF with the digits swapped.
            Assert.True(LrcCheck.FuncCheckLRC(byteFrame, 1, byteFrame.Length, false));
            byteFrame = Encoding.ASCII.GetBytes(":010300000001BF");
            Assert.True(LrcCheck.FuncCheckLRC(byteFrame, 1, byteFrame.Length, true));
            byteFrame = Encoding.ASCII.GetBytes(":010300000001FF");
            Assert.False(LrcCheck.FuncCheckLRC(byteFrame, 1, byteFrame.Length, false));
        }

        [Fact]
        public void CorruptedOrShortMessagesFail()
        {
            // Each of these must fail: a changed data byte (the sum 0x0F needs F1), a wrong code,
            // a non-hex digit, and a code with no data before it.
            Assert.False(Check("01 03 00 0B F2", false));
            Assert.False(Check("01 03 00 0A F3", false));
            Assert.False(Check("01 03 00 0A G3", false));
            Assert.False(Check("F3", false));
        }
    }
}
