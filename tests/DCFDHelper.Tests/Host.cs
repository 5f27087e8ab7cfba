/*
 * Provides the machine-level setup shared by the tests. Host writes InstallationPath the way the
 * installer does, hands out a free loopback port and a fresh temp folder holding one file, and
 * fetches or probes a URL. It also builds a DCHttpServerHelper whose trace goes into a
 * StringWriter, so a test can search the log text. HostCollection places the tests that use these
 * helpers in one collection that never runs in parallel.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Xunit;

namespace DCFDHelper.Tests
{
    /// <summary>
    /// Tests that touch the registry, the per-user config file or a port run in this collection,
    /// never in parallel with each other.
    /// </summary>
    [CollectionDefinition("Host", DisableParallelization = true)]
    public class HostCollection
    {
    }

    static class Host
    {
        /// <summary>
        /// This is the folder of the test assembly, which holds data\FileSharingWebSite.
        /// </summary>
        public static readonly string BaseDirectory = Path.GetDirectoryName(typeof(Host).Assembly.Location);

        /// <summary>
        /// Writes InstallationPath as the installer does; the test output holds data/FileSharingWebSite.
        /// </summary>
        public static void Install(string path)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Pritebex Direct Connect\");
            key.SetValue("InstallationPath", path);
            key.Close();
        }

        public static int FreePort()
        {
            // Port 0 asks the OS for any free port; stopping the listener at once leaves that port
            // free for the caller to bind.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string Folder(string file, string text)
        {
            // The GUID in "N" form gives a new, unique folder name on each call.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, file), text);
            return folder;
        }

        public static string Get(string ip, int port, string path)
        {
            // DownloadString throws a WebException on an error status such as 404, so a missing
            // file fails the calling test.
            return new WebClient().DownloadString("http://" + ip + ":" + port + path);
        }

        public static bool Refuses(string ip, int port)
        {
            try
            {
                // A successful connect means something is listening. A SocketException, such as a
                // refused connection, counts as a refusal, while any other exception propagates.
                new TcpClient(ip, port).Close();
                return false;
            }
            catch (SocketException)
            {
                return true;
            }
        }

        public static DCHttpServerHelper Helper(StringWriter log)
        {
            TraceSource trace = new TraceSource("test", SourceLevels.All);
            // The listener writes into the caller's StringWriter, whose ToString the tests search
            // for failure messages.
            trace.Listeners.Add(new TextWriterTraceListener(log));
            return new DCHttpServerHelper(trace);
        }
    }
}
