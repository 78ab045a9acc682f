/*
 * Exercises MainController against a real local HTTP server with recording fakes for alerts,
 * network and version storage. Each test builds a controller through Create, which clears the
 * install folder and serves version 2, then drives StartLauncher, DownloadPackage, the update
 * offer or LaunchApplication. The download tests wait on events or the alert semaphore, because
 * completion and errors arrive from the asynchronous download. Retry paths are exercised by
 * calling the action the alerts recorded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace LauncherFramework.Tests
{
    public class MainControllerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of this class for each test, so every test gets its own
        /// server and fakes; Dispose stops the server.
        /// </summary>
        private readonly PackageServer server = new PackageServer();
        private readonly RecordingAlerts alerts = new RecordingAlerts();
        private readonly RecordingNetwork network = new RecordingNetwork();
        private readonly RecordingVersion version = new RecordingVersion();

        public static string InstallPath(string applicationName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), applicationName);
        }

        /// <summary>
        /// A controller for a fresh install folder, with version 2 on the server.
        /// </summary>
        private MainController Create(string applicationName)
        {
            // Removes files from earlier runs so the install assertions only see what this test
            // unpacked.
            if (Directory.Exists(InstallPath(applicationName)))
            {
                Directory.Delete(InstallPath(applicationName), true);
            }
            server.ServeVersion(applicationName, 2);
            return new MainController(applicationName, server.address + "version", alerts, network, new UnZiper(applicationName), version);
        }

        /// <summary>
        /// The server offers version 2: installed 0 means download, 1 is older and means update,
        /// and 2 is current and means ready.
        /// </summary>
        [Theory]
        [InlineData(0, "Downloading")]
        [InlineData(1, "Updating")]
        [InlineData(2, "UnzipComplete")]
        public void StartLauncher_RaisesTheCallbackForTheInstalledVersion(int installedVersion, string expected)
        {
            MainController controller = Create("LauncherTest-Check");
            List<string> raised = new List<string>();
            controller.DownloadingCallback += () => raised.Add("Downloading");
            controller.UpdatingCallback += () => raised.Add("Updating");
            controller.UnzipCompleteCallback += () => raised.Add("UnzipComplete");
            version.installedVersion = installedVersion;

            controller.StartLauncher();

            Assert.Equal(new[] { expected }, raised);
            Assert.Equal(2, version.latestVersion);
            Assert.Equal(server.address + "LauncherTest-Check.zip", version.latestPath);
            Assert.Empty(alerts.errors);
        }

        [Fact]
        public void StartLauncher_WithoutConnectionOrVersionFile_ShowsErrorWithRetry()
        {
            MainController controller = Create("LauncherTest-Retry");
            bool downloading = false;
            controller.DownloadingCallback += () => downloading = true;
            network.connected = false;

            // With the network switched off, the check stops before any request and records the
            // no-connection error with a retry.
            controller.StartLauncher();
            Assert.Equal(new[] { "No internet connection." }, alerts.errors);

            network.connected = true;
            // With the version file gone, the retry gets a 404, whose WebException message becomes
            // the second error.
            server.files.TryRemove("version", out _);
            alerts.retry();
            Assert.Contains("404", alerts.errors[1]);

            server.ServeVersion("LauncherTest-Retry", 2);
            // The third attempt succeeds: the installed version is still 0, so Downloading is
            // raised and no third error is added.
            alerts.retry();
            Assert.True(downloading);
            Assert.Equal(2, alerts.errors.Count);
        }

        [Fact]
        public void DownloadPackage_InstallsStoresTheVersionAndReportsProgress()
        {
            const string name = "LauncherTest-Install";
            MainController controller = Create(name);
            controller.StartLauncher();
            // Before any download the stopwatch is null, so the speed is zero and the time-left
            // label is empty.
            Assert.Equal("0.0 B/s", controller.GetConvertNetworkSpeedLabel());
            Assert.Equal(string.Empty, controller.GetConvertTimeLeftLabel());
            ManualResetEventSlim installed = new ManualResetEventSlim();
            ManualResetEventSlim received = new ManualResetEventSlim();
            controller.UnzipCompleteCallback += installed.Set;
            string[] labels = null;

            controller.DownloadPackage((sender, e) =>
            {
                // Labels are captured on the final progress event, after the controller's own
                // handler has updated the counters.
                if (e.BytesReceived == e.TotalBytesToReceive)
                {
                    labels = new[] { controller.GetConvertNetworkSpeedLabel(), controller.GetConvertTimeLeftLabel(), controller.GetConvertReceivingBytesLabel() };
                    received.Set();
                }
            });
            // No package is served yet, so the asynchronous download fails with 404 and the test
            // waits for the resulting alert.
            Assert.True(alerts.shown.Wait(10000));
            Assert.Contains("404", alerts.errors[0]);
            // A failed download leaves the stored version unchanged.
            Assert.Equal(0, version.installedVersion);

            server.ServePackage(name, new byte[1500000]);
            // The retry runs DownloadPackage again with the same progress handler, now against a
            // served package.
            alerts.retry();

            Assert.True(installed.Wait(10000) && received.Wait(10000));
            Assert.Equal("installed", File.ReadAllText(Path.Combine(InstallPath(name), "data", "readme.txt")));
            Assert.Equal(2, version.installedVersion);
            Assert.Matches(@"^\d+\.\d (B|kB|MB|GB)/s$", labels[0]);
            // All bytes are received, so the remaining count is 0 and the ceiling gives 0 seconds.
            Assert.Equal("About 0 seconds left", labels[1]);
            // Derives the expected label from the zip's real length: about 1.43 MB for the
            // 1,500,000-byte package.
            string size = (server.files[name + ".zip"].Length / 1048576.0).ToString("0.00", CultureInfo.InvariantCulture);
            Assert.Equal(size + " MB of " + size + " MB", labels[2]);
        }

        [Fact]
        public void ShowInfoNewUpdate_HandsTheDownloadAndLaunchApplicationToTheAlerts()
        {
            MainController controller = Create("LauncherTest-Offer");
            Action download = () => { };

            controller.ShowInfoNewUpdateWithDownloadCallback(download);

            Assert.Same(download, alerts.download);
            // Checks that the launch action is this controller's LaunchApplication, not a copy
            // bound to another object.
            Assert.Same(controller, alerts.launch.Target);
            Assert.Equal(nameof(MainController.LaunchApplication), alerts.launch.Method.Name);
        }

        [Fact]
        public void LaunchApplication_StartsTheInstalledApplication()
        {
            const string name = "LauncherTest-Launch";
            MainController controller = Create(name);
            server.ServePackage(name, new byte[0]);
            controller.StartLauncher();
            ManualResetEventSlim installed = new ManualResetEventSlim();
            controller.UnzipCompleteCallback += installed.Set;
            controller.DownloadPackage((sender, e) => { });
            Assert.True(installed.Wait(10000));

            // Off Windows this starts the .app entry, the shell script from ServePackage, in its
            // own process.
            controller.LaunchApplication();

            string launched = Path.Combine(InstallPath(name), "launched");
            // The script runs in a separate process, so the test polls for its output file for up
            // to ten seconds.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(launched) && File.ReadAllText(launched) == "launched\n", 10000));
        }

        public void Dispose()
        {
            server.Dispose();
        }
    }
}
