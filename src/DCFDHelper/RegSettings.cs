using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

namespace DCFDHelper
{
    class RegSettings
    {
        private static string _KeyRoot = @"Software\Pritebex Direct Connect\DCServices\";
        private static string _MainKeyRoot = @"Software\Pritebex Direct Connect\";//Main Key not DCServices
        private static string _installPathValueName = "InstallationPath";

        public static string GetWebConfigFilePath()
        {
            // Per-user location. The folder is created if needed so that the config save later has
            // a directory; the file itself is not created here.
            string webConfigPath = (Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Pritebex\DirectConnect");
            webConfigPath += @"\data";
            if (!Directory.Exists(webConfigPath))
                Directory.CreateDirectory(webConfigPath);
            webConfigPath += @"\HostConfiguration.config";

            return webConfigPath;
        }

        public static string GetInstallPath()
        {
            // Reads InstallationPath from the main key under HKLM. An empty default is returned
            // when the value or key is missing. create is false, so the value is never written.
            return (string)GetRegistry(Registry.LocalMachine, _MainKeyRoot, "", _installPathValueName, "", false);
        }

        private static object GetRegistry(RegistryKey mainroot, string key, string valueName, object defvalue, bool create)
        {
            return GetRegistry(mainroot, _KeyRoot, key, valueName, defvalue, create);
        }

        /// <summary>
        /// Opens the key read-only unless create is set; only then is it opened writable and created
        /// when absent, which needs write access to the hive. Any exception falls back to defvalue.
        /// </summary>
        private static object GetRegistry(RegistryKey mainroot, string keyRoot, string key, string valueName, object defvalue, bool create)
        {
            RegistryKey subKey;
            object ret = defvalue;
            try
            {
                if (mainroot == null) return defvalue;
                subKey = mainroot.OpenSubKey(keyRoot + key, create);
                if (subKey == null && create)
                    subKey = mainroot.CreateSubKey(keyRoot + key);

                if (subKey == null) return defvalue;
                ret = subKey.GetValue(valueName);
                // When the value is missing and create is false, ret stays null and null is
                // returned rather than defvalue.
                if (ret == null)
                {/*No requested key value, Then write default value in registry*/
                    if (create)
                    {
                        subKey.SetValue(valueName, defvalue);
                        subKey.Close();
                        return defvalue;
                    }
                }
                subKey.Close();
            }
            catch
            {
                ret = defvalue;
            }
            return ret;
        }

        /// <summary>
        /// Returns null when the site folder does not exist; callers pass this straight into the
        /// Server constructor.
        /// </summary>
        public static string GetFileSharingWebSitePath()
        {
            string path = GetInstallPath();

            if (path == null || path.Length == 0)
            {
                /// Get the path from assembly. Note this only works if
                /// the executing assembly is just underneath the main folder
                path = Assembly.GetExecutingAssembly().Location;
                // Strips the file name, leaving the folder that holds the assembly.
                path = path.Remove(path.LastIndexOf('\\'));        // bin folder
            }

            path += @"\data\FileSharingWebSite";

            if (!Directory.Exists(path))
            {
                /// This should never happen.
                path = null;
            }

            return path;
        }
    }
}
