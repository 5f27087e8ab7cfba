/*
 * Controls a Cassini web server that shares a folder over HTTP, and keeps the last requested
 * settings in DCHttpServerHelper's fields. The public Start stops any running server, stores its
 * arguments and validates them. It then writes them into the appSettings of a config file through
 * WebConfigReadWrite, at the path given by RegSettings, and only after that builds and starts the
 * Server bound to the given address. The internal Start reuses the stored fields without rewriting
 * the file, so it depends on an earlier public Start, while Stop clears those fields through
 * Reset. AthDcHttpServerInfo carries the same settings as a read-only snapshot handed to
 * SaveWebConfig.
 */
using System;
using System.Web;
using System.Net;
using System.Diagnostics;
using Pritebex.DirectConnect.Error;
using Cassini;
using System.IO;

namespace DCFDHelper
{
    /// <summary>
    /// Holds one server instance at a time; both Start overloads stop the previous _server before
    /// creating another.
    /// </summary>
    public class DCHttpServerHelper
    {
        /// <summary>
        /// Null until a Start reaches server creation; Stop stops it but leaves the reference set,
        /// so a second Stop calls Server.Stop again and still returns true.
        /// </summary>
        private Server _server;
        private string _ssid = "";
        private string _root = "";
        private string _path = "";
        private string _uploadSubpath = "";
        private IPAddress _ipAddr;
        private int _port;
        /// <summary>
        /// Set only after Server.Start returns without throwing; cleared at the beginning of the
        /// public Start, by Stop and by Reset.
        /// </summary>
        private bool _isRunning;
        private bool _isUploadEnabled;
        /// <summary>
        /// Checked only when _isUploadEnabled is true, and must then be above zero.
        /// </summary>
        private int _maxUploadFileSize;

        TraceSource trace;

        /// <summary>
        /// Clears the stored settings, as they are before the first Start.
        /// </summary>
        private void Reset()
        {
            // Leaves _server untouched; afterwards validParameters fails on the empty _root and
            // _path, so the internal Start refuses until the public Start supplies new values.
            _port = 0;
            _path = "";
            _ipAddr = null;
            _ssid = "";
            _isRunning = false;
            _root = "";
            _uploadSubpath = "";
            _isUploadEnabled = false;
            _maxUploadFileSize = 0;
        }
        public IPAddress IP
        {
            get
            {
                return _ipAddr;
            }
        }
        public int Port
        {
            get
            {
                return _port;
            }
        }
        /// <summary>
        /// Shared Folder Name
        /// </summary>
        public string ServerName
        {
            get
            {
                return _ssid;
            }
        }

        public string UploadSubPath
        {
            get
            {
                return _uploadSubpath;
            }
        }
        /// <summary>
        /// Shared Folder virtual Name
        /// </summary>
        public string Root
        {
            get
            {
                return _root;
            }
        }
        /// <summary>
        /// Shared Url Path
        /// </summary>
        public string Path
        {
            get
            {
                return _path;
            }
        }

        public bool UploadEnabled
        {
            get
            {
                return _isUploadEnabled;
            }
        }
        public int MaxUploadFileSize
        {
            get
            {
                return _maxUploadFileSize;
            }
        }

        public DCHttpServerHelper(TraceSource t)
        {
            trace = t;
        }

        /// <summary>
        /// Port 0 passes because only negative ports are rejected, and the address is not checked
        /// at all. With upload on, an empty sub path or a non-positive size fails, e.g.
        /// uploadEnabled true with maxUploadFileSize 0 returns false even when root and path are
        /// set.
        /// </summary>
        private bool validParameters()
        {
            if (_port < 0) return false;
            if (_root == null || _root == "") return false;
            if (_path == null || _path == "") return false;
            if (_isUploadEnabled)
            {
                if (_uploadSubpath == null || _uploadSubpath == "" ||
                    _maxUploadFileSize <= 0) return false;
            }

            return true;
        }

