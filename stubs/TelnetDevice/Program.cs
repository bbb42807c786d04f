// Stand-in for the telnet device that PanelTelnetControl (through CalraNor.Common.Utils.TelnetUtil) talks to:
// a TCP line server on 127.0.0.1 (port from the first argument, 9023 by default). It greets each client,
// answers every command line with "> <command>", and on "exit" says "bye" and closes the connection.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

int port = args.Length > 0 ? int.Parse(args[0]) : 9023;
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("Telnet device listening on 127.0.0.1:" + port);
while (true)
{
    TcpClient client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

static void Serve(TcpClient client)
{
    using (client)
    {
        Encoding utf8 = new UTF8Encoding(false);
        StreamReader reader = new StreamReader(client.GetStream(), utf8);
        StreamWriter writer = new StreamWriter(client.GetStream(), utf8) { NewLine = "\r\n", AutoFlush = true };
        try
        {
            writer.WriteLine("TelnetDevice ready");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string command = line.Trim();
                if (command == "exit")
                {
                    writer.WriteLine("bye");
                    return;
                }
                writer.WriteLine("> " + command);
            }
        }
        catch (IOException)
        {
            // client went away
        }
    }
}
