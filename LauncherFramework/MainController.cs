/*
 * Drives the launcher's install and update flow. StartLauncher checks connectivity, downloads the
 * two-line version file, stores the latest version and package address on the PackageVersion, then
 * compares the installed version and raises one of three events. DownloadPackage reads that stored
 * address, so StartLauncher must succeed first; it fetches the zip asynchronously into the temp
 * folder, hands it to UnZiper, records the new version and raises UnzipCompleteCallback. The byte
 * counters and stopwatch are shared between the download's progress handler and the three label
 * methods. Failures go to IAlerts.ShowError with a callback that repeats the failed step.
 */
using LauncherFramework.AbstractClasses;
using LauncherFramework.Interfaces;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;

namespace LauncherFramework
{
    public class MainController
    {
        /// <summary>
        /// ConvertBytes steps through these by factors of 1024; GB is the last unit, so larger
        /// sizes stay in GB.
        /// </summary>
        private static readonly string[] units = { "B", "kB", "MB", "GB" };

        private readonly string applicationName;
        private readonly string versionPath;
        private readonly IAlerts alerts;
        private readonly Network network;
        private readonly UnZiper unZiper;
        private readonly PackageVersion packageVersion;

        /// <summary>
        /// Null until the first DownloadPackage call; GetBytesPerSecond treats null as no elapsed
        /// time.
        /// </summary>
        private Stopwatch downloadTime;
        /// <summary>
        /// Written by the download's progress handler and read by the label methods, possibly from
        /// another thread.
        /// </summary>
        private long bytesReceived;
        private long totalBytesToReceive;

        public event Action UnzipCompleteCallback;
        public event Action UpdatingCallback;
        public event Action DownloadingCallback;

        public MainController(string applicationName, string versionPath, IAlerts alerts, Network network, UnZiper unZiper, PackageVersion packageVersion)
        {
            this.applicationName = applicationName;
            this.versionPath = versionPath;
            this.alerts = alerts;
            this.network = network;
            this.unZiper = unZiper;
            this.packageVersion = packageVersion;
        }

        /// <summary>
        /// Takes the application's name and the version file's address from the appSettings
        /// ApplicationName and VersionPath of the program's App.config.
        /// </summary>
        public MainController(IAlerts alerts, Network network, UnZiper unZiper, PackageVersion packageVersion)
            : this(ConfigurationManager.AppSettings["ApplicationName"], ConfigurationManager.AppSettings["VersionPath"], alerts, network, unZiper, packageVersion)
        {
        }

        /// <summary>
        /// Reads the version file (line 1 the latest version, line 2 the package's address) and
        /// raises DownloadingCallback when nothing is installed, UpdatingCallback when the installed
        /// version is older, UnzipCompleteCallback otherwise.
        /// </summary>
        public void StartLauncher()
        {
            if (!network.CheckIfInternetConnected())
            {
                // Passing StartLauncher itself as the callback makes a retry rerun the whole
                // check, including the connectivity test.
                alerts.ShowError("No internet connection.", StartLauncher);
                return;
            }
            try
            {
                string[] lines;
                using (WebClient client = new WebClient())
                {
                    // Splitting on '\n' leaves a trailing '\r' on CRLF lines, which the Trim calls
                    // below remove. A one-line file makes lines[1] throw, and a non-numeric first
                    // line makes int.Parse throw; both end in the catch below.
                    lines = client.DownloadString(versionPath).Split('\n');
                }
                packageVersion.latestVersion = int.Parse(lines[0].Trim());
                packageVersion.latestPath = lines[1].Trim();
            }
            catch (Exception exception)
            {
                alerts.ShowError(exception.Message, StartLauncher);
                return;
            }

            // A value of 0 is taken as nothing installed and leads to a fresh download.
            int installedVersion = packageVersion.GetKeyVersionValue();
            if (installedVersion == 0)
            {
                DownloadingCallback?.Invoke();
            }
            else if (installedVersion < packageVersion.latestVersion)
            {
                UpdatingCallback?.Invoke();
            }
            else
            {
                // An installed version equal to or above the latest needs no download, so the app
                // is reported ready.
                UnzipCompleteCallback?.Invoke();
            }
        }

        public void ShowInfoNewUpdateWithDownloadCallback(Action download)
        {
            // The launch action is this controller's LaunchApplication, so the alert can start the
            // installed app without updating.
            alerts.ShowInfoWithNewUpdate(download, LaunchApplication);
        }

