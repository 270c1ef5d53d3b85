using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace TalriZo.Tests.Services
{
    /// <summary>
    /// Serves files from memory on a free loopback port with their Last-Modified times, and
    /// counts the GET requests for each path.
    /// </summary>
    public sealed class LoopbackHttpServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Keys are absolute paths with their leading slash. Put replaces the whole tuple, so a
        /// request sees either the old entry or the new one.
        /// </summary>
        private readonly ConcurrentDictionary<string, (int Status, byte[] Body, DateTime LastModifiedUtc)> _files =
            new ConcurrentDictionary<string, (int, byte[], DateTime)>();
        private readonly ConcurrentDictionary<string, int> _gets = new ConcurrentDictionary<string, int>();

        public LoopbackHttpServer()
        {
            // Binding port 0 makes the OS pick a free port. The probe is stopped so that
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // HttpListener needs each prefix to end with a slash.
            BaseUrl = $"http://127.0.0.1:{port}";
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            // Serve is started without awaiting it; it runs for the server's whole life.
            Task.Run(Serve);
        }

        public string BaseUrl { get; }

        /// <summary>
        /// Returns the file's address.
        /// </summary>
        public string Put(string path, string body, DateTime lastModifiedUtc, int status = 200)
        {
            _files[path] = (status, Encoding.UTF8.GetBytes(body), lastModifiedUtc);
            return BaseUrl + path;
        }

        /// <summary>
        /// A path that was never requested gives 0.
        /// </summary>
        public int Gets(string path) => _gets.TryGetValue(path, out var count) ? count : 0;

        private async Task Serve()
        {
            // After Close, GetContextAsync throws, and the catch ends the loop.
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }

                var path = context.Request.Url.AbsolutePath;
                var response = context.Response;
                if (!_files.TryGetValue(path, out var file))
                {
                    // For unknown paths the current time is sent as Last-Modified.
                    file = (404, new byte[0], DateTime.UtcNow);
                }

                response.StatusCode = file.Status;
                // "r" formats the time as an RFC 1123 date, as HTTP expects. The header goes out
                // for every method, but only GET gets a body and is counted.
                response.AddHeader("Last-Modified", file.LastModifiedUtc.ToString("r"));
                if (context.Request.HttpMethod == "GET")
                {
                    _gets.AddOrUpdate(path, 1, (_, count) => count + 1);
                    response.ContentLength64 = file.Body.Length;
                    response.OutputStream.Write(file.Body, 0, file.Body.Length);
                }

                // Closing the response sends it and frees the request.
                response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
