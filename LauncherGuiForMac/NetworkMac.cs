/*
 * Mac network check for the launcher framework: it keeps the alerts object in the inherited field
 * and, on each call, asks a new Connector whether the machine is online.
 */
using InternetConnection;
using LauncherFramework.AbstractClasses;

namespace LauncherGuiForMac
{
    public class NetworkMac : Network
    {
        public NetworkMac(AlertsMac alerts)
        {
            this.alerts = alerts;
        }

        public override bool CheckIfInternetConnected()
        {
            if (new Connector().CheckIfInternetConnected())
            {
                return true;
            }
            return false;
        }
    }
}
