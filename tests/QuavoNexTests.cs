/*
 * xUnit tests for FwInfo and SerialRange. FwInfo is expected to parse its version into
 * System.Version, keep the date and description as given, and map the processor name to a
 * WDevice.Processor value. SerialRange compares serials by the number in their last five
 * characters, and a range includes both of its ends.
 */
using System;
using Norberio.Devices;
using QuavoNex.Classes;
using Xunit;

public class FwInfoTests
{
    [Fact]
    public void ParsesVersionAndKeepsTheRest()
    {
        FwInfo fw = new FwInfo("1.2.3", "2026-12-01", "MSP430", "Main board");

        Assert.Equal(new Version(1, 2, 3), fw.Version);
        Assert.Equal("2026-12-01", fw.Date);
        Assert.Equal(WDevice.Processor.MSP430, fw.Processor);
        Assert.Equal("Main board", fw.Descr);
    }

    [Theory]
    [InlineData("msp430")]
    [InlineData("MSP430X")]
    [InlineData(null)]
    public void OnlyTheExactNameMSP430IsKnown(string processor)
    {
        // The match is exact and case-sensitive, and a null name gives Unknown rather than
        // throwing.
        Assert.Equal(WDevice.Processor.Unknown, new FwInfo("1.0", "", processor, "").Processor);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("1")]
    [InlineData("1.2.3.4.5")]
    [InlineData("1.x")]
    public void BadVersionThrows(string ver)
    {
        // One part, five parts, a letter and null must all be rejected.
        Assert.NotNull(Record.Exception(() => new FwInfo(ver, "", "MSP430", "")));
    }
}

public class SerialRangeTests
{
    [Fact]
    public void OnlyTheLastFiveCharactersCount()
    {
        // " AB012345 " gives 12345: the spaces are trimmed and only the last five characters
        // count, so the letters and the leading 0 drop out.
        Assert.Equal(12345, SerialRange.SerialToNumber(" AB012345 "));
        Assert.True(SerialRange.AreEqual("AAA00042", "ZZZ00042"));
        Assert.False(SerialRange.AreEqual("AAA00042", "AAA00043"));
    }

    [Fact]
    public void RangeIncludesBothEnds()
    {
        SerialRange range = new SerialRange("SN000100", "SN000200");

        Assert.True(range.IsInRange("SN000100"));
        Assert.True(range.IsInRange("XY000200"));
        Assert.False(range.IsInRange("SN000099"));
        Assert.False(range.IsInRange("SN000201"));
    }

    [Theory]
    [InlineData("SN000100", "SN000100")]
    [InlineData("SN000200", "SN000100")]
    public void EqualOrReversedEndsThrow(string start, string stop)
    {
        // Start must be strictly below stop, so equal ends throw as well as reversed ones.
        Assert.Throws<SystemException>(() => new SerialRange(start, stop));
    }

    [Theory]
    [InlineData("SN00010")]
    [InlineData("SN0001000")]
    [InlineData("SN0001X0")]
    public void MalformedSerialThrows(string serial)
    {
        // Seven and nine characters throw even when the last five are digits, so the length is
        // checked as well as the digits.
        Assert.NotNull(Record.Exception(() => SerialRange.SerialToNumber(serial)));
    }
}
