/*
 * Checks that Util.Encrypt in mode 1 hides the plain text, outputs upper-case hex bytes joined by
 * hyphens, decrypts back exactly, and rejects mode 0.
 */
using System;
using CalraNor.Common.Utils;
using Xunit;

namespace Tests.CalraNor.Common
{
    public class UtilCryptoTests
    {
        [Fact]
        public void FtpPasswordRoundTripsThroughMode1()
        {
            string cipher = Util.Encrypt("ftp:密码#1", 1);

            Assert.DoesNotContain("密码", cipher);
            Assert.Matches("^[0-9A-F]{2}(-[0-9A-F]{2})*$", cipher);
            Assert.Equal("ftp:密码#1", Util.Decrypt(cipher, 1));
            Assert.Throws<ArgumentOutOfRangeException>(() => Util.Encrypt("x", 0));
        }
    }
}
