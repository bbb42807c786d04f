using CalraNor.Common;
using CalraNor.Common.Utils;
using System;
using System.Windows;

namespace CalraNor.Views.Panels.Controls.Operater
{
    /// <summary>
    /// Panel for a single remote terminal session held in telnet; a new one opens only after the
    /// previous one is closed or no longer reports as connected.
    /// </summary>
    public class PanelTelnetControl : BaseOperater
    {
        public const string PANEL_NAME = "TelnetControl";
        private TelnetUtil telnet = null;

        #region 单例
        private static PanelTelnetControl instance;
        public static PanelTelnetControl Instance
        {
            get {
                if (instance == null)
                {
                    instance = new PanelTelnetControl();
                }
                return instance;
            }
        }

        public override string GetName()
        {
            return PANEL_NAME;
        }

        private PanelTelnetControl()
        {
            // These names are the keys later read back with GetTextBoxValue, so renaming one means
            // changing its lookup too.
            CreateTextBox("TbIp", "IP:", 120, null);
            CreateTextBox("TbPort", "端口:", 120, null);
            CreateButton("BtnConnect", "连接", Connect_Click, null);
            CreateButton("BtnDisconnect", "断开", Disconnect_Click, null);
            CreateTextBox("TbCommend", "命令:", 120, null);
            CreateButton("BtnSend", "发送", Send_Click, null);
        }

        private void Disconnect_Click(object sender, RoutedEventArgs e)
        {
            if (telnet != null && telnet.Connect())
            {
                // exit goes out while the session is still open, before Shutdown; clearing telnet lets
                // the next connect build a fresh TelnetUtil. A failed exit still shuts down.
                try
                {
                    telnet.Send("exit");
                } catch (Exception)
                {
                    MessageShow("发送失败:exit");
                }
                telnet.Shutdown();
                telnet = null;
            } else
            {
                MessageShow("未发现连接");
            }
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            string commend = GetTextBoxValue("TbCommend");
            if (Util.IsNull(commend))
            {
                MessageShow("命令不能为空");
                return;
            }
            // A session counts as live only when telnet is set and telnet.Connect() returns true.
            if (telnet ==  null || !telnet.Connect())
             {
                MessageShow("网络不通");
                return;
            }
            try
            {
                telnet.Send(commend);
            } catch (Exception ex)
            {
                MessageShow("发送失败:"+ commend);
            }
        }

        private void Connect_Click(object sender, RoutedEventArgs e)
        {
            string ip = GetTextBoxValue("TbIp");
            string port = GetTextBoxValue("TbPort");
            if (Util.IsNull(ip) || Util.IsNull(port))
            {
                MessageShow("IP地址和端口不能为空");
                return;
            }
            if (!Util.IsNumber(port))
            {
                MessageShow("端口必须为数字");
                return;
            }
            if (telnet != null && telnet.Connect())
            {
                MessageShow("当前已有连接， 请先断开");
            } else
            {
                try
                {
                    MessageShow("正在连接。。。");
                    // A dropped earlier session is shut down before it is replaced.
                    if (telnet != null)
                    {
                        telnet.Shutdown();
                    }
                    // int.Parse throws for digits outside the int range; the catch below shows
                    // that message.
                    telnet = new TelnetUtil(ip, int.Parse(port));
                    telnet.SetOperator(this);
                } catch (Exception ex)
                {
                    MessageShow(ex.Message);
                }
            }
            
        }
        #endregion
    }
}
