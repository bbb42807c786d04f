/*
 * Gives every test class in the "WcsServer" collection one logged-in session. The constructor
 * reads the socket configuration and probes the configured HTTP port on 127.0.0.1. Only when
 * nothing answers does it start WcsServer.dll from the test output folder under dotnet, passing
 * the HTTP and JSON ports. It then logs in with the fixed credentials and turns the reply into a
 * SessionUser, which tests put into RenbeviaParams by calling SignIn before their requests.
 * Dispose stops only a process this fixture started, so a server that was already listening keeps
 * running.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using CalraNor;
using CalraNor.Common;
using CalraNor.Common.Utils;
using CalraNor.Services.NetClient.Tools;
using CalraNor.Views.Common.Http;
using CalraNor.Views.Common.Session;
using Xunit;

namespace Tests.CalraNor.Wcs
{
    /// <summary>
    /// The WCS stand-in on App.config's HTTP and JSON ports: the one .ci/run started, or else
    /// stubs/WcsServer built beside the tests, started here and stopped at the end. Logs in as the
    /// seeded user the way PanelLogin does.
    /// </summary>
    public sealed class WcsServerFixture : IDisposable
    {
        public const string WorkerNumber = "admin";
        public const string Password = "123456";

        private readonly Process server;

        public SessionUser User { get; }

        public WcsServerFixture()
        {
            JsonSocketFactory.Instance.ReadConfiguration();
            int httpPort = ConfigHelper.GetConfigInt("HttpServerRemotePort");
            if (!Listening(httpPort))
            {
                string dll = Path.Combine(AppContext.BaseDirectory, "WcsServer.dll");
                server = Process.Start(new ProcessStartInfo("dotnet")
                {
                    ArgumentList = { dll, httpPort.ToString(), ConfigHelper.GetConfigString("JsonServerRemotePort") },
                    UseShellExecute = false
                });
                // The wait ends on whichever comes first: the port accepting a connection, 30
                // seconds passing, or the process exiting. No error is raised on timeout, so a
                // server that never came up only shows when the login below runs.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (!Listening(httpPort) && DateTime.Now < end && !server.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
            User = ToSessionUser(Login(WorkerNumber, Password));
        }

        /// <summary>
        /// The login request with the map PanelLogin builds.
        /// </summary>
        public static Dictionary<string, object> Login(string workerNumber, string password)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("workerNumber", workerNumber);
            param.Add("password", password);
            param.Add("ip", NetWorkUtil.GetAddressIP());
            param.Add("browser", "Wcs client by Windows 10");
            return HttpRequest.Request(HttpUrl.LOGIN_URL, param);
        }

        /// <summary>
        /// The session user PanelLogin stores from a successful reply.
        /// </summary>
        public static SessionUser ToSessionUser(Dictionary<string, object> res)
        {
            SessionUser user = new SessionUser();
            // A reply missing any of these four keys, or with an empty userInfo list, throws here
            // and fails fixture construction; only the first userInfo entry is kept.
            user.SetUserInfo(JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["userInfo"])[0]);
            user.RoleList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["roleList"]);
            user.MenuList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["menuList"]);
            user.ActionCodeList = JsonUtil.CovertDataByObejct<List<Dictionary<string, object>>>(res["actionCodeList"]);
            return user;
        }

        public void SignIn()
        {
            RenbeviaParams.Instance.User = User;
        }

        public void Dispose()
        {
            if (server != null && !server.HasExited)
            {
                server.Kill();
                // WaitForExit follows Kill so the process has ended before Dispose returns.
                server.WaitForExit();
            }
        }

        /// <summary>
        /// A completed TCP connect counts as listening, and the client is disposed at once. Any
        /// SocketException, such as a refused connection, counts as not listening.
        /// </summary>
        private static bool Listening(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Every class marked [Collection("WcsServer")] shares one fixture instance, so the server
    /// start and login happen once for the collection, and those classes do not run in parallel
    /// with each other.
    /// </summary>
    [CollectionDefinition("WcsServer")]
    public class WcsServerCollection : ICollectionFixture<WcsServerFixture>
    {
    }
}
