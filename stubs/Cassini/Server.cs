// A stand-in for the Cassini web server, which no package registry serves. It has only the
// members DCHttpServerHelper calls and serves plain files over System.Net.HttpListener: a request
// under /<virtualPath>/ from physicalPath, any other from webPath. No ASP.NET pages, no uploads.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Cassini
{
    public class Server
    {
        private int _port;
        private string _virtualPath;
        private string _physicalPath;
        private string _webPath;
        private HttpListener _listener;

        public Server(int port, string virtualPath, string physicalPath, string webPath)
        {
            if (webPath == null) throw new ArgumentNullException("webPath");

            _port = port;
            _virtualPath = "/" + virtualPath.Trim('/') + "/";
            _physicalPath = physicalPath;
            _webPath = webPath;
        }

        public void Start(IPAddress ip)
        {
            string host = IPAddress.Any.Equals(ip) ? "+" : ip.ToString();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + _port + "/");
            listener.Start();
            _listener = listener;

            Thread thread = new Thread(() => Serve(listener));
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            if (_listener != null)
            {
                _listener.Close();
                _listener = null;
            }
        }

        private void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(listener.GetContext());
                }
                catch (Exception)
                {
                    // A closed listener ends the loop; a failed answer only loses that request.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string url = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            string local;
            if (url.StartsWith(_virtualPath, StringComparison.OrdinalIgnoreCase))
                local = Path.Combine(_physicalPath, url.Substring(_virtualPath.Length));
            else
                local = Path.Combine(_webPath, url.TrimStart('/'));

            byte[] body = new byte[0];
            if (File.Exists(local))
                body = File.ReadAllBytes(local);
            else if (Directory.Exists(local))
                body = Encoding.UTF8.GetBytes(string.Join("\n",
                    Array.ConvertAll(Directory.GetFileSystemEntries(local), Path.GetFileName)));
            else
                context.Response.StatusCode = 404;

            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
