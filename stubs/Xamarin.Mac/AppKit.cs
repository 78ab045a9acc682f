// A stand-in for Xamarin.Mac's AppKit, which can't be had off a Mac: only the members the
// launcher's Mac program uses. The console is the screen: labels and alerts are written to it,
// and the user's clicks and answers are read from standard input.
using Foundation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AppKit
{
    public enum NSAlertStyle
    {
        Informational,
        Critical
    }

    public static class NSApplication
    {
        public static void Init()
        {
        }

        /// <summary>
        /// Does what Main.storyboard and the event loop do: creates the program's registered
        /// application delegate and view controller, fills the controller's outlets, then calls,
        /// for each line of standard input, the controller's action with that selector.
        /// </summary>
        public static void Main(string[] args)
        {
            Type[] registered = Assembly.GetEntryAssembly().GetTypes().Where(type => type.IsDefined(typeof(RegisterAttribute))).ToArray();
            NSApplicationDelegate applicationDelegate = (NSApplicationDelegate)Activator.CreateInstance(registered.First(type => type.IsSubclassOf(typeof(NSApplicationDelegate))));
            NSViewController controller = (NSViewController)Activator.CreateInstance(registered.First(type => type.IsSubclassOf(typeof(NSViewController))), IntPtr.Zero);
            const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (PropertyInfo outlet in controller.GetType().GetProperties(members).Where(property => property.IsDefined(typeof(OutletAttribute))))
            {
                outlet.SetValue(controller, Activator.CreateInstance(outlet.PropertyType));
            }
            controller.ViewDidLoad();
            applicationDelegate.DidFinishLaunching(new NSNotification());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                MethodInfo action = controller.GetType().GetMethods(members).FirstOrDefault(method => method.GetCustomAttribute<ActionAttribute>()?.selector == line.Trim());
                action?.Invoke(controller, new object[] { new NSButton() });
            }
            applicationDelegate.WillTerminate(new NSNotification());
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }
    }

    public class NSViewController : NSObject
    {
        public NSViewController(IntPtr handle)
        {
        }

        public virtual void ViewDidLoad()
        {
        }
    }

    /// <summary>
    /// RunModal writes the alert, then reads lines until one is a button's title: 1000 for the
    /// first button, 1001 for the second, 0 at the end of input.
    /// </summary>
    public class NSAlert : NSObject
    {
        private readonly List<string> buttons = new List<string>();

        public NSAlertStyle AlertStyle { get; set; }
        public string MessageText { get; set; }
        public string InformativeText { get; set; }

        public void AddButton(string title)
        {
            buttons.Add(title);
        }

        public nint RunModal()
        {
            Console.WriteLine(MessageText + ": " + InformativeText + " [" + string.Join(" | ", buttons) + "]");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                int index = buttons.IndexOf(line.Trim());
                if (index >= 0)
                {
                    return 1000 + index;
                }
            }
            return 0;
        }
    }

    public class NSTextField : NSObject
    {
        private string stringValue;

        public bool Hidden { get; set; }

        public string StringValue
        {
            get { return stringValue; }
            set
            {
                stringValue = value;
                Console.WriteLine(value);
            }
        }
    }

    public class NSButton : NSObject
    {
        public bool Hidden { get; set; }
    }

    public class NSImageView : NSObject
    {
    }

    public class NSProgressIndicator : NSObject
    {
        public bool Hidden { get; set; }
        public double DoubleValue { get; set; }
        public double MaxValue { get; set; }
        public bool Indeterminate { get; set; }

        public void StartAnimation(NSObject sender)
        {
        }
    }
}
