using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;

namespace DCFDHelper
{
    /// <summary>
    /// Thin wrapper over System.Configuration for reading and writing the appSettings section of an
    /// arbitrary file through an exe configuration file map.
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

            // The file is mapped as an exe configuration by its own name, so a name other than
            // web.config is read, and a missing file opens empty for Save to write out through SaveAs.
            ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();
            configMap.ExeConfigFilename = physicalPath;

            _ConfigFile = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.None);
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
