/*
 * Keeps one NetClientManager link to a fixed host and port and reports its state through
 * IsConnected. The constructor runs Init to check the address and build the manager, tries one
 * connection, and then subscribes to the ServerTimeTickManager tick. On each tick, if connAlways
 * is set and the link is down, ConnectToServer is retried while holding clientLock. The Add
 * methods attach listeners to the manager's receive, active and inactive events. Sends go through
 * CommitResponse only while connected, and any failure is logged and swallowed.
 */
using Newtonsoft.Json.Linq;
using CalraNor.Bussiness;
using CalraNor.Common.Eargs;
using CalraNor.Common.Log;
using CalraNor.Services.NetClient.Eargs;
using System;
using System.Windows.Media.Animation;

namespace CalraNor.Services.NetClient.Tools
{
    public class JsonContentClient
    {
        private string serverIp ;
        public string ServerIp
        {
            get { return serverIp; }
        }
        private int serverPort;
        public int ServerPort
        {
            get { return serverPort; }
        }

        /// <summary>
        /// Only the tick handler reads this. When it is false, a lost link stays down until someone
        /// calls ConnectToServer.
        /// </summary>
        private bool connAlways = false;
        private bool isSelected = true;
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        /// <summary>
        /// Returns a localized display string rather than a bool. It is recomputed from IsConnected
        /// on every read.
        /// </summary>
        public string IsConnect
        {
            get
            {
                if (IsConnected())
                {
                    return Common.Utils.LanguagesHelper.GetString("Connected", "已连接");
                }
                return Common.Utils.LanguagesHelper.GetString("Disconnect", "断开");
            }
        }

        /// <summary>
        /// Only the tick handler takes this lock. ConnectToServer called from the constructor or
        /// from outside runs without it.
        /// </summary>
        private object clientLock = new object();
        /// <summary>
        /// Stays null when Init rejects the address or the manager constructor throws. Every member
        /// goes through a null check or IsConnected before using it.
        /// </summary>
        private NetClientManager netClient = null;

        public JsonContentClient(string ip, int port, bool connAlways)
        {
            serverIp = ip;
            serverPort = port;
            this.connAlways = connAlways;
            // Init must come first because ConnectToServer does nothing without a manager. The
            // tick subscription is added only after both steps.
            Init();
            //每次创建都要连接，连接失败对象也要保留，未来可能会连接成功
            ConnectToServer();

            // 启动检查服务端在线状态
            ServerTimeTickManager.Instance.OnServerTimeTickEvent += ServerTimeTickHandler;
        }

        //连接检测
        public bool IsConnected()
        {
            // Checks for null first, so a client whose Init failed reads as disconnected instead
            // of throwing.
            return netClient != null && netClient.Connected;
        }

        /// <summary>
        /// Will be auto invoked by the constructor
        /// </summary>
        public void Init()
        {
            try
            {
                // Ports of 1000 or below are rejected. For example, 80 fails and the factory
                // default 9680 passes. A blank ip is rejected too, which leaves the client inert
                // but still registered.
                if (string.IsNullOrWhiteSpace(serverIp) || serverPort <= 1000)
                {
                    Logger.LogError("JsonContentClient.Init()", "【JsonContentClient】： Init Error: Invalid Address");
                    return;
                }
                netClient = new NetClientManager(serverIp, serverPort);
                netClient.Init();
            }
            catch (Exception e)
            {
                Logger.LogError("JsonContentClient.Init()", "【JsonContentClient】： Init Error--ex ： " + e.Message);
            }
        }

        /// <summary>
        /// Add Recv Event Listener
        /// </summary>
        public void AddRecvEvent(EventHandler<EargsChannelRecv> handler)
        {
            // A handler passed while netClient is null is dropped without being stored. The
            // factory keeps its own copy and re-applies it only when it creates a new client.
            if (netClient == null || handler == null)
            {
                return;
            }
            netClient.ChannelRecvEvent += handler;
        }

        /// <summary>
        /// Add Client Event Listener
        /// </summary>
        public void AddActiveEvent(EventHandler<EargsChannelActive> handler)
        {
            if (netClient == null || handler == null)
            {
                return;
            }
            netClient.ChannelActiveEvent += handler;
        }

        /// <summary>
        /// Add Client InActive Event Listener
        /// </summary>
        public void AddInActionEvent(EventHandler<EargsChannelInActive> handler)
        {
            if (netClient == null || handler == null)
            {
                return;
            }
            netClient.ChannelInActiveEvent += handler;
        }

        /// <summary>
        /// Will be auto invoked by JsonSocketFactory
        /// </summary>
        public void ShutDown()
        {
            // The tick is dropped first, so a shut-down client is never reconnected. Only a
            // connected link is closed.
            ServerTimeTickManager.Instance.OnServerTimeTickEvent -= ServerTimeTickHandler;
            if (!IsConnected())
            {
                return;
            }
            if (netClient == null)
            {
                return;
            }

            netClient.CloseClient();
        }

        /// <summary>
        /// Connect to the server if not connected
        /// </summary>
        public void ConnectToServer()
        {
            // Does nothing when already connected or when there is no manager. Otherwise it hands
            // the stored address to the manager's CreateClient.
            if (IsConnected())
            {
                return;
            }
            if (netClient == null)
            {
                return;
            }
            netClient.CreateClient(serverIp, serverPort);
        }
      
        /// <summary>
        /// 发送数据
        /// </summary>
        public void SendByteContent(byte[] content)
        {
            // A null or empty payload is ignored without a log entry, while a disconnected link is
            // logged.
            if (content == null || content.Length == 0)
            {
                return;
            }
            if (!IsConnected())
            {
                Logger.LogError("JsonContentClient.SendByteContent", "Socket is not connect, SendRequest error");
                return;
            }

            try
            {
                netClient.CommitResponse(content, false);
            }
            catch (Exception e)
            {
                Logger.LogError("JsonContentClient.SendJsonContent", "SCK catches an exception when sending a request:" + e.Message);
            }
        }
        /// <summary>
        /// 发送Json数据
        /// </summary>
        public void SendJsonContent(string content)
        {
            if (content == null || content.Length <= 0)
            {
                return;
            }
            if (!IsConnected())
            {
                Logger.LogError("JsonContentClient.SendJsonContent", "Socket is not connect, SendRequest error");
                return;
            }

            try
            {
                // Same path as SendByteContent, but uses the string overload of CommitResponse.
                netClient.CommitResponse(content, false);
            }
            catch (Exception e)
            {
                Logger.LogError("JsonContentClient.SendJsonContent", "SCK catches an exception when sending a request:" + e.Message);
            }
        }

        /// 服务器TimeTick事件(自循环线程)
        private void ServerTimeTickHandler(object sender, EargsTimeTick e)
        {
            // Any exception is caught so that a failed reconnect does not escape into the tick
            // source.
            try
            {
                lock (clientLock)
                {
                    // 判断服务端存活状态
                    if (connAlways && !IsConnected())
                    {
                        Logger.LogWarn("JsonContentClient.ServerTimeTickHandler", "Server lost connection, try to reconnect.");
                        ConnectToServer();
                    }
                }
            }
            catch (Exception ee)
            {
                // Reflection resolves this to the handler's own name for the log entry.
                string methodName = System.Reflection.MethodInfo.GetCurrentMethod().Name;
                string errMsg = "Catch an exception : " + ee.Message;
                Logger.LogError(methodName, errMsg);
            }
        }
    }
}
