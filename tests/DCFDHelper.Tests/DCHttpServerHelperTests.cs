/*
 * Tests DCHttpServerHelper against a real listener on a free loopback port. Starting serves the
 * folder, a second Start replaces it, and Stop frees the port and clears every property. Invalid
 * parameters are refused, and failures to create the server are logged rather than thrown. The
 * class runs in the Host collection so its registry writes and ports never overlap with other
 * tests.
 */
using System.IO;
using System.Net;
using Microsoft.Win32;
using Xunit;

namespace DCFDHelper.Tests
{
    [Collection("Host")]
    public class DCHttpServerHelperTests
    {
        public DCHttpServerHelperTests()
        {
            // xUnit builds a new instance for each test, so this resets InstallationPath before
            // every test, undoing the changes StartFailsWhenServerCannotBeCreated makes.
            Host.Install(Host.BaseDirectory);
        }

        [Fact]
        public void StartSharesFolderAndStopEndsIt()
        {
            DCHttpServerHelper helper = Host.Helper(new StringWriter());
            int port = Host.FreePort();
            string folder = Host.Folder("a.txt", "first");

            Assert.True(helper.Start(IPAddress.Loopback, port, "share", folder, "ssid", false, 0, ""));
            Assert.True(helper.IsRunning());
            Assert.True(helper.IsServiceRunning());
            Assert.Equal(IPAddress.Loopback, helper.IP);
            Assert.Equal(port, helper.Port);
            Assert.Equal("share", helper.Root);
            Assert.Equal(folder, helper.Path);
            Assert.Equal("ssid", helper.ServerName);
            Assert.Equal("first", Host.Get("127.0.0.1", port, "/share/a.txt"));
            Assert.True(Host.Refuses("127.0.0.2", port));

            // A second Start stops the running server, and the same port serves the new folder.
            Assert.True(helper.Start(IPAddress.Loopback, port, "share", Host.Folder("b.txt", "second"), "ssid", false, 0, ""));
            Assert.Equal("second", Host.Get("127.0.0.1", port, "/share/b.txt"));

            // Stop returns true here because a server was running; StopWithoutStartReturnsFalse
            // shows the other case.
            Assert.True(helper.Stop());
            Assert.False(helper.IsRunning());
            Assert.True(Host.Refuses("127.0.0.1", port));
            // After Stop the string properties go back to "", while IP becomes null and Port
            // becomes 0.
            Assert.Equal("", helper.Root);
            Assert.Equal("", helper.Path);
            Assert.Null(helper.IP);
            Assert.Equal("", helper.ServerName);
            Assert.Equal("", helper.UploadSubPath);
            Assert.Equal(0, helper.Port);
            Assert.False(helper.UploadEnabled);
        }

        [Fact]
        public void StopWithoutStartReturnsFalse()
        {
            Assert.False(Host.Helper(new StringWriter()).Stop());
        }

        [Theory]
        [InlineData(-1, "share", "p", false, 0, "")]
        [InlineData(80, "", "p", false, 0, "")]
        [InlineData(80, "share", "", false, 0, "")]
        [InlineData(80, "share", "p", true, 100, "")]
        [InlineData(80, "share", "p", true, 0, "up")]
        public void StartRejectsInvalidParameters(int port, string root, string path, bool upload, int size, string subPath)
        {
            DCHttpServerHelper helper = Host.Helper(new StringWriter());
            // Each row matches an invalid row in AthDcHttpServerInfoTests, so Start applies the
            // same rules, returns false and leaves nothing running.
            Assert.False(helper.Start(IPAddress.Loopback, port, root, path, "ssid", upload, size, subPath));
            Assert.False(helper.IsRunning());
        }

        [Fact]
        public void StartFailsWhenServerCannotBeCreated()
        {
            int port = Host.FreePort();
            string folder = Host.Folder("a.txt", "a");

            // The port is taken.
            StringWriter log = new StringWriter();
            // Holding the same loopback port with a TcpListener makes server creation fail.
            System.Net.Sockets.TcpListener taken = new System.Net.Sockets.TcpListener(IPAddress.Loopback, port);
            taken.Start();
            try
            {
                Assert.False(Host.Helper(log).Start(IPAddress.Loopback, port, "share", folder, "ssid", false, 0, ""));
            }
            finally
            {
                // The finally block frees the port even when the assert fails, so the later Start
                // calls in this test can bind it.
                taken.Stop();
            }
            Assert.Contains("Failed to create http server object", log.ToString());

            // The site folder is missing under the install path, so the web path is null.
            Host.Install(folder);
            Assert.Null(RegSettings.GetFileSharingWebSitePath());
            log = new StringWriter();
            Assert.False(Host.Helper(log).Start(IPAddress.Loopback, port, "share", folder, "ssid", false, 0, ""));
            Assert.Contains("Failed to create http server object", log.ToString());

            // Reading the install path opens the key read-only, so a missing key is not created.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Pritebex Direct Connect\");
            Assert.Equal("", RegSettings.GetInstallPath());
            Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\Pritebex Direct Connect\"));

            // Restoring the install path shows the site path is the install path joined with a
            // backslash and data\FileSharingWebSite.
            Host.Install(Host.BaseDirectory);
            Assert.Equal(Host.BaseDirectory + @"\data\FileSharingWebSite", RegSettings.GetFileSharingWebSitePath());
        }
    }
}
