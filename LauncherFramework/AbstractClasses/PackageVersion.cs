/*
 * Carries the server's latest version and package path, which MainController fills from the
 * version file; subclasses read and store the installed version.
 */
using LauncherFramework.Interfaces;

namespace LauncherFramework.AbstractClasses
{
    public abstract class PackageVersion
    {
        protected IAlerts alert;

        public int latestVersion;
        public string latestPath;

        /// <summary>
        /// The installed version; 0 means not installed.
        /// </summary>
        public abstract int GetKeyVersionValue();

        public abstract void SetKeyVersionValue(int version, string newPath);
    }
}
