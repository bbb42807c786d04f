using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CalraNor.Common.Utils
{
    /// <summary>
    /// 本机网络与硬件信息
    /// </summary>
    public class NetWorkUtil
    {
        /// <summary>
        /// 本机的 IPv4 地址，没有时为回环地址
        /// </summary>
        /// <returns></returns>
        public static string GetAddressIP()
        {
            foreach (IPAddress address in Dns.GetHostAddresses(Dns.GetHostName()))
            {
                if (address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(address))
                {
                    return address.ToString();
                }
            }
            return IPAddress.Loopback.ToString();
        }

        /// <summary>
        /// CPU 序列号（WMI Win32_Processor.ProcessorId），多个处理器时依次相连
        /// </summary>
        /// <returns></returns>
        public static string GetCupInfo()
        {
            StringBuilder cpuInfo = new StringBuilder();
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
            {
                foreach (ManagementBaseObject processor in searcher.Get())
                {
                    cpuInfo.Append(processor["ProcessorId"]);
                }
            }
            return cpuInfo.ToString();
        }
    }
}
