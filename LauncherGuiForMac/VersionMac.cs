/*
 * Stores the installed package version in the standard user defaults under the key "version", so
 * it persists across launches. A missing key reads as 0. Setting it also records the new path and
 * version in the inherited fields.
 */
using Foundation;
using LauncherFramework.AbstractClasses;

namespace LauncherGuiForMac
{
    public class VersionMac : PackageVersion
    {
        public override int GetKeyVersionValue()
        {
            return (int)NSUserDefaults.StandardUserDefaults.IntForKey("version");
        }

        public override void SetKeyVersionValue(int version, string newPath)
        {
            NSUserDefaults.StandardUserDefaults.SetInt(version, "version");
            latestPath = newPath;
            latestVersion = version;
        }
    }
}
