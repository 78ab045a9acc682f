/*
 * Stores an integer package version as the string value "version" under a per-user registry key.
 * Reads and writes both go through one helper that opens that key for writing, or creates it if it
 * is absent. A read returns 0 when the value is missing or empty, and also returns 0 after raising
 * an error alert when the value is not an integer.
 */
using LauncherFramework.AbstractClasses;
using LauncherFramework.Interfaces;
using Microsoft.Win32;
using System;

namespace LauncherForWindows.Abstract_classes_implements
{
    public class WinVersion : PackageVersion
    {

        public WinVersion(IAlerts _alert)
        {
            alert = _alert;
        }
        public override int GetKeyVersionValue()
        {

            string version;
            using (RegistryKey key = GetKeyVersion())
            {
                version = (string)key.GetValue("version");
            }
            // A newly created key has no "version" value, so the lookup yields null and version 0
            // is reported without any alert.
            if (String.IsNullOrEmpty(version))
            {
                return 0;
            }
            try
            {
                return Int32.Parse(version);
            }
            catch
            {
                alert.ShowError("Version format is wrong.");
            }
            return 0;
        }


        public override void SetKeyVersionValue(int version, string newPath)
        {
            using (RegistryKey key = GetKeyVersion())
            {
                key.SetValue("version", version.ToString());
            }
        }




        private RegistryKey GetKeyVersion()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Valnorix LLC\FBX to ZF3D Converter", true);
            if (key == null)
            {
                key = Registry.CurrentUser.CreateSubKey(@"Valnorix LLC\FBX to ZF3D Converter");
            }
            return key;
        }



    }
}
