using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalraNor.Bussiness;
using CalraNor.Common.Eargs;
using CalraNor.Services.NetClient.Eargs;
using CalraNor.Services.NetClient.Tools;
using Xunit;

namespace Tests.CalraNor.Net
{
    /// <summary>
    /// JSON socket clients against the WCS stand-in (127.0.0.1:9680 from App.config, started by .ci/run).
    /// </summary>
    public class JsonSocketTests
    {
        [Fact]
        public void Factory_CreatesJsonClientFromSettings()
        {
            // Settings are read before Init, since both the client named "Json" and the HTTP base
            // URL come from them.
            JsonSocketFactory.Instance.ReadConfiguration();
            JsonSocketFactory.Instance.Init();

            JsonContentClient client = JsonSocketFactory.Instance.GetClient("Json");
            Assert.Equal("127.0.0.1", client.ServerIp);
            Assert.Equal(9680, client.ServerPort);
            Assert.True(NetWait.Until(client.IsConnected));
            Assert.Equal("http://127.0.0.1:9080", JsonSocketFactory.Instance.GetHttpBaseUrl());
        }

        [Fact]
        public void SendMessage_EchoReachesHandler()
        {
            JsonSocketFactory.Instance.ReadConfiguration();
            JsonSocketFactory.Instance.Init();
            ConcurrentQueue<string> received = new ConcurrentQueue<string>();
            // The queue lets the handler add messages while the test thread polls with Contains.
            JsonSocketFactory.Instance.AddHandler((sender, e) => received.Enqueue(e.Message));
            // The exact text sent, Chinese included, must come back whole.
            string message = "{\"ServiceName\":\"Echo\",\"Text\":\"回声 1\"}";

            JsonContentTools.Instance.SendMessage(message);

            Assert.True(NetWait.Until(() => received.Contains(message)));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void TimeTick_ReconnectsOnlyWhenConnectAlways(bool connAlways)
        {
            // The probe only reserves a port number; once it stops, nothing listens there, so the
            // client's first connect fails.
            TcpListener peer = new TcpListener(IPAddress.Loopback, 0);
            peer.Start();
            int port = ((IPEndPoint)peer.LocalEndpoint).Port;
            peer.Stop();
            JsonContentClient client = new JsonContentClient("127.0.0.1", port, connAlways);
            Assert.False(client.IsConnected());

            // Now that a listener exists, only a reconnect attempt made on a tick can connect the
            // client.
            peer = new TcpListener(IPAddress.Loopback, port);
            peer.Start();
            try
            {
                // The client subscribed to the tick first, so once the counter sees a tick the
                // client has already handled it.
                WaitForTicks(1);
                // With connAlways false the client must stay disconnected even though the listener
                // is up.
                Assert.Equal(connAlways, client.IsConnected());
            }
            finally
            {
                client.ShutDown();
                peer.Stop();
            }
        }

        /// <summary>
        /// Counts only the ticks raised after subscribing, and Init is called after the
        /// subscription so that ticks it brings about are counted too. It waits up to 20000 ms for
        /// the given number.
        /// </summary>
        private static void WaitForTicks(int count)
        {
            int ticks = 0;
            EventHandler<EargsTimeTick> counter = (sender, e) => Interlocked.Increment(ref ticks);
            ServerTimeTickManager.Instance.OnServerTimeTickEvent += counter;
            try
            {
                ServerTimeTickManager.Instance.ReadConfiguration();
                ServerTimeTickManager.Instance.Init();
                Assert.True(NetWait.Until(() => Volatile.Read(ref ticks) >= count, 20000));
            }
            finally
            {
                ServerTimeTickManager.Instance.OnServerTimeTickEvent -= counter;
            }
        }

        [Fact]
        public void FactoryShutDown_TicksDoNotReconnectThatClient()
        {
            // The server is up and connAlways is true, so only the factory's ShutDown can explain
            // the client staying down afterwards.
            JsonContentClient client = JsonSocketFactory.Instance.CreateClient("ShutDown", "127.0.0.1", 9680, true);
            Assert.True(NetWait.Until(client.IsConnected));
            JsonSocketFactory.Instance.ShutDown();

            // Three ticks give the reconnect logic several chances to act before the check.
            WaitForTicks(3);
            Assert.False(client.IsConnected());
        }

        [Fact]
        public void Init_RefusesPortOf1000OrLess()
        {
            TcpListener peer = new TcpListener(IPAddress.Loopback, 1000);
            peer.Start();
            try
            {
                // Something does listen on port 1000, so the failed connection comes from the
                // client's own refusal of ports at or below 1000.
                JsonContentClient client = new JsonContentClient("127.0.0.1", 1000, true);
                client.ConnectToServer();
                Assert.False(client.IsConnected());
            }
            finally
            {
                peer.Stop();
            }
        }
    }
}