        /// <summary>
        /// Failures are traced and false is returned, so Start does not launch the server when the
        /// config file was not written.
        /// </summary>
        private bool SaveWebConfig(AthDcHttpServerInfo serverInfo)
        {

            trace.TraceInformation("Save http setting into web.confile file");

            try
            {
                string webConfigPath = RegSettings.GetWebConfigFilePath();

                WebConfigReadWrite webConfig = new WebConfigReadWrite();
                webConfig.OpenConfigFile(webConfigPath);

                // Add overwrites a key that already exists, so values from an earlier Start in the
                // same file are replaced rather than duplicated.
                webConfig.Add("ssidName", serverInfo.Server);
                webConfig.Add("sharedfolderVirtualName", serverInfo.Root);
                webConfig.Add("sharedfolderPath", serverInfo.Path);
                if (serverInfo.UploadEnabled)
                    webConfig.Add("uploadfilesEnabled", "yes");
                else
                    webConfig.Add("uploadfilesEnabled", "no");

                // The upload folder and size limit are written whether or not upload is enabled.
                webConfig.Add("uploadFolderPath", serverInfo.UploadSubpath);
                // Stored as decimal text, e.g. 1048576 becomes "1048576".
                webConfig.Add("maximumUploadLimit", serverInfo.MaxUploadSize.ToString());

                webConfig.Save();
            }
            catch (System.Exception ex)
            {
                // The event id is the error code with the category bit set: 313 | 0x8000 gives
                // 33081.
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcSaveHttpSettingToXML | (int)LogCategory.Fatal,
                    "Error on SaveSettingsIntoXML:" + ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false on invalid parameters, when the config file cannot be written or when the
        /// server fails to start. Fields are assigned before validation, so a rejected call still
        /// leaves its values stored, and a later internal Start will refuse them too.
        /// </summary>
        public bool Start(IPAddress ip, int port, string root, string path,
            string serverName, bool uploadEnabled, int maxUploadFileSize,
            string uploadSubPath)
        {
            bool ret = false;

            _isRunning = false;

            // This Stop sits outside any try, so an exception from it leaves Start before the new
            // settings are stored.
            if (_server != null)
            {
                _server.Stop();
                _server = null;
                trace.TraceInformation("Stop http sever first");
            }

            _ipAddr = ip;
            _port = port;
            _root = root;
            _path = path;
            _ssid = serverName;
            _isUploadEnabled = uploadEnabled;
            _uploadSubpath = uploadSubPath;
            _maxUploadFileSize = maxUploadFileSize;

            if (!validParameters())
            {
                trace.TraceEvent(TraceEventType.Error, 0, "invalid http parameters");
                return false;
            }

            AthDcHttpServerInfo serverInfo = new AthDcHttpServerInfo(
                ip,
                port,
                root,
                path,
                serverName,
                uploadEnabled,
                maxUploadFileSize,
                uploadSubPath
                );

            // The config file is written before the server is created, so a later server failure
            // still leaves the new settings on disk.
            if (!SaveWebConfig(serverInfo)) return false;


            try
            {
                /// Start Cassini Server
                string webPath = RegSettings.GetFileSharingWebSitePath();
                // Port reads _port, which was just assigned from the port argument, so the two are
                // equal here.
                _server = new Server(Port, root, path, webPath);

                // Listens on the given ip only, as the internal Start does with _ipAddr.
                _server.Start(ip);

                _isRunning = true;
                ret = true;
            }
            catch (Exception exc)
            {
                // The event id is 314 | 0x4000, which gives 16698.
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcCreateCassiniServer | (int)LogCategory.Repairable,
                   "Failed to create http server object:" + exc.Message);
                ret = false;
            }

            // Traced after either outcome, so this entry alone does not mean the server started.
            trace.TraceEvent(TraceEventType.Start, 0, "Start DC http sever");

            return ret;
        }

        /// <summary>
        /// Restarts with the stored settings and binds to _ipAddr, like the public overload, but
        /// does not rewrite the config file. A null webPath or a failing Server constructor throws
        /// out of this method, because only Start is inside the try.
        /// </summary>
        internal bool Start()
        {
            bool ret = false;

            // Validation runs on the stored fields, which are empty before any public Start and
            // after Stop, so the call returns false then.
            if (!validParameters()) return false;

            if (_server != null)
            {
                _server.Stop();
                _isRunning = false;
            }

            string webPath = RegSettings.GetFileSharingWebSitePath();
            // The new server replaces the stopped one by overwriting the reference, without
            // setting it to null first.
            _server = new Server(_port, _root, _path, webPath);

            try
            {
                _server.Start(_ipAddr);
                _isRunning = true;
                ret = true;
            }
            catch (Exception exc)
            {
                // The whole exception is formatted into {0}, including its stack trace.
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcStartHttpWebServer | (int)LogCategory.Repairable,
                   "Exception on Cassini.Server: {0}", exc);
                ret = false;
            }

            trace.TraceEvent(TraceEventType.Start, 0, "Start DC http sever");

            return ret;
        }

