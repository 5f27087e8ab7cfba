using System;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Configuration;
using System.IO;

namespace DCFDHelper
{
    /// <summary>
    /// Thin wrapper over System.Configuration for reading and writing the appSettings section of an
    /// arbitrary file through a web configuration file map.
    /// </summary>
    class WebConfigReadWrite
    {
        private System.Configuration.Configuration _ConfigFile;
        private string _webConfigFileName;
        private string _webConfigPath;



        public void OpenConfigFile(string physicalPath)
        {

            FileInfo pathInfo = new FileInfo(physicalPath);
            // Kept with a leading backslash so Save can join it to _webConfigPath by plain
            // concatenation.
            _webConfigFileName = "\\" + pathInfo.Name;
            _webConfigPath = pathInfo.DirectoryName;

            WebConfigurationFileMap configMap = new WebConfigurationFileMap();

            // With no file yet, the folder is mapped under a virtual path and opened without a
            // file name, giving an empty configuration that Save later writes out through SaveAs.
            if (!File.Exists(physicalPath))
            {
                String vPath = "/DCHostService";
                configMap.VirtualDirectories.Add(vPath, new VirtualDirectoryMapping(_webConfigPath, true));
       
                _ConfigFile = System.Web.Configuration.WebConfigurationManager.OpenMappedWebConfiguration(configMap, vPath);

            }
            else
            {
                // The existing file is mapped as the root config by its own name, so a name other
                // than web.config is still read.
                VirtualDirectoryMapping dm = new VirtualDirectoryMapping(pathInfo.DirectoryName, true, pathInfo.Name);
                configMap.VirtualDirectories.Add("/", dm);


                _ConfigFile = System.Web.Configuration.WebConfigurationManager.OpenMappedWebConfiguration(configMap, "/");

            }
        }

        public string read(string key)
        {
            AppSettingsSection section = (AppSettingsSection)_ConfigFile.GetSection("appSettings");
            if (section != null)
            {
                foreach (string appKey in section.Settings.AllKeys)
                {
                    // Ordinal, case-sensitive match on the key.
                    if (string.Compare(appKey, key) == 0)
                    {
                        return section.Settings[key].Value;
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Inserts the key or overwrites an existing value, so repeated calls never add duplicates.
        /// </summary>
        public void Add(string key, string value)
        {
            AppSettingsSection section = (AppSettingsSection)_ConfigFile.GetSection("appSettings");
            if (section != null)
            {
                if (read(key) == null)
                    section.Settings.Add(key, value);
                else
                    section.Settings[key].Value = value;

            }
        }
        public void Modify(string key, string value)
        {
            AppSettingsSection section = (AppSettingsSection)_ConfigFile.GetSection("appSettings");
            if (section != null)
            {
                // Throws NullReferenceException when the key is absent; use Add for keys that may
                // be new.
                section.Settings[key].Value = value;
            }
        }
        public void Remove(string key)
        {
            AppSettingsSection section = (AppSettingsSection)_ConfigFile.GetSection("appSettings");

            if (section != null)
            {
                section.Settings.Remove(key);
            }
        }

        public void Save()
        {
            if (_ConfigFile == null) return;
            // A new file must be written with SaveAs to the full path; Save only updates a file
            // that already exists.
            if (!File.Exists(_webConfigPath + _webConfigFileName))
                _ConfigFile.SaveAs(_webConfigPath + _webConfigFileName);
            else
                _ConfigFile.Save();

        }



    }
}
