/*
 * Drives the launcher window. The constructor wires a controller with the Windows alert, network,
 * unzip and registry-version helpers, and on load the window subscribes to the controller's
 * callbacks before starting it. The callbacks pick the visible panel: the download panel on the
 * downloading callback, the update panel on the updating callback, and the launch panel once
 * unzipping completes. The download and update buttons both go through one download call, whose
 * progress handler fills the bar and labels until 100%, when the bar switches to an indeterminate
 * extracting state.
 */
#region using

using LauncherFramework;
using LauncherFramework.Interfaces;
using System;
using System.Net;
using System.Windows.Input;
using Control = System.Windows.Controls.Control;

#endregion

namespace LauncherForWindows
{
    //Информация - Приложене е инсталирано => стартирай апликация
    //Информация - Трябва да се свали апликация => Тогава идва сетването на панела за скачане
    //Информация - Трябва да се обнови апликацията => ъпдейт панелът излиза и питай потребителя дали да се ъпдейтне

    public partial class MainWindow
    {
        private MainController controller;
        private IAlerts alerts;
        public MainWindow()
        {
            alerts = new AlertsWin();
            // The controller is created before InitializeComponent, so it already exists when any
            // XAML-wired handler such as Window_Loaded runs.
            controller = new MainController(alerts, new Interface_Implementations.WinNetwork(alerts), new UnZiper(), new Abstract_classes_implements.WinVersion(alerts));
            InitializeComponent();
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Info.Content = "Checking for updates...";
            controller.UnzipCompleteCallback += () =>
            {
                SetGui();
            };
            controller.DownloadingCallback += () =>
            {
                DownloadPercentage.Visibility = System.Windows.Visibility.Visible;
                DownloadCanvas.Visibility = System.Windows.Visibility.Visible;
                Info.Content = "To proceed, you need to download the application.";
            };
            controller.UpdatingCallback += () =>
            {
                DownloadPercentage.Visibility = System.Windows.Visibility.Visible;
                Info.Visibility = System.Windows.Visibility.Hidden;
                UpdateCanvas.Visibility = System.Windows.Visibility.Visible;
            };

            // The start is queued on the dispatcher, so the load handler returns and the window
            // can show the checking message before the controller's start-up work runs on the UI
            // thread.
            Dispatcher.InvokeAsync(() => controller.StartLauncher());

        }




        private void Download_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DownloadPercentage.Visibility = System.Windows.Visibility.Visible;
            Info.Visibility = System.Windows.Visibility.Hidden;
            MainProgressBar.Visibility = System.Windows.Visibility.Visible;
            DownloadButton.Visibility = System.Windows.Visibility.Hidden;
            Download();
        }

        public void ShowDownloadProgress(DownloadProgressChangedEventArgs e)
        {
            // Maximum is reset on every event to the reported total, so the bar tracks raw byte
            // counts rather than a 0 to 100 percentage.
            MainProgressBar.Maximum = e.TotalBytesToReceive;
            MainProgressBar.Value = e.BytesReceived;
            DownloadPercentage.Content = e.ProgressPercentage + "%";
            NetworkSpeed.Content = controller.GetConvertNetworkSpeedLabel();
            TimeLeft.Content = controller.GetConvertTimeLeftLabel();
            BytesReceived.Content = controller.GetConvertReceivingBytesLabel();

            // At 100% the transfer panel is hidden and the bar spins while extraction runs; SetGui
            // later hides the bar and this label once unzipping completes.
            if (e.ProgressPercentage == 100)
            {
                DownloadCanvas.Visibility = System.Windows.Visibility.Hidden;
                MainProgressBar.IsIndeterminate = true;
                ExtractLabel.Visibility = System.Windows.Visibility.Visible;
            }
        }




        private void Update_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DownloadPercentage.Visibility = System.Windows.Visibility.Visible;
            MainProgressBar.Visibility = System.Windows.Visibility.Visible;
            UpdateCanvas.Visibility = System.Windows.Visibility.Hidden;
            DownloadCanvas.Visibility = System.Windows.Visibility.Visible;
            DownloadButton.Visibility = System.Windows.Visibility.Hidden;
            Download();
        }


        private void Close(object sender, System.Windows.RoutedEventArgs e)
        {
            Environment.Exit(0);
        }



        /// <summary>
        /// Postponing only swaps the update panel for the launch panel, and nothing is downloaded.
        /// </summary>
        private void AskMeLater(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateCanvas.Visibility = System.Windows.Visibility.Hidden;
            LaunchCanvas.Visibility = System.Windows.Visibility.Visible;
        }

        private void Download()
        {
            controller.DownloadPackage((sender, e) => ShowDownloadProgress(e));
        }



        private void Launch_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            controller.LaunchApplication();

        }


        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();

        }

        private void SetGui()
        {
            // The work is marshalled to the UI thread because the unzip-complete callback may be
            // raised from another thread, and touching WPF controls from there would throw.
            Dispatcher.InvokeAsync(() =>
            {
                UpdateCanvas.Visibility = System.Windows.Visibility.Hidden;
                DownloadCanvas.Visibility = System.Windows.Visibility.Hidden;
                MainProgressBar.Visibility = System.Windows.Visibility.Hidden;
                ExtractLabel.Visibility = System.Windows.Visibility.Hidden;
                LaunchCanvas.Visibility = System.Windows.Visibility.Visible;
                Info.Visibility = System.Windows.Visibility.Visible;
                Info.Content = "Application is downloaded!";
            });
        }
    }
}
