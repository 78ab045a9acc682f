/*
 * Runs MainController with the Mac version store and network check against the local package
 * server, and checks that the stored version persists across instances. A fresh install raises
 * Downloading, then UnzipComplete once the package is unzipped. After the server moves to version
 * 2, the next check raises Updating.
 */
using LauncherGuiForMac;
using System.Collections.Generic;
using System.Threading;
using Xunit;

namespace LauncherFramework.Tests
{
    public class LauncherGuiForMacTests
    {
        [Fact]
        public void VersionMac_StoresTheVersionThatTheNextCheckReads()
        {
            const string name = "LauncherTest-Mac";
            using (PackageServer server = new PackageServer())
            {
                server.ServeVersion(name, 1);
                server.ServePackage(name, new byte[0]);
                VersionMac version = new VersionMac();
                // Clears any version left by earlier runs, so the first check sees nothing
                // installed.
                version.SetKeyVersionValue(0, null);
                MainController controller = new MainController(name, server.address + "version", new RecordingAlerts(), new NetworkMac(new AlertsMac()), new UnZiper(name), version);
                List<string> raised = new List<string>();
                ManualResetEventSlim installed = new ManualResetEventSlim();
                controller.DownloadingCallback += () => raised.Add("Downloading");
                controller.UpdatingCallback += () => raised.Add("Updating");
                controller.UnzipCompleteCallback += () =>
                {
                    raised.Add("UnzipComplete");
                    installed.Set();
                };

                controller.StartLauncher();
                controller.DownloadPackage((sender, e) => { });
                // The download and unzip run asynchronously; the event signals completion, with a
                // ten-second limit.
                Assert.True(installed.Wait(10000));
                server.ServeVersion(name, 2);
                controller.StartLauncher();

                Assert.Equal(new[] { "Downloading", "UnzipComplete", "Updating" }, raised);
                // A new instance reads 1, so the version was stored outside the object that wrote
                // it.
                Assert.Equal(1, new VersionMac().GetKeyVersionValue());
            }
        }
    }
}
