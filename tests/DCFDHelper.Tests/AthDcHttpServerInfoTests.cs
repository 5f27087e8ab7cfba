/*
 * Checks which start parameters AthDcHttpServerInfo.ValidParameters accepts, with one InlineData
 * row per case. The rows show that port 0 passes but -1 fails and that root and path must be
 * non-empty. With upload on, both a positive size and a non-empty sub path are required.
 */
using System.Net;
using Xunit;

namespace DCFDHelper.Tests
{
    public class AthDcHttpServerInfoTests
    {
        [Theory]
        [InlineData(0, "share", "p", false, 0, "", true)]
        [InlineData(80, "share", "p", true, 100, "up", true)]
        [InlineData(-1, "share", "p", false, 0, "", false)]
        [InlineData(80, "", "p", false, 0, "", false)]
        [InlineData(80, null, "p", false, 0, "", false)]
        [InlineData(80, "share", "", false, 0, "", false)]
        [InlineData(80, "share", "p", true, 100, "", false)]
        [InlineData(80, "share", "p", true, 0, "up", false)]
        public void ValidParametersFollowsStartRules(int port, string root, string path, bool upload, int size, string subPath, bool valid)
        {
            // The IP and server name stay fixed, so only the row's values decide the result.
            AthDcHttpServerInfo info = new AthDcHttpServerInfo(IPAddress.Loopback, port, root, path, "ssid", upload, size, subPath);
            Assert.Equal(valid, info.ValidParameters());
        }
    }
}