        public bool Stop()
        {
            // Returns false only when no server was ever created; otherwise it returns true even
            // if Server.Stop threw, because that exception is only traced.
            if (_server == null) return false;

            try
            {
                _server.Stop();
            }
            catch (Exception exc)
            {
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcStopHttpWebServer | (int)LogCategory.Repairable,
                   "Exception on stop Cassini.Server", exc);
            }

            // Clears every stored setting, so restarting needs the public Start with full
            // arguments.
            Reset();
            _isRunning = false;

            return true;
        }

        /// <summary>
        /// Reflects the flag set by the last Start or Stop; it does not query the server.
        /// </summary>
        public bool IsRunning()
        {
            return _isRunning;
        }



        /// <summary>
        /// Returns true in every case, independent of _isRunning and _server.
        /// </summary>
        public bool IsServiceRunning()
        {
            return true;
        }

        /// <summary>
        /// True only when the file existed and was deleted; a missing file, a permission error, a
        /// file in use or any other exception each give false after tracing.
        /// </summary>
        private bool DeleteFile(String sFileName)
        {
            try
            {
                if (File.Exists(sFileName))
                {
                    File.Delete(sFileName);
                    return true;
                }
                else
                {
                    trace.TraceInformation("File doesnot exist");
                    return false;
                }
            }
            catch (UnauthorizedAccessException exc)
            {
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcStartHttpWebServer | (int)LogCategory.Repairable,
                   "doesnt have required permission to delete ", exc);

                return false;
            }
            catch (IOException ioe)
            {
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcStartHttpWebServer | (int)LogCategory.Repairable,
                   "File in use ", ioe.Message);

                return false;
            }
            catch (Exception ex)
            {
                trace.TraceEvent(TraceEventType.Error, (int)AthErr.SrvExcStartHttpWebServer | (int)LogCategory.Repairable,
                   "Unable to delete file", ex.Message);

                return false;
            }
        }
    }

    /// <summary>
    /// Read-only snapshot of one set of server settings, filled in the constructor and passed to
    /// SaveWebConfig.
    /// </summary>
    public class AthDcHttpServerInfo
    {
        private IPAddress _ip;
        private int _port;
        private string _root;
        private string _path;
        private string _serverName;
        private bool _uploadEnabled;
        private int _maxUploadFilesize;
        private string _uploadSubpath;

        public AthDcHttpServerInfo(IPAddress ip, int port, string root, string path,
            string serverName, bool uploadEnabled, int maxUploadFilesize, string uploadSubpath)
        {
            _ip = ip;
            _port = port;
            _root = root;
            _path = path;
            _serverName = serverName;
            _uploadEnabled = uploadEnabled;
            _maxUploadFilesize = maxUploadFilesize;
            _uploadSubpath = uploadSubpath;
        }

        public IPAddress IP
        {
            get { return _ip; }
        }
        public int Port
        {
            get { return _port; }
        }
        public string Root
        {
            get { return _root; }
        }
        public string Path
        {
            get { return _path; }
        }
        public string Server
        {
            get { return _serverName; }
        }

        public bool UploadEnabled
        {
            get { return _uploadEnabled; }
        }
        public int MaxUploadSize
        {
            get { return _maxUploadFilesize; }
        }

        public string UploadSubpath
        {
            get { return _uploadSubpath; }
        }

        /// <summary>
        /// Applies the same rules as DCHttpServerHelper.validParameters to the snapshot's own
        /// fields.
        /// </summary>
        public bool ValidParameters()
        {
            if (_port < 0) return false;
            if (_root == null || _root == "") return false;
            if (_path == null || _path == "") return false;
            if (_uploadEnabled)
            {
                if (_uploadSubpath == null || _uploadSubpath == "" ||
                    _maxUploadFilesize <= 0) return false;
            }

            return true;
        }
    }
}
