using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tool.Tests
{
    /// <summary>
    /// A small web site served on 127.0.0.1 while a test runs.
    /// </summary>
    internal class TestSite : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Tuple<string, byte[]>> _files = new Dictionary<string, Tuple<string, byte[]>>();

        internal string Url { get; }

        internal TestSite()
        {
            // Port 0 lets the system pick a free port. The socket is stopped again so HttpListener
            // can take that port for the prefix.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            Url = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Url);
            _listener.Start();
            // A background thread does not keep the test process alive if Dispose is never called.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        internal TestSite Add(string path, string type, byte[] body)
        {
            // Adding the same path again replaces the earlier file.
            _files[path] = Tuple.Create(type, body);
            return this;
        }

        internal TestSite Add(string path, string type, string body) => Add(path, type, Encoding.UTF8.GetBytes(body));

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var path = context.Request.Url.AbsolutePath;
                // AbsolutePath excludes the query string, so "/a.png?x=1" serves "/a.png".
                if (_files.TryGetValue(path, out var file))
                {
                    context.Response.ContentType = file.Item1;
                    context.Response.OutputStream.Write(file.Item2, 0, file.Item2.Length);
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
        }

        /// <summary>
        /// A PNG picture of the given size, one colour.
        /// </summary>
        internal static byte[] Png(int width, int height, System.Drawing.Color color)
        {
            using (var bitmap = new System.Drawing.Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Runs the program as a user would, with settings as options, and returns the folder of
        /// each copy it printed.
        /// </summary>
        internal static List<string> Run(params string[] args)
        {
            var output = new StringWriter();
            var console = Console.Out;
            // The console is restored in finally, so a throwing Main does not leave later tests
            // writing into this buffer.
            Console.SetOut(output);
            try
            {
                Tool.Start.Program.Main(args);
            }
            finally
            {
                Console.SetOut(console);
            }
            // 9 is the length of "Written: ". Trim drops the '\r' left by Windows line endings.
            return output.ToString().Split('\n').Where(l => l.StartsWith("Written: ")).Select(l => l.Substring(9).Trim()).ToList();
        }

        internal static string OutputRoot()
        {
            // Only a name is built here, and no folder is created. The "N" format gives 32 hex
            // digits with no dashes.
            return Path.Combine(Path.GetTempPath(), "tool-tests-" + Guid.NewGuid().ToString("N"));
        }
    }
}
