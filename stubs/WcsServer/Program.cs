// Stands in for the WCS server the CalraNor library talks to: starts its HTTP JSON API on
// 127.0.0.1 (HttpServerRemotePort, 9080 by default) and its JSON socket (JsonServerRemotePort,
// 9680 by default), with the tables seeded from data.json.
using System;
using System.IO;
using System.Threading;

namespace WcsServer
{
    internal static class Program
    {
        /// <summary>
        /// 参数：[http端口] [json端口]，或环境变量 WCS_HTTP_PORT、WCS_JSON_PORT
        /// </summary>
        private static void Main(string[] args)
        {
            int httpPort = Port(args, 0, "WCS_HTTP_PORT", 9080);
            int jsonPort = Port(args, 1, "WCS_JSON_PORT", 9680);
            Database db = Database.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            Routes routes = new Routes();
            TableApi.Register(routes, db);
            LoginApi.Register(routes, db);
            UserSysApi.Register(routes, db);
            RoleSysApi.Register(routes, db);
            MessageUserApi.Register(routes, db);
            JsonSocketServer.Start(jsonPort);
            new HttpServer(db, routes).Start(httpPort);
            Console.WriteLine("WcsServer ready: http://127.0.0.1:" + httpPort + "/ json 127.0.0.1:" + jsonPort);
            Thread.Sleep(Timeout.Infinite);
        }

        private static int Port(string[] args, int index, string variable, int defaultPort)
        {
            string value = args.Length > index ? args[index] : Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? defaultPort : int.Parse(value);
        }
    }
}
