using System;
using System.IO;
using System.IO.Compression;

namespace LauncherFramework
{
    public class UnZiper
    {
        internal readonly string installPath;

        /// <summary>
        /// Installs into the user's local application data folder, in a folder named for the application.
        /// </summary>
        public UnZiper(string applicationName)
        {
            installPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), applicationName);
        }

        /// <summary>
        /// Installs into the launcher's own folder.
        /// </summary>
        public UnZiper()
        {
            installPath = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Files an earlier version left are overwritten, so the same call installs and updates.
        /// </summary>
        internal void Unzip(string zipPath)
        {
            using (ZipArchive archive = ZipFile.OpenRead(zipPath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string path = Path.Combine(installPath, entry.FullName);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    if (entry.Name.Length > 0)
                    {
                        entry.ExtractToFile(path, true);
                    }
                }
            }
        }
    }
}
