using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Evolution;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Evolution.Tests
{
    public class CdpTests
    {
        [Fact]
        public async Task BrowserUrlIsPolledUntilTheBrowserAnswers()
        {
            int calls = 0;
            using var server = new LocalHttp(request =>
            {
                if (request.Url.AbsolutePath == "/json")
                    return (200, "[{\"id\":\"p1\"}]");
                return ++calls < 3 ? (404, "") : (200, "{\"webSocketDebuggerUrl\":\"ws://127.0.0.1/devtools/browser/x\"}");
            });

            Assert.Equal("ws://127.0.0.1/devtools/browser/x", await CdpUtils.GetBrowserUrl("127.0.0.1", server.Port));
            Assert.Equal(3, calls);
            Assert.Equal("[{\"id\":\"p1\"}]", await CdpUtils.FetchPageInfo("127.0.0.1", server.Port));
        }

        /// <summary>
        /// Answers each request with its own id, after sending one event.
        /// </summary>
        class Browser : WebSocketBehavior
        {
            public static readonly BlockingCollection<JObject> Received = new BlockingCollection<JObject>();

            protected override void OnMessage(MessageEventArgs e)
            {
                var request = JObject.Parse(e.Data);
                Received.Add(request);
                Send("{\"method\":\"Target.targetCreated\"}");
                Send($"{{\"id\":{request["id"]},\"result\":{{\"echo\":\"{request["method"]}\"}}}}");
            }
        }

        /// <summary>
        /// Closes the socket on the first request without answering it.
        /// </summary>
        class Closer : WebSocketBehavior
        {
            protected override void OnMessage(MessageEventArgs e) => Context.WebSocket.Close();
        }

        [Fact]
        public async Task ClientMatchesRepliesByIdPassesEventsOnAndReleasesRequestsOnClose()
        {
            var port = LocalHttp.FreePort();
            var server = new WebSocketServer($"ws://127.0.0.1:{port}");
            server.AddWebSocketService<Browser>("/devtools/browser");
            server.AddWebSocketService<Closer>("/devtools/closer");
            server.Start();
            try
            {
                var client = new CDPClient($"ws://127.0.0.1:{port}/devtools/browser");
                var events = new BlockingCollection<string>();
                client.OnEventReceived += (c, message) => events.Add(message);
                client.Connect();

                var first = client.SendMessageAsync("First.call");
                var second = client.SendMessageAsync("Second.call", new { x = 1 });
                Assert.Equal("First.call", (string)JObject.Parse(await first)["result"]["echo"]);
                Assert.Equal("Second.call", (string)JObject.Parse(await second)["result"]["echo"]);
                Assert.True(events.TryTake(out var ev, 5000));
                Assert.Equal("Target.targetCreated", (string)JObject.Parse(ev)["method"]);

                client.UseDiscover();
                client.UsePage("s1");
                var sent = new[] { Next(), Next(), Next(), Next() };
                Assert.Equal(1, (int)sent[1]["params"]["x"]);
                Assert.True((bool)sent[2]["params"]["discover"]);
                Assert.Equal("Target.setDiscoverTargets", (string)sent[2]["method"]);
                Assert.Equal("Page.enable", (string)sent[3]["method"]);
                Assert.Equal("s1", (string)sent[3]["sessionId"]);

                var closing = new CDPClient($"ws://127.0.0.1:{port}/devtools/closer");
                closing.Connect();
                var unanswered = closing.SendMessageAsync("Page.enable");
                Assert.Same(unanswered, await Task.WhenAny(unanswered, Task.Delay(5000)));
                Assert.Null(await unanswered);
            }
            finally
            {
                server.Stop();
            }
        }

        static JObject Next()
        {
            Assert.True(Browser.Received.TryTake(out var request, 5000));
            return request;
        }
    }
}
