// A stand-in for Xamarin.Mac's Foundation, which can't be had off a Mac: only the members the
// launcher's Mac program uses, so that its own code runs here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Foundation
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OutletAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ActionAttribute : Attribute
    {
        public readonly string selector;

        public ActionAttribute(string selector)
        {
            this.selector = selector;
        }
    }

    public class NSObject : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class NSNotification : NSObject
    {
    }

    /// <summary>
    /// Keeps the defaults as key=value lines in a file named for the program in the user's local
    /// application data folder, so they outlive the run.
    /// </summary>
    public class NSUserDefaults : NSObject
    {
        public static readonly NSUserDefaults StandardUserDefaults = new NSUserDefaults();

        private readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppDomain.CurrentDomain.FriendlyName + ".defaults");

        public nint IntForKey(string key)
        {
            return Read().TryGetValue(key, out string value) ? nint.Parse(value) : 0;
        }

        public void SetInt(nint value, string key)
        {
            Dictionary<string, string> values = Read();
            values[key] = value.ToString();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        private Dictionary<string, string> Read()
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(path).Select(line => line.Split('=', 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }
    }
}
