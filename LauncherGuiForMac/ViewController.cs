/*
 * Drives the launcher window. On load it builds a MainController with the Mac alert, network,
 * unzip and version helpers, hides the download widgets, subscribes to the controller's three
 * callbacks and starts it. The controller then calls back to show an update prompt, a download
 * button, or, once unzipping completes, a launch button. Download progress arrives through a
 * callback that fills the progress bar and labels and, at 99 percent, switches to an indeterminate
 * extracting state.
 */
using System;
using System.Net;
using AppKit;
using Foundation;
using LauncherFramework;

namespace LauncherGuiForMac
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Created in ViewDidLoad, so the button actions and callbacks that use it depend on the
        /// view having loaded.
        /// </summary>
        MainController controller;
        public ViewController(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            controller = new MainController(
                Constants.APPLICATION_TITLE_NAME,
                Constants.APPLICATION_VERSION_PATH,
                new AlertsMac(),
                new NetworkMac(new AlertsMac()),
                new UnZiper(Constants.APPLICATION_TITLE_NAME),
                new VersionMac());
            
            InitGUI();
            // Handlers are attached before StartLauncher so they are in place for any callback it
            // raises.
            SubscribeGUI();
            controller.StartLauncher();

        }

        private void InitGUI()
        {
            ShowHideDownloadGroupView(false);
            messageBoxLabel.StringValue = "Checking for Updates...";

            downloadButton.Hidden = true;
            launchButton.Hidden = true;
        }

        private void SubscribeGUI()
        {
            controller.UnzipCompleteCallback += UnzipCompleteView;
            controller.UpdatingCallback += UpdateView;
            controller.DownloadingCallback += DownloadView;
        }

        #region Controller views subscribe

        private void UnzipCompleteView()
        {
            messageBoxLabel.StringValue = "Application is downloaded!";
            launchButton.Hidden = false;
            progressBar.Hidden = true;
        }

        private void UpdateView()
        {
            messageBoxLabel.StringValue = "Update Available!";
            // Passes StartDownload as the download choice, so accepting the update runs the same
            // path as the download button.
            controller.ShowInfoNewUpdateWithDownloadCallback(StartDownload);
        }

        private void DownloadView()
        {
            messageBoxLabel.StringValue = "To proceed, you need to download the application.";
            downloadButton.Hidden = false;
        }

        private void StartApp()
        {
            messageBoxLabel.StringValue = "Launching...";
            controller.LaunchApplication();
        }
        #endregion Controller views subscribe

        #region Download views tasks
        private void StartDownload()
        {
            downloadButton.Hidden = true;
            progressBar.DoubleValue = 0;
            progressInt.StringValue = "0%";
            controller.DownloadPackage((sender, e) =>
            {
                DownloadPackageProgress(e);
            });
            ShowHideDownloadGroupView(true);
        }

        private void DownloadPackageProgress(DownloadProgressChangedEventArgs e)
        {
            // Progress is in bytes: 5,000,000 of 20,000,000 received sets the maximum to
            // 20,000,000 and the bar to 5,000,000, while the label shows 25%.
            progressBar.MaxValue = e.TotalBytesToReceive;
            progressBar.DoubleValue = e.BytesReceived;
            progressInt.StringValue = e.ProgressPercentage + "%";
            networkSpeedLabel.StringValue = controller.GetConvertNetworkSpeedLabel();
            remainsAboutLabel.StringValue = controller.GetConvertTimeLeftLabel();
            receivingBytesLabel.StringValue = controller.GetConvertReceivingBytesLabel();
            // This check runs on every progress event, so each event at 99 percent or above calls
            // UnZipPackageView again.
            if (e.ProgressPercentage >= 99)
            {
                UnZipPackageView();
            }
        }

        private void ShowHideDownloadGroupView(bool isActive)
        {
            // The message label is shown exactly when the download widgets are hidden, and the
            // other way round.
            progressBar.Hidden = !isActive;
            progressInt.Hidden = !isActive;
            networkSpeedLabel.Hidden = !isActive;
            remainsAboutLabel.Hidden = !isActive;
            receivingBytesLabel.Hidden = !isActive;
            messageBoxLabel.Hidden = isActive;
        }

        private void UnZipPackageView()
        {
            // Indeterminate mode shows activity without a percentage, since this view tracks no
            // extraction progress.
            progressBar.Indeterminate = true;
            progressBar.StartAnimation(this);
            messageBoxLabel.StringValue = "Extracting...";
            messageBoxLabel.Hidden = false;
            progressInt.Hidden = true;
            networkSpeedLabel.Hidden = true;
            remainsAboutLabel.Hidden = true;
            receivingBytesLabel.Hidden = true;
        }

        #endregion Download views tasks

        partial void ClickedButton(NSButton sender)
        {
            StartDownload();
        }

        partial void StartApplication(NSButton sender)
        {
            messageBoxLabel.StringValue = "Launching...";
            StartApp();
        }
    }
}
