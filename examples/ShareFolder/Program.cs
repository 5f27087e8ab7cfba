/*
 * Runs a command-line demo that shares one folder over HTTP on the loopback address until Enter is
 * pressed. Main first records its own directory as InstallationPath in the registry, so the helper
 * can find the site folder beside the program. It then starts DCHttpServerHelper with a console
 * trace and the parsed arguments, prints the outcome and the URL, and calls Stop after Enter.
 */
using System;
using System.Diagnostics;
using System.Net;
using Microsoft.Win32;
using DCFDHelper;

namespace ShareFolder
{
    /// <summary>
    /// Shares a folder at http://127.0.0.1:port/share/ until Enter is pressed.
    /// Usage: ShareFolder.exe folder port [uploadSubPath maxUploadFileSize]
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // The installer's part: the site folder data/FileSharingWebSite lies beside this program.
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Pritebex Direct Connect");
            // BaseDirectory ends in a separator, and trimming it stores the path without one, in
            // the same form the tests write.
            key.SetValue("InstallationPath", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'));
            key.Close();

            TraceSource trace = new TraceSource("ShareFolder", SourceLevels.All);
            trace.Listeners.Add(new ConsoleTraceListener());

            string folder = args[0];
            int port = int.Parse(args[1]);
            // Upload needs both optional arguments, so args[2] is the sub path and args[3] the
            // size. For example, "folder 8080 up 1000" enables upload with sub path "up" and limit
            // 1000, while a lone third argument is ignored.
            bool upload = args.Length > 3;
            DCHttpServerHelper helper = new DCHttpServerHelper(trace);
            bool started = helper.Start(IPAddress.Loopback, port, "share", folder, "ShareFolder",
                upload, upload ? int.Parse(args[3]) : 0, upload ? args[2] : "");

            Console.WriteLine("Start: " + started + ", IsRunning: " + helper.IsRunning());
            Console.WriteLine("URL: http://" + IPAddress.Loopback + ":" + port + "/share/");
            Console.WriteLine("Press Enter to stop.");
            Console.ReadLine();
            Console.WriteLine("Stop: " + helper.Stop());
        }
    }
}
