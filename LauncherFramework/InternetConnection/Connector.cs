/*
 * Reports connectivity as whether the operating system sees an available network interface.
 */
using System.Net.NetworkInformation;

namespace InternetConnection
{
    public class Connector
    {
        public bool CheckIfInternetConnected()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }
    }
}
