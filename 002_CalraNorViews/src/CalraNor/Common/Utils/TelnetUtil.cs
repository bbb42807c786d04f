using CalraNor.Common.Log;
using CalraNor.Views.Panels.Controls.Operater;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// Telnet工具类：按行收发文本的TCP客户端。构造时连接，收到的每一行交给操作面板显示；
    /// 对方断开或调用Shutdown后不再重连，需要新建对象。
    /// </summary>
    public class TelnetUtil
    {
        /// <summary>
        /// 连接超时（毫秒）
        /// </summary>
        private const int CONNECT_TIMEOUT = 3000;

        private readonly string ip;
        private readonly int port;
        private readonly object lockObj = new object();
        private readonly Encoding encoding = new UTF8Encoding(false);

        private TcpClient client = null;
        private StreamWriter writer = null;
        private bool opened = false;
        private bool closed = false;

        private BaseOperater operater = null;
        // 设置操作面板前收到的消息
        private readonly List<string> pending = new List<string>();

        public TelnetUtil(string ip, int port)
        {
            this.ip = ip;
            this.port = port;
            Connect();
        }

        /// <summary>
        /// 设置显示消息的操作面板，之前收到的消息一并显示
        /// </summary>
        public void SetOperator(BaseOperater operater)
        {
            List<string> messages;
            lock (pending)
            {
                this.operater = operater;
                if (operater == null)
                {
                    return;
                }
                messages = new List<string>(pending);
                pending.Clear();
            }
            foreach (string message in messages)
            {
                operater.MessageShow(message);
            }
        }

        /// <summary>
        /// 尚未连接过时先连接，返回当前是否已连接
        /// </summary>
        public bool Connect()
        {
            lock (lockObj)
            {
                if (!opened && !closed)
                {
                    try
                    {
                        Open();
                        opened = true;
                    }
                    catch (Exception e)
                    {
                        string message = e.GetBaseException().Message;
                        Show("连接失败：" + message);
                        Logger.LogError("TelnetUtil.Connect", "Connect " + ip + ":" + port + " failed : " + message);
                    }
                }
                return client != null && client.Connected;
            }
        }

        /// <summary>
        /// 发送一行命令
        /// </summary>
        public void Send(string command)
        {
            lock (lockObj)
            {
                if (writer == null)
                {
                    throw new InvalidOperationException("未连接");
                }
                writer.WriteLine(command);
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Shutdown()
        {
            lock (lockObj)
            {
                closed = true;
                Close();
            }
        }

        private void Open()
        {
            TcpClient tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(ip, port).Wait(CONNECT_TIMEOUT))
                {
                    throw new TimeoutException("连接超时");
                }
            }
            catch
            {
                tcp.Close();
                throw;
            }
            client = tcp;
            writer = new StreamWriter(tcp.GetStream(), encoding) { NewLine = "\r\n", AutoFlush = true };
            Show("已连接 " + ip + ":" + port);
            Thread reader = new Thread(ReadLoop) { IsBackground = true, Name = "TelnetReader" };
            reader.Start(tcp);
        }

        private void Close()
        {
            if (client != null)
            {
                client.Close();
            }
            client = null;
            writer = null;
        }

        /// <summary>
        /// 读取线程：逐行交给操作面板，对方断开时关闭连接
        /// </summary>
        private void ReadLoop(object state)
        {
            TcpClient own = (TcpClient)state;
            try
            {
                StreamReader reader = new StreamReader(own.GetStream(), encoding);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Show(line);
                }
            }
            catch (Exception e)
            {
                if (!closed)
                {
                    Logger.LogError("TelnetUtil.ReadLoop", e.Message);
                }
            }
            bool lost = false;
            lock (lockObj)
            {
                if (client == own)
                {
                    Close();
                    lost = true;
                }
            }
            if (lost)
            {
                Show("连接已断开");
            }
        }

        /// <summary>
        /// 交给操作面板显示（面板同步切到界面线程，所以这里不持有连接锁）
        /// </summary>
        private void Show(string message)
        {
            BaseOperater target;
            lock (pending)
            {
                target = operater;
                if (target == null)
                {
                    pending.Add(message);
                    return;
                }
            }
            target.MessageShow(message);
        }
    }
}
