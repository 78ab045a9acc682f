/*
 * Shows error dialogs for the launcher. A plain error ends the process once the user acknowledges
 * it, while the callback variant offers a restart that runs the callback only after a connectivity
 * check passes.
 */
using LauncherFramework.Interfaces;
using System;
using System.Windows;

namespace LauncherForWindows
{
    public class AlertsWin : IAlerts
    {

        public void ShowError(string message)
        {
            var result = System.Windows.MessageBox.Show(message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            Console.WriteLine(result);
            if (result == MessageBoxResult.OK)
            {
                Environment.Exit(0);
            }
        }

        public void ShowError(string message, Action callback)
        {
            var result = System.Windows.MessageBox.Show(message + " Do you want to restart?", "Error", MessageBoxButton.YesNo, MessageBoxImage.Hand);
            Console.WriteLine(result);
            switch (result)
            {

                case MessageBoxResult.Yes:
                    // A new network helper is built on each Yes click and is given this instance
                    // as its alerts object.
                    if (new Interface_Implementations.WinNetwork(this).CheckIfInternetConnected())
                    {
                        callback();

                    }
                    else
                    {
                        // With no connection the same dialog is shown again, so answering Yes
                        // repeats it until the check succeeds or the user picks No.
                        ShowError(message, callback);
                    }
                    break;
                case MessageBoxResult.No:
                    Environment.Exit(0);
                    break;
            }
        }

        public void ShowInfoWithNewUpdate(Action callbackDownload, Action callbackLaunch)
        {
            throw new Exception();

        }
 

    }
}
