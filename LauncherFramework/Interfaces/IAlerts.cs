/*
 * User-facing messages: an update offer with download and launch actions, and errors with optional
 * retry.
 */
using System;

namespace LauncherFramework.Interfaces
{
    public interface IAlerts
    {
        void ShowInfoWithNewUpdate(Action callbackDownload, Action callbackLaunch);

        void ShowError(string exception);

        void ShowError(string exception, Action callback);
    }
}
