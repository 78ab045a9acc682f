using Foundation;
using System.CodeDom.Compiler;

namespace LauncherGuiForMac
{
	[Register ("ViewController")]
	partial class ViewController
	{
		[Outlet]
		AppKit.NSTextField clickedLabel { get; set; }

		[Outlet]
		AppKit.NSButton downloadButton { get; set; }

		[Outlet]
		AppKit.NSButton launchButton { get; set; }

		[Outlet]
		AppKit.NSImageView launcherIcon { get; set; }

		[Outlet]
		AppKit.NSTextField messageBoxLabel { get; set; }

		[Outlet]
		AppKit.NSTextField networkSpeedLabel { get; set; }

		[Outlet]
		AppKit.NSTextField numberOfPackagesLabel { get; set; }

		[Outlet]
		AppKit.NSProgressIndicator progressBar { get; set; }

		[Outlet]
		AppKit.NSTextField progressInt { get; set; }

		[Outlet]
		AppKit.NSTextField receivingBytesLabel { get; set; }

		[Outlet]
		AppKit.NSTextField remainsAboutLabel { get; set; }

		[Action ("ClickedButton:")]
		partial void ClickedButton (AppKit.NSButton sender);

		[Action ("StartApplication:")]
		partial void StartApplication (AppKit.NSButton sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (clickedLabel != null) {
				clickedLabel.Dispose ();
				clickedLabel = null;
			}

			if (downloadButton != null) {
				downloadButton.Dispose ();
				downloadButton = null;
			}

			if (launchButton != null) {
				launchButton.Dispose ();
				launchButton = null;
			}

			if (launcherIcon != null) {
				launcherIcon.Dispose ();
				launcherIcon = null;
			}

			if (messageBoxLabel != null) {
				messageBoxLabel.Dispose ();
				messageBoxLabel = null;
			}

			if (networkSpeedLabel != null) {
				networkSpeedLabel.Dispose ();
				networkSpeedLabel = null;
			}

			if (numberOfPackagesLabel != null) {
				numberOfPackagesLabel.Dispose ();
				numberOfPackagesLabel = null;
			}

			if (progressBar != null) {
				progressBar.Dispose ();
				progressBar = null;
			}

			if (progressInt != null) {
				progressInt.Dispose ();
				progressInt = null;
			}

			if (receivingBytesLabel != null) {
				receivingBytesLabel.Dispose ();
				receivingBytesLabel = null;
			}

			if (remainsAboutLabel != null) {
				remainsAboutLabel.Dispose ();
				remainsAboutLabel = null;
			}
		}
	}
}
