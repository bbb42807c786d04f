using System;
using System.Threading;

namespace Tests.CalraNor.Net
{
    /// <summary>
    /// Polls a condition until it holds or the time runs out. The peers used by these tests are started by .ci/run:
    /// WCS stand-in JSON socket 127.0.0.1:9680, stubs/TelnetDevice 127.0.0.1:9023, pyftpdlib 127.0.0.1:2121.
    /// </summary>
    internal static class NetWait
    {
        public static bool Until(Func<bool> condition, int millis = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(millis);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Thread.Sleep(50);
            }
            return true;
        }
    }
}
