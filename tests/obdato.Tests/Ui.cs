using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;

namespace obdato.Tests
{
    /// <summary>Drives the program's forms from the tests.</summary>
    internal static class Ui
    {
        /// <summary>Texts of the message boxes the last Closing closed.</summary>
        internal static readonly List<string> Said = new List<string>();

        // The camera stand-in reads its file once a process, on from where it stopped: every test scans through this one.
        private static readonly string Camera = Path.GetTempFileName();

        /// <summary>Puts codes before the camera: each is decoded once, in order, while a scan runs.</summary>
        internal static void Scan(params string[] codes)
        {
            Environment.SetEnvironmentVariable("OBDATO_SCAN_FILE", Camera);
            File.AppendAllLines(Camera, codes);
        }

        /// <summary>Runs act in a new current folder, where the scan log, the collection and the device log go.</summary>
        internal static void InNewFolder(Action act)
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string cwd = Directory.GetCurrentDirectory();
            // Kept to be restored afterwards.
            string log = Environment.GetEnvironmentVariable("OBDATO_DEVICE_LOG");
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            Environment.SetEnvironmentVariable("OBDATO_DEVICE_LOG", Path.Combine(dir, "device.log"));
            try
            {
                act();
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBDATO_DEVICE_LOG", log);
                // The current folder is moved out first; the folder it points at cannot be deleted
                // while current.
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>Runs act with the server stand-in (stubs/server) on a free port as the HTTP proxy.</summary>
        internal static void WithServer(Action act)
        {
            int port = FreePort();
            // stubs/server, reached from the test assembly folder five levels up.
            string script = Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "../../../../../stubs/server/server.py");
            Process server = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            IWebProxy proxy = WebRequest.DefaultWebProxy;
            try
            {
                // Blocks until the server prints its first line, so act runs only after that.
                server.StandardOutput.ReadLine();
                // Stderr is drained so a full pipe does not stall the server.
                server.BeginErrorReadLine();
                WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
                act();
            }
            finally
            {
                WebRequest.DefaultWebProxy = proxy;
                server.Kill();
            }
        }

        /// <summary>A loopback port that nothing listens on.</summary>
        internal static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            // Port 0 lets the system pick a free port. The listener is stopped so the port can be
            // taken again.
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        internal static object Call(object o, string name, params object[] args)
        {
            // Only non-public instance members. A name not found gives a NullReferenceException.
            return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        internal static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        // Runs act while a timer closes each modal window it opens, except those of the types left (they close themselves,
        // or after 10 s are closed too); gives the last one that is not a message box.
        internal static Form Closing(Action act, params Type[] left)
        {
            Form seen = null;
            int ticks = 0;
            Said.Clear();
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                // 50 ticks × 200 ms = 10 s. After that, windows of the left types are closed too.
                bool all = ++ticks > 50;
                // Copied with ToList because closing a form changes OpenForms.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && (all || !left.Contains(f.GetType()))).ToList())
                {
                    if (!f.GetType().Name.Contains("MessageBox")) seen = f;
                    else Said.Add((string)Field(f, "msgbox_text"));
                    f.Close();
                }
            };
            t.Start();
            // Ticks fire while act's modal windows pump messages on this thread.
            act();
            t.Dispose();
            return seen;
        }
    }
}
