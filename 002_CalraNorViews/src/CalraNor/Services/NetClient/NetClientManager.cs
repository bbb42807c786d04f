using CalraNor.Common.Log;
using CalraNor.Services.NetClient.Eargs;
using DotNetty.Buffers;
using DotNetty.Codecs;
using DotNetty.Transport.Bootstrapping;
using DotNetty.Transport.Channels;
using DotNetty.Transport.Channels.Sockets;
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace CalraNor.Services.NetClient
{
    /// <summary>
    /// DotNetty TCP客户端。报文格式：4字节大端长度前缀（正文字节数）+ UTF-8 JSON正文。
    /// </summary>
    public class NetClientManager
    {
        /// <summary>
        /// 单条报文最大长度
        /// </summary>
        private const int MAX_FRAME_LENGTH = 10 * 1024 * 1024;

        /// <summary>
        /// 长度前缀字节数
        /// </summary>
        private const int LENGTH_FIELD_LENGTH = 4;

        /// <summary>
        /// 连接超时（秒）
        /// </summary>
        private const int CONNECT_TIMEOUT_SECONDS = 3;

        // 所有客户端共用一个事件循环线程
        private static readonly IEventLoopGroup group = new MultithreadEventLoopGroup(1);

        private string serverIp;
        private int serverPort;
        private Bootstrap bootstrap = null;
        private volatile IChannel channel = null;

        /// <summary>
        /// 收到报文
        /// </summary>
        public event EventHandler<EargsChannelRecv> ChannelRecvEvent;

        /// <summary>
        /// 连接建立
        /// </summary>
        public event EventHandler<EargsChannelActive> ChannelActiveEvent;

        /// <summary>
        /// 连接断开
        /// </summary>
        public event EventHandler<EargsChannelInActive> ChannelInActiveEvent;

        public NetClientManager(string ip, int port)
        {
            serverIp = ip;
            serverPort = port;
        }

        /// <summary>
        /// 是否已连接
        /// </summary>
        public bool Connected
        {
            get
            {
                IChannel current = channel;
                return current != null && current.Active;
            }
        }

        /// <summary>
        /// 初始化客户端（编解码与处理器），连接前调用
        /// </summary>
        public void Init()
        {
            bootstrap = new Bootstrap();
            bootstrap.Group(group)
                .Channel<TcpSocketChannel>()
                .Option(ChannelOption.TcpNodelay, true)
                .Option(ChannelOption.ConnectTimeout, TimeSpan.FromSeconds(CONNECT_TIMEOUT_SECONDS))
                .Handler(new ActionChannelInitializer<ISocketChannel>(ch =>
                {
                    IChannelPipeline pipeline = ch.Pipeline;
                    pipeline.AddLast("framing-enc", new LengthFieldPrepender(LENGTH_FIELD_LENGTH));
                    pipeline.AddLast("framing-dec", new LengthFieldBasedFrameDecoder(MAX_FRAME_LENGTH, 0, LENGTH_FIELD_LENGTH, 0, LENGTH_FIELD_LENGTH));
                    pipeline.AddLast("handler", new ClientHandler(this));
                }));
        }

        /// <summary>
        /// 连接服务端，失败时记录日志，Connected保持false
        /// </summary>
        public void CreateClient(string ip, int port)
        {
            serverIp = ip;
            serverPort = port;
            if (bootstrap == null)
            {
                Logger.LogError("NetClientManager.CreateClient", "【NetClientManager】： Init must be called before connecting");
                return;
            }
            CloseClient();
            try
            {
                channel = bootstrap.ConnectAsync(new IPEndPoint(IPAddress.Parse(serverIp), serverPort)).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                channel = null;
                Logger.LogError("NetClientManager.CreateClient", "【NetClientManager】： Connect " + serverIp + ":" + serverPort + " failed : " + e.Message);
            }
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void CloseClient()
        {
            IChannel current = channel;
            channel = null;
            if (current != null)
            {
                current.CloseAsync();
            }
        }

        /// <summary>
        /// 发送一条报文
        /// </summary>
        /// <param name="content">正文</param>
        /// <param name="waitSent">true时等待写完，写失败抛出异常</param>
        /// <returns>连接可用并已提交写入时为true</returns>
        public bool CommitResponse(byte[] content, bool waitSent)
        {
            IChannel current = channel;
            if (current == null || !current.Active)
            {
                Logger.LogError("NetClientManager.CommitResponse", "【NetClientManager】： Channel is not active");
                return false;
            }
            Task task = current.WriteAndFlushAsync(Unpooled.WrappedBuffer(content));
            if (waitSent)
            {
                task.GetAwaiter().GetResult();
            }
            return true;
        }

        /// <summary>
        /// 发送一条JSON报文（UTF-8）
        /// </summary>
        public bool CommitResponse(string content, bool waitSent)
        {
            return CommitResponse(Encoding.UTF8.GetBytes(content), waitSent);
        }

        private void OnActive(IChannel active)
        {
            channel = active;
            ChannelActiveEvent?.Invoke(this, new EargsChannelActive());
        }

        private void OnInActive(IChannel inactive)
        {
            if (channel == inactive)
            {
                channel = null;
            }
            ChannelInActiveEvent?.Invoke(this, new EargsChannelInActive());
        }

        private void OnRecv(string message)
        {
            try
            {
                ChannelRecvEvent?.Invoke(this, new EargsChannelRecv(message));
            }
            catch (Exception e)
            {
                Logger.LogError("NetClientManager.OnRecv", "【NetClientManager】： Recv handler error : " + e.Message);
            }
        }

        /// <summary>
        /// 通道处理器：把连接状态和解码后的报文交给管理器
        /// </summary>
        private class ClientHandler : ChannelHandlerAdapter
        {
            private readonly NetClientManager manager;

            public ClientHandler(NetClientManager manager)
            {
                this.manager = manager;
            }

            public override void ChannelActive(IChannelHandlerContext context)
            {
                manager.OnActive(context.Channel);
                base.ChannelActive(context);
            }

            public override void ChannelInactive(IChannelHandlerContext context)
            {
                manager.OnInActive(context.Channel);
                base.ChannelInactive(context);
            }

            public override void ChannelRead(IChannelHandlerContext context, object message)
            {
                IByteBuffer buffer = message as IByteBuffer;
                if (buffer == null)
                {
                    return;
                }
                try
                {
                    manager.OnRecv(buffer.ToString(Encoding.UTF8));
                }
                finally
                {
                    buffer.Release();
                }
            }

            public override void ExceptionCaught(IChannelHandlerContext context, Exception exception)
            {
                Logger.LogError("NetClientManager.ExceptionCaught", "【NetClientManager】： " + exception.Message);
                context.CloseAsync();
            }
        }
    }
}
