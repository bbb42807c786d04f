// Stand-in for the WCS server's JSON socket (JsonServerRemotePort, 9680 by default), which the library's
// NetClientManager / JsonContentClient talk to. Framing as NetClientManager: each message is a 4-byte
// big-endian length (body bytes) followed by the UTF-8 JSON body. It accepts clients on 127.0.0.1 and
// answers {"ServiceName":"Echo"} messages by sending the message back; other messages are only logged.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace WcsServer
{
    internal static class JsonSocketServer
    {
        /// <summary>
        /// Binds 127.0.0.1:port and serves clients on background threads; returns once listening.
        /// </summary>
        public static void Start(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("JSON socket listening on 127.0.0.1:" + port);
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    byte[] body;
                    while ((body = ReadFrame(stream)) != null)
                    {
                        string text = Encoding.UTF8.GetString(body);
                        if (IsEcho(text))
                        {
                            WriteFrame(stream, body);
                        }
                        else
                        {
                            Console.WriteLine("JSON socket: no service for " + text);
                        }
                    }
                }
                catch (IOException)
                {
                    // client went away
                }
            }
        }

        private static bool IsEcho(string text)
        {
            try
            {
                using JsonDocument doc = JsonDocument.Parse(text);
                return doc.RootElement.ValueKind == JsonValueKind.Object
                    && doc.RootElement.TryGetProperty("ServiceName", out JsonElement name)
                    && name.ValueKind == JsonValueKind.String
                    && name.GetString() == "Echo";
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>Reads one frame; null at end of stream.</summary>
        private static byte[] ReadFrame(Stream stream)
        {
            byte[] head = new byte[4];
            if (!ReadFully(stream, head))
            {
                return null;
            }
            int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
            byte[] body = new byte[length];
            return ReadFully(stream, body) ? body : null;
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private static void WriteFrame(Stream stream, byte[] body)
        {
            byte[] frame = new byte[4 + body.Length];
            frame[0] = (byte)(body.Length >> 24);
            frame[1] = (byte)(body.Length >> 16);
            frame[2] = (byte)(body.Length >> 8);
            frame[3] = (byte)body.Length;
            Buffer.BlockCopy(body, 0, frame, 4, body.Length);
            stream.Write(frame, 0, frame.Length);
        }
    }
}
