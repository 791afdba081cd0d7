/*
 * Launches Chrome with a remote debugging port, polls its HTTP endpoint until the browser's
 * debugging WebSocket URL can be read, and then talks to that socket. CDPClient pairs each request
 * with its reply. SendMessageAsync gives every message a rising id and parks a
 * TaskCompletionSource under that id. HandleMessage runs on the socket's receive callback and
 * completes the parked task when a reply with the same id arrives; messages that carry a method
 * are passed on as events instead. CreateCDP is a lighter option that only hooks callbacks onto a
 * raw socket, and Connect must run before any send.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using WebSocketSharp;

namespace Evolution
{
    public class CDPClient : IDisposable
    {
        private WebSocket _webSocket;
        private int _currentRequestId;
        /// <summary>
        /// Pending requests keyed by id. Each entry is added before its request is sent, so even a
        /// very fast reply finds it, and HandleMessage removes it when the reply arrives, so each
        /// waiting caller is completed once.
        /// </summary>
        private ConcurrentDictionary<int, TaskCompletionSource<string>> _responseTasks = new ConcurrentDictionary<int, TaskCompletionSource<string>>();
        public bool DebugOn { get; set; }
        /// <summary>
        /// Reports Closed when there is no socket, so callers can poll it without a null check.
        /// </summary>
        public WebSocketState ReadyState => _webSocket?.ReadyState ?? WebSocketState.Closed;

        /// <summary>
        /// Clearing the map makes HandleMessage ignore any late reply for an old id, because
        /// TryRemove then finds nothing; ids restart from 1 afterwards.
        /// </summary>
        public void Dispose()
        {
            _currentRequestId = 0;
            _webSocket?.Close(CloseStatusCode.Normal);
            ReleasePending();
        }

        /// <summary>
        /// Completes every waiting request with null, as a send on a socket that is not open
        /// returns, so no caller waits for a reply that can no longer come.
        /// </summary>
        private void ReleasePending()
        {
            foreach (var id in _responseTasks.Keys)
                if (_responseTasks.TryRemove(id, out var task)) task.TrySetResult(null);
        }

        // Event for receiving events from the WebSocket
        public event Action<CDPClient, string> OnEventReceived = delegate { };

        /// <summary>
        /// Creates the socket but does not open it, so Connect must follow. Every incoming frame
        /// goes through HandleMessage, errors are only written to the console, and a close also
        /// releases the requests still waiting for a reply.
        /// </summary>
        public CDPClient(string webSocketUrl)
        {
            _webSocket = new WebSocket(webSocketUrl);
            _webSocket.OnMessage += (sender, e) => HandleMessage(e.Data);
            _webSocket.OnError += (sender, e) => Console.WriteLine("WebSocket Error: " + e.Message);
            _webSocket.OnClose += (sender, e) => { Console.WriteLine("WebSocket Closed: " + e.Reason); ReleasePending(); };
        }

        public void Connect()
        {
            _webSocket.Connect();
            Console.WriteLine("Connected to CDP WebSocket.");
        }

        /// <summary>
        /// Returns the whole raw JSON reply, not just its result field, so callers parse it
        /// themselves. Returns null without sending when the socket is missing or not Open, and
        /// null when the socket closes before the reply arrives.
        /// Example: the first call sends id 1 and the next sends id 2, and a reply {"id":2,...}
        /// completes only the second call.
        /// </summary>
        public async Task<string> SendMessageAsync(string method, object parameters = null, string sessionId = null)
        {
            if (_webSocket == null || _webSocket.ReadyState != WebSocketState.Open) return null;

            int requestId = System.Threading.Interlocked.Increment(ref _currentRequestId);
            var responseTask = new TaskCompletionSource<string>();
            _responseTasks.TryAdd(requestId, responseTask);

            // The property names become the JSON keys, and @params escapes the C# keyword so the
            // key is written as params.
            var request = new
            {
                id = requestId,
                method = method,
                sessionId=sessionId,
                @params = parameters
            };
            // Ignoring nulls leaves sessionId and params out of the JSON entirely when they were
            // not given.
            var jsonSettings = new Newtonsoft.Json.JsonSerializerSettings
            {
                NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore
            };
            string jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(request, jsonSettings);
            _webSocket?.Send(jsonRequest);
            Console.WriteLine("Sent: " + jsonRequest);

            return await responseTask.Task;
        }

        /// <summary>
        /// CDP replies carry an id and go to the waiting request. Events carry a method and no id
        /// and are passed to OnEventReceived subscribers as the full message text. An id with no
        /// pending entry is dropped without any message.
        /// </summary>
        private void HandleMessage(string message)
        {
            var jsonResponse = JObject.Parse(message);

            if (jsonResponse["id"] != null)
            {
                int responseId = (int)jsonResponse["id"];
                if (_responseTasks.TryRemove(responseId, out var taskCompletionSource))
                {
                    // Completing the task resumes the SendMessageAsync call that is awaiting this
                    // id.
                    taskCompletionSource.SetResult(message);
                    
                }
            }
            else if (jsonResponse["method"] != null)
            {
                string eventName = jsonResponse["method"].ToString();
                // The event starts with an empty delegate, so this call needs no null check when
                // nothing is subscribed.
                OnEventReceived(this, message);
            }
            else
            {
                Console.WriteLine("Unknown message format: " + message);
            }
        }


        /// <summary>
        /// Asks the browser to report target creation and changes as Target events, which then
        /// arrive through OnEventReceived; next receives the raw reply, or null if the socket was
        /// not open.
        /// </summary>
        public async void UseDiscover(Action<string> next = null)
        {
            var resp=await SendMessageAsync("Target.setDiscoverTargets", new { discover = true });
            next?.Invoke(resp);
        }

        /// <summary>
        /// Turns on the Page domain for the session, so its Page events arrive through
        /// OnEventReceived.
        /// </summary>
        public void UsePage(string sessionId = null)
        {
            _ = SendMessageAsync("Page.enable", null, sessionId);
        }
    }


    public static class CdpUtils
    {
        // 크롬 브라우저 시작하기
        // remote-debugging-port : 디버깅 포트. 값으로는 정수 또는 자동(0)가능
        // remote-debugging-address : 디버깅 접속 허용 IP. 설정이 없는 경우에는 로컬 호스트(127.0.0.1) 만 접속 가능. 외부에서 접속하려면 0.0.0.0 으로 설정
        // user-data-dir : 신규로 브라우저 실행을 위한 프로파일이 담길 폴더 경로.  
        // --load-extension : 확장 프로그램 로드
        public static void StartChrome(string rda= "127.0.0.1", int rdp=9222, string uda = @"D:\temp\chrome", string url=null, params string[] extension)
        {
            // Builds the command line and starts the executable set in AppConfig.Config.ChromeDir.
            string cross = AppConfig.Config.ChromeDir;

            // CreateDirectory also creates any missing parent folders, so a deep profile path
            // works on first run.
            if (!Directory.Exists(uda))
            {
                Directory.CreateDirectory(uda);
            }
            string arguments = $"--remote-debugging-port={rdp} --remote-debugging-address={rda} --user-data-dir=\"{uda}\" --no-first-run";
            if (!string.IsNullOrWhiteSpace(url))
            {
                // Double quotes in the url become %22 so they cannot close the quoted --app value
                // early; the --app flag goes ahead of the debugging flags.
                arguments = "--app=\"" + url.Replace("\"", "%22") + "\" " + arguments;
            }
            if(extension.Length > 0)
            {
                // Each extension path is quoted and the paths are joined with commas. Example:
                // paths A and B give --load-extension="A","B".
                var strext = String.Join(",", extension.Select(s => $"\"{s}\""));
                arguments += $" --load-extension=" + strext;
            }

            // 크롬 브라우저 시작
            var p = Process.Start(new ProcessStartInfo(cross, arguments));
            // Exited is only raised when EnableRaisingEvents is true.
            p.EnableRaisingEvents = true;
            // Process 종료시 이벤트 핸들링
            p.Exited += (sender, e) =>
            {
                Console.WriteLine("Chrome process has exited.");
            };
            // Returns once the browser is idle or one second has passed; its debugging endpoint
            // may still be down at that point, which is why GetBrowserUrl polls.
            p.WaitForInputIdle(1000); // wait up to 1sec
        }

        // 페이지 인포 가져오기
        //[{
        //      "description":"",
        //      "devtoolsFrontendUrl":"/devtools/inspector.html?ws=localhost:9222/devtools/page/9EAC736A1A1CC0536660E41DC070ECE7",
        //      "id":"9EAC736A1A1CC0536660E41DC070ECE7",
        //      "title":"Untitled - Microsoft Visual Studio",
        //      "type":"page",
        //      "url":"file:///d:/data/Documents/Visual%20Studio%202017/Projects/ConsoleD_CDP/ConsoleD_CDP/bin/Debug/ConsoleD_CDP.exe",
        //      "webSocketDebuggerUrl":"ws://localhost:9222/devtools/page/9EAC736A1A1CC0536660E41DC070ECE7"
        //  },{
        //      "description":"",
        //      "devtoolsFrontendUrl":"/devtools/inspector.html?ws=localhost:9222/devtools/page/9F612491DBE54341649E2845A22D4B13",
        //      "id":"9F612491DBE54341649E2845A22D4B13",
        //      "title":"개발자 도구 - about:blank",
        //      "type":"page",
        //      "url":"devtools://devtools/bundled/inspector.html?ws=localhost:9222/devtools/page/9EAC736A1A1CC0536660E41DC070ECE7&can_dock=true",
        //      "webSocketDebuggerUrl":"ws://localhost:9222/devtools/page/9F612491DBE54341649E2845A22D4B13"
        //  }]
        public static async Task<string> FetchPageInfo(string rda = "127.0.0.1", int rdp = 9222)
        {
            // Returns the /json target list as raw text, or null after logging when the request
            // fails, for example because the browser is not listening yet or the status is not a
            // success code.
            try
            {
                using (var http = new HttpClient())
                {
                    var endpoint = $"http://{rda}:{rdp}/json";
                    return await http.GetStringAsync(endpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("FetchPageInfo ERROR: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Reads /json/version, whose JSON holds the browser-level webSocketDebuggerUrl that
        /// GetBrowserUrl uses; null means the endpoint could not be read.
        /// </summary>
        public static async Task<string> FetchBrowserInfo(string rda = "127.0.0.1", int rdp = 9222)
        {
            try
            {
                using (var http = new HttpClient())
                {
                    var endpoint = $"http://{rda}:{rdp}/json/version";
                    return await http.GetStringAsync(endpoint);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("FetchBrowserInfo ERROR: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Only hooks up the optional callbacks and returns the socket unopened, so the caller
        /// connects it. Null callbacks are skipped by ?.Invoke, so any subset of them may be
        /// passed.
        /// </summary>
        public static WebSocket CreateCDP(string wsurl, Action<string> onMessage=null, Action onOpen = null, Action<ushort, string> onClose = null, Action<string, Exception> onError=null)
        {
            var webSocket = new WebSocketSharp.WebSocket(wsurl);
            webSocket.OnMessage += (s, e) => onMessage?.Invoke(e.Data);
            webSocket.OnOpen += (s, e) => onOpen?.Invoke();
            webSocket.OnClose += (s, e) => onClose?.Invoke(e.Code, e.Reason);
            webSocket.OnError += (s, e) => onError?.Invoke(e.Message, e.Exception);
            return webSocket;
        }

        public static async Task<string>GetBrowserUrl(string rda, int rdp)
        {
            // 브라우저 시작 대기
            var ercnt = 0;
            string binfo = null;
            // Tries every half second, at most 60 times, so it gives up after about 30 seconds.
            // Example: if the browser answers on the third try, the loop ends after roughly 1.5
            // seconds.
            while (binfo == null && ercnt < 60)
            {
                await Task.Delay(500);
                binfo = await FetchBrowserInfo(rda, rdp);
                ercnt += 1;
            }
            if (string.IsNullOrEmpty(binfo))
            {
                return null;
            }
            // A reply that has no webSocketDebuggerUrl also yields null, so callers only need to
            // check for null.
            if (JObject.Parse(binfo).TryGetValue("webSocketDebuggerUrl", out JToken urlToken))
            {
                return urlToken.ToString();
            }
            return null;
        }
    }
}
