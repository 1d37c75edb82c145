/*
 * Checks two display converters without WPF: a date formatter whose text must parse back to the
 * same time, and a byte-count formatter that scales by the given base, adding "/s" when its flag
 * is true.
 */
using System;
using CommonUI.Converters;
using Xunit;

namespace Renrelor.Tests
{
    /// <summary>The parts of the views' code that load without WPF.</summary>
    public class UILogicTests
    {
        [Fact]
        public void ChartLabelsParseBackToTheirTime()
        {
            var time = new DateTime(2026, 12, 1, 10, 5, 30);
            Assert.Equal(time, DateTime.Parse(Renrelor.DateTimeConverter.Convert(time)));
            Assert.Equal(string.Empty, Renrelor.DateTimeConverter.Convert(null));
        }

        [Fact]
        public void ThroughputIsWrittenInTheLargestWholeUnit()
        {
            // 1536 / 1024 = 1.5, so the expected text is built with the current culture's ToString
            // to match its decimal separator.
            Assert.Equal(1.5.ToString("0.##") + " KB/s", LongToThroughput.Convert(1536, true, 1024));
            Assert.Equal("500 B", LongToThroughput.Convert(500, false, 1024));
            Assert.Equal("3 GB", LongToThroughput.Convert(3L * 1024 * 1024 * 1024, false, 1024));
        }
    }
}
