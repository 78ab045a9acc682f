/*
 * Base for connectivity checks; each subclass decides how connection is detected.
 */
using LauncherFramework.Interfaces;

namespace LauncherFramework.AbstractClasses
{
    public abstract class Network
    {
        protected IAlerts alerts;

        public abstract bool CheckIfInternetConnected();
    }
}
