/*
 * Covers Util's small checks and conversions: blank text as empty, recognising numbers and dates,
 * zero padding, Chinese weekday names, and reading a SecureString back as plain text.
 */
using System;
using System.Security;
using CalraNor.Common.Utils;
using CalraNor.Views.Common.Constants;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class UtilTests
    {
        [Theory]
        [InlineData(null, true)]
        [InlineData("", true)]
        [InlineData("  ", true)]
        [InlineData("a", false)]
        public void IsNullTreatsBlankAsEmpty(string value, bool expected)
        {
            // Null, empty and whitespace-only text all count as empty, and NotNull gives the
            // opposite for each case.
            Assert.Equal(expected, Util.IsNull(value));
            Assert.Equal(!expected, Util.NotNull(value));
        }

        [Theory]
        [InlineData("8080", true)]
        [InlineData("-3.5", true)]
        [InlineData("1.2.3", false)]
        [InlineData("12a", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsNumberAcceptsIntegersAndDecimals(string value, bool expected)
        {
            // A leading minus and one decimal point are accepted, as in "-3.5". A second point,
            // letters, empty text and null are rejected.
            Assert.Equal(expected, Util.IsNumber(value));
        }

        [Theory]
        [InlineData("2024-01-05", true)]
        [InlineData("2024-1-5 08:30:00", true)]
        [InlineData("2024/01/05 23:59", true)]
        [InlineData("2024-13-01", false)]
        [InlineData("2024-02-30 10:00:00", false)]
        [InlineData("3.5", false)]
        [InlineData("12", false)]
        [InlineData("未知", false)]
        public void IsDateSimpleNeedsAValidYearMonthDay(string value, bool expected)
        {
            // One-digit month and day, "/" as a separator, and a time with or without seconds are
            // all accepted. Month 13 and 30 February fail, and bare numbers such as "3.5" or "12"
            // are not taken as dates.
            Assert.Equal(expected, Util.IsDateSimple(value));
        }

        [Fact]
        public void FormatZeroBuildsTypeValueCodes()
        {
            Assert.Equal("1004000", TypeConstants.CONST_VALUE_MESSAGE_STATUS_NOREAD);
            Assert.Equal("1002001", TypeConstants.CONST_VALUE_SEX_WOMAN);
            Assert.Equal("1007001", TypeConstants.CONST_VALUE_USER_STATUS_VALID);
            // formatZero does not cut text longer than the width, so "1234" with width 3 comes
            // back whole.
            Assert.Equal("1234", Util.formatZero("1234", 3));
        }

        [Theory]
        [InlineData(2024, 1, 1, "星期一")]
        [InlineData(2024, 1, 6, "星期六")]
        [InlineData(2024, 1, 7, "星期日")]
        public void DateToWeekGivesChineseWeekName(int year, int month, int day, string expected)
        {
            // 2024-01-01 was a Monday, so these dates cover a weekday and both weekend names; the
            // 13:00 time shows that only the date counts.
            Assert.Equal(expected, Util.DateToWeek(new DateTime(year, month, day, 13, 0, 0)));
        }

        [Fact]
        public void GetPasswordStringReadsSecureString()
        {
            SecureString secure = new SecureString();
            foreach (char c in "pass 密码")
            {
                secure.AppendChar(c);
            }
            // A space and non-ASCII characters in the secret check that every character is copied
            // out.
            Assert.Equal("pass 密码", Util.GetPasswordString(secure));
        }
    }
}
