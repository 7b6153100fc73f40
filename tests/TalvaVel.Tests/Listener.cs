/*
 * Runs a throwaway HTTP server on a free loopback port so that tests can see what the code under
 * test sends. A background loop stores each request body under a lock, and Wait polls copies of
 * that list until the test's condition holds or time runs out. Dispose closes the listener, which
 * ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TalvaVel.Tests
{
    /// <summary>
    /// A loopback HTTP server for the tests: it keeps the body of every request, gunzipped where
    /// needed, and answers each with 200 and an empty JSON object.
    /// </summary>
    internal sealed class Listener : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly List<string> _bodies = new();

        public Listener()
        {
            // Binding port 0 lets the OS choose a free port; the probe is stopped at once so
            // HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}/";
            _listener.Prefixes.Add(Address);
            _listener.Start();
            Task.Run(ServeAsync);
        }

        public string Address { get; }

        /// <summary>
        /// Waits up to ten seconds for the bodies received so far to satisfy the condition, then
        /// returns them either way.
        /// </summary>
        public List<string> Wait(Func<List<string>, bool> condition)
        {
            // 100 attempts 100 ms apart make the ten seconds.
            for (var i = 0; i < 100; ++i)
            {
                var bodies = Bodies();
                if (condition(bodies))
                {
                    return bodies;
                }

                Thread.Sleep(100);
            }

            // After a timeout the last snapshot is still returned, so the caller's assertions
            // report what actually arrived.
            return Bodies();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private List<string> Bodies()
        {
            lock (_bodies)
            {
                // A copy is returned so callers can enumerate it while ServeAsync keeps adding.
                return _bodies.ToList();
            }
        }

        private async Task ServeAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // GetContextAsync throws once Dispose has closed the listener, and that is the
                    // loop's only exit.
                    return;
                }

                Stream input = context.Request.InputStream;
                if (context.Request.Headers["Content-Encoding"] == "gzip")
                {
                    input = new GZipStream(input, CompressionMode.Decompress);
                }

                // The request body is read entirely before the response is written.
                var body = new StreamReader(input).ReadToEnd();
                lock (_bodies)
                {
                    _bodies.Add(body);
                }

                context.Response.StatusCode = 200;
                // Disposing the writer closes the output stream, which completes the response.
                using (var writer = new StreamWriter(context.Response.OutputStream))
                {
                    writer.Write("{}");
                }
            }
        }
    }
}
