/*
 * Reports whether any network interface is up. It does not check whether a particular server is
 * reachable.
 */
using System.Net.NetworkInformation;

namespace IxlaDex
{
    /// <summary>
    /// 检查本机的网络连接
    /// </summary>
    public class intnet
    {
        public static bool Getconnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
