/*
 * Checks ClassFormat's line helpers: spotting comment lines, collapsing and replacing runs of a
 * separator, and splitting a line into strElement either by separator or by a fixed width. The ref
 * arguments carry the part count and the built string back to the test.
 */
using Xunit;

namespace total.Tests
{
    public class ClassFormatTests
    {
        ClassFormat format = new ClassFormat();

        [Fact]
        public void CommentLinesAreBlankOrStartWithAMarker()
        {
            Assert.True(format.FuncCheckCommentLine("   "));
            Assert.True(format.FuncCheckCommentLine("  // note"));
            Assert.True(format.FuncCheckCommentLine("/* note"));
            Assert.True(format.FuncCheckCommentLine("******"));
            // Six asterisks count as a marker but five do not. A lone slash, or text before //, is
            // not a comment.
            Assert.False(format.FuncCheckCommentLine("*****"));
            Assert.False(format.FuncCheckCommentLine("/"));
            Assert.False(format.FuncCheckCommentLine("a // note"));
        }

        [Fact]
        public void PressCollapsesRunsBeforeReplacing()
        {
            string strLine = "a,,,,b";
            // The run of four commas ends as a single semicolon.
            format.FuncPressAndReplaceFormatLine(ref strLine, ",", ";", 3);
            Assert.Equal("a;b", strLine);

            string strEight = "x" + new string(' ', 8) + "y", strNine = "x" + new string(' ', 9) + "y";
            format.FuncPressFormatLine(ref strEight, " ", 3);
            format.FuncPressFormatLine(ref strNine, " ", 3);
            Assert.Equal("x y", strEight);
            // With a count of 3, a run of eight spaces shrinks to one, but a run of nine keeps
            // two.
            Assert.Equal("x  y", strNine);

            string strNull = null;
            // A null line stays null and no exception is thrown.
            format.FuncReplaceFormatLine(ref strNull, "a", "b");
            Assert.Null(strNull);
        }

        [Fact]
        public void DecodeSplitsBySeparator()
        {
            int intPartNum = 0;
            format.FuncDecodeLine("  a , b,,c,  ", ",", 0, ref intPartNum);
            // Four separators give a count of 4, yet a fifth, empty element follows the last
            // comma. Every element is trimmed of spaces, and the empty piece between the two
            // adjacent commas is kept.
            Assert.Equal(4, intPartNum);
            Assert.Equal(new[] { "a", "b", "", "c", "" }, new[] { format.strElement[0], format.strElement[1], format.strElement[2], format.strElement[3], format.strElement[4] });
        }

        [Fact]
        public void DecodeCutsByWidthAndExtendSplitJoinsTheParts()
        {
            int intPartNum = 0;
            format.FuncDecodeLine("ABCDE", "", 2, ref intPartNum);
            Assert.Equal(3, intPartNum);
            Assert.Equal("E", format.strElement[2]);
            // The count comes from the trimmed text, as the cutting does.
            format.FuncDecodeLine(" ABCD ", "", 2, ref intPartNum);
            Assert.Equal(2, intPartNum);
            Assert.Equal("CD", format.strElement[1]);

            string strDest = "";
            format.FuncExtendSplitInString("ABCDEF", " ", 2, ref strDest);
            Assert.Equal("AB CD EF", strDest);
            format.FuncExtendSplitInString("ABCD", "-", 2, ref strDest);
            // Each call overwrites strDest rather than appending to it. Here the "-" separator
            // also ends the result.
            Assert.Equal("AB-CD-", strDest);
        }

        [Fact]
        public void RepeatDecodeCountsOnlyPiecesEndingInTheSeparator()
        {
            int intLineNO = 0;
            format.FuncRepeatDecodeLine("a;b; c", ';', ref intLineNO);
            // Only a and b are followed by ';', so the count is 2. The untrimmed tail " c" is
            // still stored at index 2.
            Assert.Equal(2, intLineNO);
            Assert.Equal("b", format.strElement[1]);
            Assert.Equal(" c", format.strElement[2]);
        }
    }
}
