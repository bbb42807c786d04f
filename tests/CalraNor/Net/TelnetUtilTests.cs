/*
 * Runs TelnetUtil against the local device peer: a full connect, send and shutdown cycle, the
 * device ending the session after "exit", and a port with nothing behind it. Connect answers false
 * once no session can be made or kept, and Send throws InvalidOperationException when there is
 * none.
 */
using System;
using System.Net;
using System.Net.Sockets;
using CalraNor.Common.Utils;
using Xunit;

namespace Tests.CalraNor.Net
{
    /// <summary>
    /// TelnetUtil against stubs/TelnetDevice (127.0.0.1:9023, started by .ci/run). The BaseOperater that shows
    /// the replies is a WPF panel, so none is set here.
    /// </summary>
    public class TelnetUtilTests
    {
        private const int DEVICE_PORT = 9023;

        [Fact]
        public void Connect_Send_Shutdown()
        {
            TelnetUtil telnet = new TelnetUtil("127.0.0.1", DEVICE_PORT);
            Assert.True(telnet.Connect());
            telnet.Send("status");

            telnet.Shutdown();

            Assert.False(telnet.Connect());
            Assert.Throws<InvalidOperationException>(() => telnet.Send("status"));
        }

        [Fact]
        public void DeviceClosingAfterExit_EndsTheSession()
        {
            TelnetUtil telnet = new TelnetUtil("127.0.0.1", DEVICE_PORT);
            Assert.True(telnet.Connect());

            telnet.Send("exit");

            // The device closes its end in its own time, so the check polls through NetWait, every
            // 50 ms for up to 10 s.
            Assert.True(NetWait.Until(() => !telnet.Connect()));
        }

        [Fact]
        public void Connect_FalseWhenNothingListens()
        {
            // Port 0 makes the OS pick a free port, and stopping the listener right away leaves
            // that port unused for the connect below.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            TelnetUtil telnet = new TelnetUtil("127.0.0.1", port);

            Assert.False(telnet.Connect());
            Assert.Throws<InvalidOperationException>(() => telnet.Send("status"));
        }
    }
}
