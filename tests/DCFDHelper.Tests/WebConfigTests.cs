/*
 * Checks two things: how DCHttpServerHelper.Start records its settings in the site's config file,
 * and how WebConfigReadWrite adds, reads, overwrites and removes keys. ReadConfig parses the file
 * at RegSettings.GetWebConfigFilePath(), and Setting returns the value of the one add element
 * whose key attribute matches. The class runs in the Host collection because Start writes that
 * file and reads the registry.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Xunit;

namespace DCFDHelper.Tests
{
    [Collection("Host")]
    public class WebConfigTests
    {
        private static string Setting(XDocument doc, string key)
        {
            // The string cast gives null for a missing attribute, and Single throws when the key
            // is absent or repeated, so each lookup also checks the key is written exactly once.
            return doc.Descendants("add").Where(a => (string)a.Attribute("key") == key)
                .Select(a => (string)a.Attribute("value")).Single();
        }

        private static XDocument ReadConfig()
        {
            return XDocument.Parse(File.ReadAllText(RegSettings.GetWebConfigFilePath()));
        }

        [Fact]
        public void StartRecordsSettingsForTheSite()
        {
            // This class has no constructor that resets the install path, so the test sets it here
            // before Start looks up the config file.
            Host.Install(Host.BaseDirectory);
            DCHttpServerHelper helper = Host.Helper(new StringWriter());
            int port = Host.FreePort();
            string folder = Host.Folder("a.txt", "a");

            // With upload on, the flag is written as "yes" and the size 1000 as the string "1000".
            Assert.True(helper.Start(IPAddress.Loopback, port, "share", folder, "ssid", true, 1000, "up"));
            XDocument doc = ReadConfig();
            Assert.Equal("ssid", Setting(doc, "ssidName"));
            Assert.Equal("share", Setting(doc, "sharedfolderVirtualName"));
            Assert.Equal(folder, Setting(doc, "sharedfolderPath"));
            Assert.Equal("yes", Setting(doc, "uploadfilesEnabled"));
            Assert.Equal("up", Setting(doc, "uploadFolderPath"));
            Assert.Equal("1000", Setting(doc, "maximumUploadLimit"));

            // A later Start overwrites each key once; Single() fails on a duplicate.
            Assert.True(helper.Start(IPAddress.Loopback, port, "other", "/tmp", "ssid2", false, 0, ""));
            doc = ReadConfig();
            Assert.Equal("ssid2", Setting(doc, "ssidName"));
            Assert.Equal("other", Setting(doc, "sharedfolderVirtualName"));
            Assert.Equal("/tmp", Setting(doc, "sharedfolderPath"));
            // With upload off, the flag becomes "no", and the sub path and size are stored exactly
            // as passed, as "" and "0".
            Assert.Equal("no", Setting(doc, "uploadfilesEnabled"));
            Assert.Equal("", Setting(doc, "uploadFolderPath"));
            Assert.Equal("0", Setting(doc, "maximumUploadLimit"));
            helper.Stop();

            // Invalid parameters leave the file as it was.
            string before = File.ReadAllText(RegSettings.GetWebConfigFilePath());
            // An empty root fails validation, and the unchanged file shows Start checks parameters
            // before it writes any setting.
            Assert.False(helper.Start(IPAddress.Loopback, port, "", "/var", "ssid3", false, 0, ""));
            Assert.Equal(before, File.ReadAllText(RegSettings.GetWebConfigFilePath()));
        }

        [Fact]
        public void ReadWriteAddsOverwritesAndRemovesKeys()
        {
            // Host.Folder only supplies a fresh directory; Test.config does not exist yet, so Save
            // must create it.
            string file = Path.Combine(Host.Folder("x", ""), "Test.config");
            WebConfigReadWrite config = new WebConfigReadWrite();
            config.OpenConfigFile(file);
            config.Add("a", "1");
            config.Add("b", "2");
            config.Save();
            Assert.True(File.Exists(file));

            // A new instance for each round makes the values come from the saved file, not from
            // memory.
            config = new WebConfigReadWrite();
            config.OpenConfigFile(file);
            Assert.Equal("1", config.read("a"));
            // Reading a key that is not present gives null rather than throwing.
            Assert.Null(config.read("missing"));
            // Add on an existing key replaces its value, which the final read of "3" confirms.
            config.Add("a", "3");
            config.Remove("b");
            config.Save();

            config = new WebConfigReadWrite();
            config.OpenConfigFile(file);
            Assert.Equal("3", config.read("a"));
            Assert.Null(config.read("b"));
        }
    }
}
