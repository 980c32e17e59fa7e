using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Stand-in for PackageIO's update server: an HttpListener on this machine that answers each
    /// path from the test's own data, and 404 for any other. WebRequest.RegisterPrefix sends
    /// https://pkgio.example/ to it with the same path, as a host that points the server's name
    /// at this machine would; a prefix is registered once for the whole process.
    /// </summary>
    internal static class UpdateServer
    {
        private static readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        private static readonly HttpListener Listener = new HttpListener();
        private static readonly string Address = Start();

        public static void Serve(Dictionary<string, byte[]> files)
        {
            lock (Files)
            {
                Files.Clear();
                foreach (var file in files) Files[file.Key] = file.Value;
            }
        }

        private sealed class ToListener : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                var request = WebRequest.Create(Address + uri.PathAndQuery);
                request.Proxy = null;
                return request;
            }
        }

        private static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Listener.Prefixes.Add(address + "/");
            Listener.Start();
            new Thread(Answer) { IsBackground = true }.Start();
            WebRequest.RegisterPrefix("https://pkgio.example/", new ToListener());
            return address;
        }

        private static void Answer()
        {
            while (true)
            {
                HttpListenerContext context = Listener.GetContext();
                byte[] body;
                lock (Files) Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
                context.Response.StatusCode = body == null ? 404 : 200;
                if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
