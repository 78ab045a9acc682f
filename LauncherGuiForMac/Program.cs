/*
 * Init must run before Main, which starts the Cocoa event loop.
 */
using AppKit;
using Foundation;

namespace LauncherGuiForMac
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();
            NSApplication.Main(args);
        }
    }
}
