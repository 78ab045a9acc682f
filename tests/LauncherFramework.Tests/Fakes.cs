/*
 * Test doubles for MainController. PackageServer answers HTTP requests on the loopback address
 * from an in-memory file table that tests can change between calls, so a version file or package
 * can appear, change or vanish mid-test. RecordingAlerts keeps every error message and the latest
 * retry, download and launch actions, and releases a semaphore per error so tests can wait for
 * failures raised by asynchronous downloads. RecordingNetwork exposes a switch for the
 * connectivity result, and RecordingVersion keeps the installed version in memory.
 */
using LauncherFramework.AbstractClasses;
using LauncherFramework.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LauncherFramework.Tests
{
    /// <summary>
    /// Serves files from memory on 127.0.0.1; a path it doesn't hold answers 404.
    /// </summary>
    public sealed class PackageServer : IDisposable
    {
        /// <summary>
        /// Keys are URL paths without the leading slash, such as "version" or "Name.zip".
        /// </summary>
        public readonly ConcurrentDictionary<string, byte[]> files = new ConcurrentDictionary<string, byte[]>();
        public readonly string address;
        private readonly HttpListener listener = new HttpListener();

        public PackageServer()
        {
            // Binding port 0 makes the operating system pick a free port; the socket is stopped so
            // HttpListener can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            listener.Prefixes.Add(address);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void ServeVersion(string applicationName, int version)
        {
            // Matches the format StartLauncher parses: the version on the first line, the package
            // URL on the second.
            files["version"] = System.Text.Encoding.UTF8.GetBytes(version + "\n" + address + applicationName + ".zip\n");
        }

        /// <summary>
        /// A package holding a file in a folder, the given data, and an executable script named for
        /// the application that leaves a file "launched" beside itself.
        /// </summary>
        public void ServePackage(string applicationName, byte[] data)
        {
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry("data/readme.txt").Open()))
                {
                    writer.Write("installed");
                }
                // Stored without compression, so the zip is a little larger than the data:
                // 1,500,000 bytes give a download of about 1.43 MB, enough for several progress
                // events.
                using (Stream stream = archive.CreateEntry("data/package.bin", CompressionLevel.NoCompression).Open())
                {
                    stream.Write(data, 0, data.Length);
                }
                ZipArchiveEntry script = archive.CreateEntry(applicationName + ".app");
                // Puts Unix mode 100755, a regular file with rwxr-xr-x, in the upper 16 bits of
                // the external attributes, where Unix zip tools keep permissions.
                script.ExternalAttributes = Convert.ToInt32("100755", 8) << 16;
                using (StreamWriter writer = new StreamWriter(script.Open()))
                {
                    // The script writes "launched" and a newline into a file next to itself, which
                    // the launch test waits for.
                    writer.Write("#!/bin/sh\necho launched > \"$(dirname \"$0\")/launched\"\n");
                }
            }
            files[applicationName + ".zip"] = zip.ToArray();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Closing the listener in Dispose makes GetContext throw, which ends this
                    // background thread.
                    context = listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                if (files.TryGetValue(context.Request.Url.AbsolutePath.TrimStart('/'), out byte[] body))
                {
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                // Closing the response also sends the 404 replies, which have an empty body.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    public class RecordingAlerts : IAlerts
    {
        public readonly List<string> errors = new List<string>();
        /// <summary>
        /// Starts at zero; each error adds one count, so one Wait consumes one shown error.
        /// </summary>
        public readonly SemaphoreSlim shown = new SemaphoreSlim(0);
        public Action retry;
        public Action download;
        public Action launch;

        public void ShowInfoWithNewUpdate(Action callbackDownload, Action callbackLaunch)
        {
            // The actions are only kept, not run, so a test can check or call them later.
            download = callbackDownload;
            launch = callbackLaunch;
        }

        public void ShowError(string exception)
        {
            errors.Add(exception);
            shown.Release();
        }

        public void ShowError(string exception, Action callback)
        {
            // Only the latest retry action is kept; each new error with a callback replaces it.
            retry = callback;
            ShowError(exception);
        }
    }

    public class RecordingNetwork : Network
    {
        /// <summary>
        /// Connected by default, so only tests that switch this off see the no-connection path.
        /// </summary>
        public bool connected = true;

        public override bool CheckIfInternetConnected()
        {
            return connected;
        }
    }

    public class RecordingVersion : PackageVersion
    {
        public int installedVersion;

        public override int GetKeyVersionValue()
        {
            return installedVersion;
        }

        public override void SetKeyVersionValue(int version, string newPath)
        {
            // The path is ignored; only the version is kept.
            installedVersion = version;
        }
    }
}
