// Stand-in for the CloudMade tile and route server: an HttpListener on 127.0.0.1 at a free port that
// serves the tile files of a folder by the URL's path (404 when missing) and answers a route request
// (.../{start_lon},{start_lat},{end_lon},{end_lat}/...) with the straight route as [lat,lon] pairs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CloudMade
{
    public sealed class CloudMadeServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly string m_Folder;
        public string Url { get; private set; }
        public List<string> Requests { get; private set; }

        public CloudMadeServer(string tileFolder)
        {
            m_Folder = tileFolder;
            Requests = new List<string>();
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            m_Listener.Prefixes.Add(Url + "/");
            m_Listener.Start();
            m_Listener.BeginGetContext(Serve, null);
        }

        void Serve(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = m_Listener.EndGetContext(result); m_Listener.BeginGetContext(Serve, null); }
            catch (Exception) { return; }
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            lock (Requests) Requests.Add(path);
            byte[] body = null;
            if (path.EndsWith(".js")) body = Encoding.UTF8.GetBytes(Route(path));
            else
            {
                string file = Path.Combine(m_Folder, path.TrimStart('/'));
                if (File.Exists(file)) body = File.ReadAllBytes(file);
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static string Route(string path)
        {
            string[] coords = path.Split('/').First(s => s.Count(c => c == ',') == 3).Split(',');
            double[] v = coords.Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray();
            Func<double, double, string> pair = (lon, lat) => string.Format(CultureInfo.InvariantCulture, "[{0:0.0#####},{1:0.0#####}]", lat, lon);
            return "{\"version\":\"0.3\",\"route_geometry\":[" + pair(v[0], v[1]) + "," + pair(v[2], v[3]) + "]}";
        }

        public void Dispose() { if (m_Listener.IsListening) m_Listener.Stop(); m_Listener.Close(); }
    }
}
