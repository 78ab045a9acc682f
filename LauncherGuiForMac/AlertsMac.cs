/*
 * Shows the launcher's modal AppKit alerts behind the IAlerts interface: an update prompt and two
 * error dialogs. Each method builds an NSAlert, adds its buttons in order, and blocks in RunModal
 * until the user picks one. It then runs the caller's callback, or exits, depending on which
 * button was pressed.
 */
using LauncherFramework.Interfaces;
using AppKit;
using Foundation;
using System;

namespace LauncherGuiForMac
{
    public class AlertsMac : IAlerts
    {
        public void ShowInfoWithNewUpdate(Action callbackDownload, Action callbackLaunch)
        {
            NSAlert alert = new NSAlert()
            { 
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = "Would you like to download and install the latest version of the application?",
                MessageText = "New Update"
            };

            // Button order fixes the return codes: RunModal reports the first added button as 1000
            // and the second as 1001, and the switch below depends on that.
            alert.AddButton(Constants.BTN_DOWNLOAD_NOW);
            alert.AddButton(Constants.BTN_ASK_ME_LATER);
            nint returnCode= alert.RunModal();
            switch (returnCode)
            {
                case 1000:
                    callbackDownload.Invoke();
                    alert.Dispose();
                    break;
                case 1001:
                    callbackLaunch.Invoke();
                    alert.Dispose();
                    break;
            }
        }

        public void ShowError(string exception)
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                InformativeText = exception,
                MessageText = "Error"
            };

            alert.AddButton(Constants.BTN_OK);
            nint returnCode = alert.RunModal();
            // With a single button, 1000 is the result the user can choose here.
            if(returnCode == 1000)
            {
                alert.Dispose();
            }
        }

        public void ShowError(string exception, Action callback)
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                InformativeText = exception,
                MessageText = "Error"
            };

            // Try Again is added first and so returns 1000, which runs the callback; Quit is added
            // second and returns 1001.
            alert.AddButton(Constants.BTN_TRY_AGAIN);
            alert.AddButton(Constants.BTN_QUIT);
            nint returnCode = alert.RunModal();
            switch (returnCode)
            {
                case 1000:
                    callback.Invoke();
                    alert.Dispose();
                    break;
                case 1001:
                    // Quit ends the whole process with exit code 0 instead of returning to the
                    // caller.
                    Environment.Exit(0);
                    break;
            }
        }
    }
}
