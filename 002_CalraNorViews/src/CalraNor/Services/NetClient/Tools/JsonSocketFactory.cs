/*
 * A process-wide registry of JsonContentClient instances keyed by string, with connection settings
 * read from configuration. ReadConfiguration loads the host, the JSON and HTTP ports, and the
 * auto-connect flag. Init shuts down every existing client and then creates one client under the
 * key "Json". Handlers added through AddHandler are attached to current clients and also recorded
 * per key, so a later CreateClient for that key attaches them again. GetHttpBaseUrl builds an HTTP
 * address from the same host.
 */
using CalraNor.Common;
using CalraNor.Common.Log;
using CalraNor.Services.NetClient.Eargs;
using System;
using System.Collections.Generic;

using System.Windows.Media.Animation;

namespace CalraNor.Services.NetClient.Tools
{
    public class JsonSocketFactory
    {
        /// <summary>
        /// 服务器远程IP
        /// </summary>
        private const string SERVER_REMOTE_IP_KEY = "ServerRemoteIp";

        /// <summary>
        /// Json服务器远程端口
        /// </summary>
        private const string JSON_SERVER_REMOTE_PORT_KEY = "JsonServerRemotePort";

        /// <summary>
        /// Http服务器远程端口
        /// </summary>
        private const string HTTP_SERVER_REMOTE_PORT_KEY = "HttpServerRemotePort";

        /// <summary>
        /// Json服务器远程是否自动连接
        /// </summary>
        private const string JSON_SERVER_AUTO_CONNECT = "JsonServerAutoConnect";


        // 单例
        private static JsonSocketFactory instance = null;
        
        public static JsonSocketFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JsonSocketFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// These defaults apply when ReadConfiguration is never called. If one config read throws,
        /// the fields assigned before it keep their new values and the rest keep these.
        /// </summary>
        private string serverHost = "127.0.0.1";
        private int jsonPort = 9680;
        private int httpPort = 9080;
        private bool connAlways = false;
        /// <summary>
        /// Maps each key to its live client. ShutDown and RemoveClient clear only this map and
        /// leave jsonMessageEvents intact.
        /// </summary>
        Dictionary<string, JsonContentClient> clients = null;
        Dictionary<string, List<EventHandler<EargsChannelRecv>>> jsonMessageEvents = null;

        private JsonSocketFactory()
        {
            this.clients = new Dictionary<string, JsonContentClient>();
            this.jsonMessageEvents = new Dictionary<string, List<EventHandler<EargsChannelRecv>>>();
        }

        public void ReadConfiguration()
        {
            // Used only as the source name in the log entry.
            string methodName = "FrameSorterServer.ReadConfguration";
            try
            {
                this.serverHost = ConfigHelper.GetConfigString(SERVER_REMOTE_IP_KEY);
                this.jsonPort = ConfigHelper.GetConfigInt( JSON_SERVER_REMOTE_PORT_KEY);
                this.httpPort = ConfigHelper.GetConfigInt( HTTP_SERVER_REMOTE_PORT_KEY);
                this.connAlways = ConfigHelper.GetConfigBool( JSON_SERVER_AUTO_CONNECT);
            }
            catch (Exception ex)
            {
                Logger.LogError( methodName, "【JsonSocketFactory】： Read Configuration Failed : Exception : " + ex.Message);
            }
        }

        public string GetHttpBaseUrl()
        {
            string remoteBaseUrl = "http://" + this.serverHost + ":" + httpPort;
            return remoteBaseUrl;
        }

        /// <summary>
        ///  Create New Socket Processor, or return the existing one for the key.
        /// </summary>
        /// <param name="key">if key is existed the other parameters are ignored</param>
        public JsonContentClient CreateClient( string key, string ip, int port, bool connAlways)
        {
            // If the key already exists, the ip, port and connAlways arguments are ignored and no
            // reconnect is attempted.
            if (this.clients.ContainsKey(key))
            {
                return this.clients[key];
            }

            // The constructor already tries to connect and subscribes to the tick before the
            // client is registered.
            JsonContentClient jsonContentClient = new JsonContentClient( ip, port, connAlways);
            // Replays the handlers recorded for this key, which is how handlers survive Init
            // replacing the "Json" client.
            if (this.jsonMessageEvents.ContainsKey(key))
            {
                foreach (var one in this.jsonMessageEvents[key])
                {
                    jsonContentClient.AddRecvEvent(one);
                }
            }
            this.clients.Add(key, jsonContentClient);
            return jsonContentClient;
        }

        public Dictionary<string, JsonContentClient> GetClients()
        {
            // Returns the internal dictionary itself, so callers see later changes and can modify
            // the registry directly.
            return this.clients;
        }

        public JsonContentClient GetClient(string key)
        {
            if (this.clients.ContainsKey(key))
            {
                return this.clients[key];
            }

            return null;
        }

        public void RemoveClient(string key)
        {
            if (this.clients.ContainsKey(key))
            {
                // ShutDown runs before removal so that the dropped client stops reconnecting on
                // ticks.
                this.clients[key].ShutDown();
                this.clients.Remove(key);
            }
        }

        /// <summary>
        /// Initilize All Socket Processors.。
        /// </summary>
        public void Init()
        {
            // Because ShutDown runs first, calling Init again replaces the "Json" client with a
            // new one built from the current settings.
            this.ShutDown();
            this.CreateClient( "Json", this.serverHost, this.jsonPort, this.connAlways);
        }

        /// <summary>
        /// ShutDown All Socket Processors.
        /// </summary>
        public void ShutDown()
        {
            foreach (var one in this.clients.Values)
            {
                one.ShutDown();
            }

            // Clearing after the loop avoids changing the dictionary while it is being enumerated.
            this.clients.Clear();
        }

        /// <summary>
        /// Add Json Message Event Listen Hanlde
        /// </summary>
        private void AddJsonEventToMap( string key, EventHandler<EargsChannelRecv> handler)
        {
            // The key must already exist, or the indexer throws. The handler is recorded even if
            // the client drops it for lacking a manager. Adding the same handler twice attaches it
            // twice and records it twice.
            this.clients[key].AddRecvEvent(handler);

            if (!this.jsonMessageEvents.ContainsKey(key))
            {
                this.jsonMessageEvents.Add( key, new List<EventHandler<EargsChannelRecv>>());
            }
            this.jsonMessageEvents[key].Add(handler);
        }

        /// <summary>
        /// Add Json Message Handler
        /// </summary>
        public void AddHandler(EventHandler<EargsChannelRecv> handler)
        {
            // Only keys present right now receive the handler. Clients created later under new
            // keys do not get it.
            foreach ( string key in this.clients.Keys)
            {
                this.AddJsonEventToMap( key, handler);
            }
        }

        /// <summary>
        /// Add Json Message Handler
        /// </summary>
        public void AddHandler( string key, EventHandler<EargsChannelRecv> handler)
        {
            // An unknown key is neither attached nor recorded, so the handler will not appear if
            // that key is created later.
            if (!this.clients.ContainsKey(key))
            {
                return;
            }

            this.AddJsonEventToMap( key, handler);
        }
        
    }
}
