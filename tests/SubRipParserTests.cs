/*
 * Checks SubRipParser.Parse on SubRip text. Blocks with a valid "hh:mm:ss,mmm --> hh:mm:ss,mmm"
 * line become Subtitle entries with their times and text, and a block whose time line does not
 * parse is left out. Both LF and CRLF line ends are accepted, and null input throws
 * ArgumentNullException.
 */
using System;
using QuabeRex;
using Xunit;

public class SubRipParserTests
{
    [Fact]
    public void ParsesStandardCuesAndLeavesOutBlocksWithoutValidTimes()
    {
        string text = "1\n00:00:01,000 --> 00:00:02,500\nHello\n\n"
            + "2\nnot a time --> at all\nSkipped\n\n"
            + "3\r\n01:02:03,004 --> 01:02:05,000\r\nTwo\r\nlines\r\n";

        Subtitle[] subs = SubRipParser.Parse(text);

        Assert.Equal(2, subs.Length);
        Assert.Equal(TimeSpan.FromMilliseconds(1000), subs[0].StartTime);
        Assert.Equal(TimeSpan.FromMilliseconds(2500), subs[0].EndTime);
        Assert.Equal("Hello", subs[0].Text);
        // 01:02:03,004 is 1 h, 2 min, 3 s and 4 ms, which is TimeSpan(0, 1, 2, 3, 4) with 0 days.
        Assert.Equal(new TimeSpan(0, 1, 2, 3, 4), subs[1].StartTime);
        Assert.Equal(new TimeSpan(0, 1, 2, 5, 0), subs[1].EndTime);
        // The two text lines keep their CRLF join, and TrimEnd drops any line end kept after the
        // last line.
        Assert.Equal("Two\r\nlines", subs[1].Text.TrimEnd());
    }

    [Fact]
    public void NullTextThrows()
    {
        Assert.Throws<ArgumentNullException>(() => SubRipParser.Parse(null));
    }
}
