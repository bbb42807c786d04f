/*
 * Fixes the text helpers in TimeUtil and StringUtil: two-digit padding of time parts, and a query
 * timestamp built from a picker date plus separate hour, minute and second texts. It also covers
 * normalising date text to yyyy-MM-dd HH:mm:ss and falling back to a default for blank text.
 */
using System;
using CalraNor.Common.Utils;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class TimeUtilTests
    {
        [Theory]
        [InlineData("0", "00")]
        [InlineData("9", "09")]
        [InlineData("23", "23")]
        public void TimePartsArePaddedToTwo(string value, string expected)
        {
            Assert.Equal(expected, TimeUtil.doGetTimeForTwo(value));
        }

        [Theory]
        [InlineData("08", "05", "09", "2024-01-05 08:05:09")]
        [InlineData("23", "59", "59", "2024-01-05 23:59:59")]
        [InlineData("0", "0", "0", "2024-01-05 00:00:00")]
        public void QueryTimeStampKeepsDateOfPickerAndTakesTimeFromCombos(string hour, string minute, string second, string expected)
        {
            // The pickers pass DateTime.ToString() of the selected date, which carries its own time.
            string date = new DateTime(2024, 1, 5, 17, 45, 0).ToString();

            // The picker's own 17:45:00 is dropped and the combo texts supply the time, padded.
            // For example, "0", "0", "0" gives 2024-01-05 00:00:00.
            Assert.Equal(expected, TimeUtil.createQueryTimeStamp(date, hour, minute, second));
        }

        [Fact]
        public void FormatTimeUnifiesTimesAndKeepsOtherText()
        {
            // Culture-formatted DateTime text and ISO text with a T both come out alike; text that
            // is not a date is returned unchanged.
            Assert.Equal("2024-03-02 07:08:09", StringUtil.FormatTime(new DateTime(2024, 3, 2, 7, 8, 9).ToString()));
            Assert.Equal("2024-03-02 07:08:09", StringUtil.FormatTime("2024-03-02T07:08:09"));
            Assert.Equal("未知", StringUtil.FormatTime("未知"));
        }

        [Theory]
        [InlineData(null, "默认")]
        [InlineData(" ", "默认")]
        [InlineData("host:21", "host:21")]
        public void DoNullDataFallsBackOnlyForEmpty(string value, string expected)
        {
            // Whitespace-only text counts as empty and gets the default; any other text is
            // returned as it is.
            Assert.Equal(expected, StringUtil.DoNullData(value, "默认"));
        }
    }
}