        /// <summary>
        /// Downloads the latest package into the temp folder, unzips it into the install folder and
        /// stores its version. The controller's own progress handler runs before the caller's, so
        /// the caller's handler reads labels that are up to date.
        /// </summary>
        public void DownloadPackage(DownloadProgressChangedEventHandler progress)
        {
            string zipPath = Path.Combine(Path.GetTempPath(), applicationName + ".zip");
            // Not in a using block: the download is asynchronous, so the client is disposed in the
            // completion handler instead.
            WebClient client = new WebClient();
            // Subscribed before the caller's handler, so the counters are current when the caller
            // reads the labels.
            client.DownloadProgressChanged += (sender, e) =>
            {
                bytesReceived = e.BytesReceived;
                totalBytesToReceive = e.TotalBytesToReceive;
            };
            client.DownloadProgressChanged += progress;
            client.DownloadFileCompleted += (sender, e) =>
            {
                // Each retry calls DownloadPackage again, which creates a new client, so disposing
                // this one here is not a problem.
                client.Dispose();
                try
                {
                    if (e.Error != null)
                    {
                        // Rethrowing sends a download failure (for example a 404) through the same
                        // alert and retry path as an unzip failure.
                        throw e.Error;
                    }
                    unZiper.Unzip(zipPath);
                }
                catch (Exception exception)
                {
                    // The retry reuses the same progress handler; the version is not stored, so
                    // the installed version stays as it was.
                    alerts.ShowError(exception.Message, () => DownloadPackage(progress));
                    return;
                }
                // Reached only after a successful unzip, so the stored version matches the files
                // on disk.
                packageVersion.SetKeyVersionValue(packageVersion.latestVersion, packageVersion.latestPath);
                UnzipCompleteCallback?.Invoke();
            };
            // Reset before starting so labels from an earlier or failed attempt don't carry into
            // this one.
            bytesReceived = 0;
            totalBytesToReceive = 0;
            downloadTime = Stopwatch.StartNew();
            client.DownloadFileAsync(new Uri(packageVersion.latestPath), zipPath);
        }

        /// <summary>
        /// The average speed since the download began.
        /// </summary>
        public string GetConvertNetworkSpeedLabel()
        {
            return ConvertBytes(GetBytesPerSecond(), "0.0") + "/s";
        }

        public string GetConvertTimeLeftLabel()
        {
            double bytesPerSecond = GetBytesPerSecond();
            // Zero speed happens before any download or before any time has elapsed; returning
            // empty avoids dividing by zero.
            if (bytesPerSecond == 0)
            {
                return string.Empty;
            }
            // Example: 1,000,000 bytes remaining at 300,000 B/s gives 3.33, which rounds up to
            // "About 4 seconds left"; once all bytes are received it reads "About 0 seconds left".
            return "About " + Math.Ceiling((totalBytesToReceive - bytesReceived) / bytesPerSecond) + " seconds left";
        }

        public string GetConvertReceivingBytesLabel()
        {
            return ConvertBytes(bytesReceived, "0.00") + " of " + ConvertBytes(totalBytesToReceive, "0.00");
        }

        /// <summary>
        /// Starts the installed application with the shell: the .exe on Windows, the .app bundle elsewhere.
        /// </summary>
        public void LaunchApplication()
        {
            // Windows NT platforms start the .exe; any other platform starts the .app named for
            // the application in the install folder.
            string extension = Environment.OSVersion.Platform == PlatformID.Win32NT ? ".exe" : ".app";
            Process.Start(new ProcessStartInfo(Path.Combine(unZiper.installPath, applicationName + extension)) { UseShellExecute = true });
        }

        private double GetBytesPerSecond()
        {
            double seconds = downloadTime == null ? 0 : downloadTime.Elapsed.TotalSeconds;
            // This is the average since the start, not the current rate: 2,097,152 bytes over 4 s
            // gives 524,288 B/s, shown as "512.0 kB/s".
            return seconds > 0 ? bytesReceived / seconds : 0;
        }

        private static string ConvertBytes(double bytes, string format)
        {
            int unit = 0;
            // Example: 1,500,000 bytes becomes 1464.84 kB, then 1.43 MB; the loop stops at GB
            // whatever the size.
            while (bytes >= 1024 && unit < units.Length - 1)
            {
                bytes /= 1024;
                unit++;
            }
            return bytes.ToString(format, CultureInfo.InvariantCulture) + " " + units[unit];
        }
    }
}
