using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Evolution.Tests
{
    /// <summary>
    /// An HTTP listener on a free loopback port; each request is answered by the handler's status
    /// and body.
    /// </summary>
    public sealed class LocalHttp : IDisposable
    {
        readonly HttpListener listener = new HttpListener();

        public int Port { get; }
        public string Url => $"http://127.0.0.1:{Port}";

        public LocalHttp(Func<HttpListenerRequest, (int Status, string Body)> handler)
        {
            Port = FreePort();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    var (status, body) = handler(context.Request);
                    var bytes = Encoding.UTF8.GetBytes(body);
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            });
        }

        public static int FreePort()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return port;
        }

        public void Dispose() => listener.Close();
    }
}
