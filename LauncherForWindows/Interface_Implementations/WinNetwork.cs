/*
 * Supplies the Windows launcher's connectivity check by handing it to Connector, which asks the
 * operating system whether any network interface is available.
 */
using InternetConnection;
using LauncherFramework.AbstractClasses;
using LauncherFramework.Interfaces;

namespace LauncherForWindows.Interface_Implementations
{
    public class WinNetwork : Network
    {
        public WinNetwork(IAlerts alerts)
        {
            this.alerts = alerts;
        }

        public override bool CheckIfInternetConnected()
        {
            return new Connector().CheckIfInternetConnected();
        }
    }
}
